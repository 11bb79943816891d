/*
 * Checks the world map after the player boots and runs the Lua Input script. The script defines
 * recording handlers and a grid_info answer, then creates the map. The tests assert on the
 * building views under the scroll content, on taps reaching the Lua handlers, and on the scroll
 * view's coordinate math, drags and pinches. Each handler appends a line to the Lua seen list,
 * which Seen reads and clears. Views are found by their child name y*512+x under Map/Build.
 */
using System;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	// The world map: Lua's grid_info through CacheManager to building views, world taps to their Lua handlers, the map's scroll view.
	public class WorldMapTests : PlayerStart
	{
		/// <summary>
		/// note turns each argument into a string and joins them, so a tap becomes "map 5 11". The
		/// grid holds three things: a city at (4,10) owned by 7, the user's own id; a resource at
		/// (5,11); and a type 4 at (7,7) with 50 of 200 hp.
		/// </summary>
		const string Input = @"
			seen = {}
			function note(...) local t = {} for i, v in ipairs({...}) do t[i] = tostring(v) end seen[#seen + 1] = table.concat(t, ' ') end
			audio = { playworldbackmusic = function(n) note('music', n) end }
			mapview = { ClickMap = function(x, y) note('map', x, y) end, ClickCaptiveHero = function(x, y) note('captive', x, y) end,
				ClickGovernment = function() note('government') end, ClickWonder = function(n) note('wonder', n) end }
			panel_landmap = { ClickLandMap = function(v) note('land', math.floor(v.x + 0.5), math.floor(v.y + 0.5)) end }
			function city(x, y, status, flag) return { type = 0, x = x, y = y, name = 'Luoyang', owner = 7, level = 5, flag = flag or 2, city_status = status,
				captives = { list = { { id = 1 } } }, alliance = { abbr = 'HAN', id = 9 } } end
			function res(x, y) return { type = 1, x = x, y = y, name = 'Iron', owner = 8, level = 3, res_type = 2, status = 1 } end
			_GameData = { user_info = { id = 7, name = 'me' }, grid_info = { city(4, 10, 3), res(5, 11),
				{ type = 4, x = 7, y = 7, name = 'Rebel', cur_hp = 50, hp_max = 200, cfg_id = 12, stat = 0 } } }
			GetTable('_GameData.user_info')
			GetTable('_GameData.grid_info')
			gm = LuaFramework.LuaHelper.GetGameManager()
			gm:CreateMap('world')";

		MapManager map;
		Transform Map { get { return GameObject.Find("GUIRoot").transform.Find("Canvas3/ScrollView/Viewport/Content/Map"); } }
		RectTransform Content { get { return (RectTransform)Map.parent; } }
		/// <summary>
		/// (4,10) is named 4*... rather 10*512+4 = 5124, the same number that appears in the city's
		/// effect name CoverObj5124.
		/// </summary>
		BuildData View(int x, int y) { Transform t = Map.Find("Build/" + (y * 512 + x)); return t == null ? null : t.GetComponent<BuildData>(); }
		/// <summary>
		/// Projects through MapCamera into screen pixels so Mouse can press on a view.
		/// </summary>
		static Vector3 Screen(Transform t) { return GameObject.Find("GUIRoot").transform.Find("Canvas3/MapCamera").GetComponent<Camera>().WorldToScreenPoint(t.position); }

		void EnterWorld()
		{
			Boot();
			Lua(Input);
			// Gives map creation 1.5 s to finish before the MapManager is fetched.
			EngineLoop.RunFor(1.5f);
			map = Manager<MapManager>("MapManager");
		}

		string Seen()
		{
			string s = (string)Global("table.concat(seen, ',')");
			Lua("seen = {}");
			// Lua prints floats with ".0", so "map 5.0 11.0" becomes "map 5 11".
			return s.Replace(".0", "");
		}

		// Centres the view on a server tile.
		void LookAt(int x, int y)
		{
			// The content moves opposite to the tile's map position to bring that tile to the
			// centre; the step lets the map refresh its views.
			Content.anchoredPosition = -(Vector2)MathScr.CacluateVectorByBuild(x, y);
			EngineLoop.Step();
		}

		static void Mouse(Vector3 at, params EventType[] kinds)
		{
			foreach (EventType k in kinds)
			{
				UnityEngine.Input.mousePosition = at;
				// Each kind gets one frame with that event current; clearing it afterwards keeps
				// later frames from seeing a stale event.
				Event.current = new Event { type = k };
				EngineLoop.Step();
				Event.current = null;
			}
		}

		[Fact]
		public void GridInfoFromLuaShowsBuildingViewsOnTheWorldMap()
		{
			EnterWorld();
			Transform world = Map.root.Find("Canvas3");
			Assert.True(world.gameObject.activeSelf);
			Assert.Equal("music 0", Seen());
			BuildData city = View(4, 10), res = View(5, 11), rebel = View(7, 7);
			Assert.Equal(MathScr.CacluateVectorByBuild(4, 10), city.transform.localPosition);
			Assert.Equal(MathScr.CacluateVectorByBuild(5, 11), res.transform.localPosition);
			Assert.Equal("Luoyang HAN 5", city.playerName.text + " " + city.unionName.text + " " + city.LvText.text);
			// The z values check the layers: -10 for the player text and the captive banner, -3000
			// for the unused resource text.
			Assert.Equal((-10f, -10f, -3000f), (city.playerText.localPosition.z, city.HeroCaptiveBg.transform.localPosition.z, city.resText.localPosition.z));
			Assert.Equal(("Iron", "3", -10f, -3000f), (res.resName.text, res.resLv.text, res.ResStatus.transform.localPosition.z, res.playerText.localPosition.z));
			// 50 of 200 hp fills a quarter of the banner.
			Assert.Equal(0.25f, rebel.HpBanner.fillAmount);
			// city_status 3: the effects of bits 0 and 1 over the city
			GameObject[] effects = Map.Find("Build").Cast<Transform>().Where(t => t.name == "CoverObj5124").Select(t => t.gameObject).ToArray();
			Assert.Equal(2, effects.Length);
			Assert.Same(city, map.GetBuildByXY(4, 10));
			// Only the city owned by id 7, the user's own id, counts as the user's position.
			Assert.True(map.IsMePos(4, 10));
			Assert.False(map.IsMePos(5, 11));
			Assert.Equal(city.transform.position, city.textparent.position);

			Lua("gm:SetWorldActive(false, true, true, true)");
			Assert.False(world.gameObject.activeSelf || effects[0].activeSelf);
			Lua("gm:SetWorldActive(true, true, true, true)");
			Assert.True(world.gameObject.activeSelf && effects[0].activeSelf);
			// Clearing the name shows that RefreshByLanguageChange rewrites it from the grid data.
			city.playerName.text = "";
			Lua("gm:RefreshByLanguageChange()");
			Assert.Equal("Luoyang", city.playerName.text);

			// back to the city: the views go back to the pool, the map is hidden
			Lua("gm:CreateCity()");
			EngineLoop.RunFor(1.5f);
			Assert.False(world.gameObject.activeSelf);
			Assert.Null(map.GetBuildByXY(4, 10));
			// A z below -300 means the view was parked out of sight, and the effect object has
			// been destroyed.
			Assert.True(city.transform.localPosition.z < -300 && effects[0] == null);
		}

		[Fact]
		public void CitiesShowTheFlagFlagDataNamesForTheirIdAndAnUnknownIdTheDefault()
		{
			Boot();
			// Four sprites, of which only w1 to w3 are named in flag_data.
			Put("worldbuild", Bundle("w1.png", "w2.png", "w3.png", "w4.png"));
			Lua("flag_data = { [1] = 'w1', [2] = 'w2', [3] = 'w3' } GetTable('flag_data')");
			// Adds cities with flag 1 and flag 9. The first city keeps the default flag 2, so the
			// expected sprites are w2, w1 and, for the unknown 9, w4.
			Lua(Input.Replace("grid_info = { city(4, 10, 3),", "grid_info = { city(4, 10, 3), city(8, 10, 0, 1), city(12, 10, 0, 9),"));
			Func<int, string> flag = x => { BuildData b = View(x, 10); return b == null || b.flag.sprite == null ? null : b.flag.sprite.name; };
			Assert.True(RunUntil(() => flag(4) == "w2" && flag(8) == "w1" && flag(12) == "w4"));
		}

		[Fact]
		public void WorldTapsReachTheirLuaHandlers()
		{
			EnterWorld();
			Seen();
			Mouse(Screen(View(5, 11).transform), EventType.MouseDown, EventType.MouseUp);
			// Offset by (128,64) from the (7,7) view, the tap lands on tile (8,6).
			Mouse(Screen(View(7, 7).transform) + new Vector3(128, 64, 0), EventType.MouseDown, EventType.MouseUp);
			// The city has captives, so the tap reaches ClickCaptiveHero instead of ClickMap.
			Mouse(Screen(View(4, 10).transform), EventType.MouseDown, EventType.MouseUp);
			Assert.Equal("map 5 11,map 8 6,captive 4 10", Seen());
			// a drag is no tap
			Mouse(Screen(View(5, 11).transform), EventType.MouseDown);
			Mouse(Screen(View(5, 11).transform) + new Vector3(100, 0, 0), EventType.MouseDrag, EventType.MouseUp);
			// Centres (256,256), where Government and Wonder/1 are in view.
			LookAt(256, 256);
			Mouse(Screen(Map.Find("Government")), EventType.MouseDown, EventType.MouseUp);
			Mouse(Screen(Map.Find("Wonder/1")), EventType.MouseDown, EventType.MouseUp);
			GameObject land = new GameObject("landmap");
			land.transform.SetParent(Map.root.Find("Canvas1/GuiCamera1"), false);
			land.transform.localPosition = new Vector3(0, 0, 100);
			land.tag = "landmap";
			land.layer = LayerMask.NameToLayer("UI");
			// A tagged collider on the UI layer under the GUI camera stands in front of the map,
			// so the tap at (685,342) hits it and reaches ClickLandMap.
			land.AddComponent<BoxCollider>().size = new Vector3(400, 400, 1);
			Mouse(new Vector3(685, 342, 0), EventType.MouseDown, EventType.MouseUp);
			Assert.Equal("government,wonder 1,land 80 -32", Seen());
		}

		[Fact]
		public void TheCacheDropsStaleTilesAndTilesOutsideItsWindowAndViewsAreReused()
		{
			EnterWorld();
			BuildData res = View(5, 11);
			// (5,11) lies inside the new answer's rectangle but is not in it: dropped, its view reused for (8,12); (7,7) stays
			Lua("_GameData.grid_info = { city(4, 10, 0), res(8, 12) } GetTable('_GameData.grid_info')");
			Assert.Null(View(5, 11));
			Assert.Same(res, View(8, 12));
			Assert.Equal(MathScr.CacluateVectorByBuild(8, 12), res.transform.localPosition);
			Assert.NotNull(View(7, 7));
			EngineLoop.Step();
			// The city's status is now 0, so after a frame its effects are gone.
			Assert.Null(Map.Find("Build/CoverObj5124"));

			// scrolling away hides the views, scrolling back shows them again from the cache alone
			LookAt(40, 10);
			Assert.Null(map.GetBuildByXY(4, 10));
			// The resource view has been parked below z -300 while out of the window.
			Assert.True(res.transform.localPosition.z < -300);
			LookAt(6, 10);
			Assert.True(View(4, 10).bAct && map.GetBuildByXY(8, 12).bAct);
			Assert.Equal(4, Map.Find("Build").Cast<Transform>().Count(t => t.GetComponent<BuildData>() != null));

			// an answer far away evicts what lies outside twice the window
			LookAt(100, 100);
			Lua("_GameData.grid_info = { res(100, 100) } GetTable('_GameData.grid_info')");
			Assert.NotNull(View(100, 100));
			LookAt(6, 10);
			// After the far answer, nothing near (6,10) is shown again.
			Assert.DoesNotContain(Map.Find("Build").GetComponentsInChildren<BuildData>(), b => b.bAct);
		}

		[Fact]
		public void ScrollViewConvertsTilesDragsAndPinches()
		{
			EnterWorld();
			ScrollView4Map view = Map.root.Find("Canvas3/ScrollView").GetComponent<ScrollView4Map>();
			TMXTiledMap tmx = Map.Find("BG").GetComponent<TMXTiledMap>();
			// Adding half a tile moves the point from a tile's corner to its middle, so converting
			// back gives the same tile.
			Vector2 half = new Vector2(128, 64);
			foreach (Vector2 tile in new[] { new Vector2(3, 5), new Vector2(2, 10), new Vector2(0, 1) })
			{
				Vector2 t = tile;
				Assert.Equal(tile, view.StaggeredCoordForPosition(tmx._mapSize, tmx._tileSize, tmx.getLayer("TileLayer").getPositionAt(ref t) + half));
			}
			// a tile moved under a screen point (server tile (41,21), odd row) stays there; the screen centre reads it back
			Vector2 centre = new Vector2(640, 360), point = (Vector2)MathScr.CacluateVectorByBuild(41, 21);
			view.MoveTileCoordToScreenPoint(centre, new Vector2(21, 21));
			Assert.Equal(centre, view.ConvertTileToScreenPoint(point));
			Assert.Equal(new Vector2(21, 21), view.ConvertScreenToTileCoord(centre));
			// The corners span 1280 by 720 (5952-4672 and 1768-1048), the screen size whose centre
			// is (640,360).
			Assert.Equal(new[] { new Vector2(4672, -1768), new Vector2(4672, -1048), new Vector2(5952, -1048), new Vector2(5952, -1768) }, map.GetCameraRect());

			// drag moves the content with the pointer
			Vector2 start = Content.anchoredPosition;
			PointerEventData data = new PointerEventData(null) { position = Vector2.zero };
			EventSystem.Send<IBeginDragHandler>(view.gameObject, data);
			data.position = new Vector2(-300, 100);
			EventSystem.Send<IDragHandler>(view.gameObject, data);
			EventSystem.Send<IEndDragHandler>(view.gameObject, data);
			Assert.Equal(start + new Vector2(-300, 100), Content.anchoredPosition);

			// a pinch zooms about its midpoint within the limits, also when the view's world scale is not one
			view.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			Vector2 under = view.ConvertScreenToTilePoint(centre);
			// The gap grows from 200 to 800, four times over, yet the scale settles at 1.3, so
			// zoom-in is limited.
			foreach (float gap in new[] { 200f, 400f, 800f })
				Pinch(gap, gap == 200f ? TouchPhase.Began : TouchPhase.Moved);
			Assert.Equal(1.3f, Content.localScale.x, 3);
			Assert.True(Vector2.Distance(under, view.ConvertScreenToTilePoint(centre)) < 0.01f);
			// The gap shrinks eightfold, but the scale stops at 0.4.
			foreach (float gap in new[] { 800f, 100f })
				Pinch(gap, gap == 800f ? TouchPhase.Began : TouchPhase.Moved);
			Assert.Equal(0.4f, Content.localScale.x, 3);
			// below the mini map's scale a double tap zooms back in
			for (int i = 0; i < 2; i++)
			{
				UnityEngine.Input.mousePosition = centre;
				// Two frames with button 0 down make a double tap at the centre.
				UnityEngine.Input.mouseDown[0] = true;
				EngineLoop.Step();
				UnityEngine.Input.mouseDown[0] = false;
			}
			EngineLoop.RunFor(0.5f);
			// After 0.5 s the zoom-in has brought the scale to 0.7.
			Assert.Equal(0.7f, Content.localScale.x, 2);
		}

		static void Pinch(float gap, TouchPhase phase)
		{
			UnityEngine.Input.touches.Clear();
			// The two fingers sit symmetric about (640,360), so the pinch's midpoint stays at the
			// screen centre while the gap sets their distance.
			UnityEngine.Input.touches.Add(new Touch { fingerId = 0, position = new Vector2(640 - gap / 2, 360), phase = phase });
			UnityEngine.Input.touches.Add(new Touch { fingerId = 1, position = new Vector2(640 + gap / 2, 360), phase = phase });
			EngineLoop.Step();
			// Clearing the touches after the step makes each call a single frame of touch input.
			UnityEngine.Input.touches.Clear();
		}
	}
}
