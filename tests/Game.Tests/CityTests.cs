/*
 * Tests the city scene after a full player start. CityStart boots, writes the building sprites and
 * board prefabs into the DB as zip archives, runs the Lua stubs in Handlers and waits until three
 * boards are drawn. The stubs record what the city calls in the Lua table seen. Seen returns that
 * table and empties it, so each read holds only the calls made since the last one. Screen and Near
 * compare positions through the city camera within 0.01. Dispose fails any test that entered the
 * city and left an exception in the log.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The city's start: the player's boot, the city's art in the DB, then Lua hands the building hash over and enters the city.</summary>
	public abstract class CityStart : PlayerStart
	{
		/// <summary>
		/// The three buildings stand at positions 1 to 3 and have types 10, 8 and 5. Building 102
		/// has build_status 3 and is the one drawn with the building animation. getbuildSize
		/// returns '200', '150' for every building, which sets each picture's size, and
		/// panel_main.Enable refreshes the buildings when the main panel opens.
		/// </summary>
		protected const string Handlers = @"
			seen = {}
			function note(...) local t = {} for i, v in ipairs({...}) do t[i] = tostring(v) end seen[#seen + 1] = table.concat(t, ' ') end
			city = UnityEngine.GameObject.Find('GameManager'):GetComponent(typeof(LuaFramework.CityManager))
			audio = { playcitybackmusic = function(n) note('music', n) end, playcityscenesound = function(n) note('sound') end,
				playsound = function(s) note(s) end }
			function getbuildSize(id) return '200', '150' end
			function setBuildboard(pos) note('board', pos) end
			function start_city_effects() note('effects') end
			panel_main = { Enable = function() note('main') city:RefreshBuild() end }
			panel_cityeffect = { CloseRepairClick = function() note('closerepair') end, CloseBuildClick = function() note('closebuild') end }
			_GameData = { building_info_kv = {
				[101] = { id = 101, pos = 1, build_type = 10, level = 3, build_status = 1, cdtime = 0, bonus = 0, chest = 0 },
				[102] = { id = 102, pos = 2, build_type = 8, level = 1, build_status = 3, cdtime = 60, bonus = 1, chest = 0 },
				[103] = { id = 103, pos = 3, build_type = 5, level = 7, build_status = 1, cdtime = 0, bonus = 0, chest = 1 } } }
			GetTable('_GameData.building_info_kv')";

		protected Transform Map;
		protected Camera Cam;
		/// <summary>
		/// Looked up from the game's managers on every use.
		/// </summary>
		protected CityManager City { get { return Manager<CityManager>("CityManager"); } }

		/// <summary>
		/// Each named entry holds one byte. The archive is disposed before ToArray so that its
		/// directory is written, and leaveOpen keeps ms usable afterwards.
		/// </summary>
		static byte[] Zip(params string[] entries)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string e in entries)
					using (Stream s = zip.CreateEntry(e).Open())
						s.WriteByte(1);
			return ms.ToArray();
		}

		/// <summary>Boots, stores the "build" sprites and the board prefabs, runs the Lua input and waits until the city is drawn.</summary>
		protected void EnterCity()
		{
			Boot();
			int stored = 0;
			DBManager db = Manager<DBManager>("DBManager");
			// The sprite names follow the building types. build_10_1, build_8_1_1 and build_5_1
			// are the three buildings, build_7_1 is the ViewBuild preview and build_30_1 is the
			// centre.
			db.SetDBCtr(DBCtrlType.Type_Updata, "build", Zip("build_10_1.png", "build_8_1_1.png", "build_5_1.png", "build_7_1.png", "build_30_1.png"), d => stored++);
			db.SetDBCtr(DBCtrlType.Type_Updata, "buildboard_pic", Zip("buildboard_pic.prefab"), d => stored++);
			db.SetDBCtr(DBCtrlType.Type_Updata, "buildboard_text", Zip("buildboard_text.prefab"), d => stored++);
			// Each SetDBCtr reports once through its callback, so the wait ends when all three
			// archives are stored.
			Assert.True(RunUntil(() => stored == 3));
			Lua(Handlers + @"
				local gm = LuaFramework.LuaHelper.GetGameManager()
				gm:SetWorldActive(true, true, true, true)
				gm:CreateCity()");
			Map = GameObject.Find("GUIRoot/Canvas/ScrollView/Viewport/Content/Map").transform;
			Cam = Map.root.Find("Canvas/GuiCamera").GetComponent<Camera>();
			// One BoardText child per building marks the city as drawn, and one more second of
			// engine time runs after that.
			Assert.True(RunUntil(() => Map.Find("BoardText").childCount == 3));
			EngineLoop.RunFor(1f);
		}

		/// <summary>Every test that entered the city ran without an exception logged.</summary>
		public override void Dispose()
		{
			// The log is read before base.Dispose, and only if EnterCity got as far as setting
			// Map; any other test asserts on an empty string.
			string log = Map != null ? Log : "";
			base.Dispose();
			Assert.DoesNotContain("Exception", log);
		}

		protected string Seen()
		{
			// The entries are joined by commas and seen is emptied in the same call.
			return (string)Lua("local s = table.concat(seen, ',') seen = {} return s")[0];
		}

		protected Vector3 Screen(Transform t) { return Cam.WorldToScreenPoint(t.position); }

		/// <summary>
		/// Fails with both vectors in the message when they are 0.01 or more apart.
		/// </summary>
		protected static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " expected, got " + actual);
		}
	}

	// CityManager entering, drawing, leaving the city and moving its camera; AllAnimaCtr and the scene animations.
	public class CityTests : CityStart
	{
		[Fact]
		public void CityIsEnteredAndDrawnFromTheBuildingHash()
		{
			EnterCity();
			Assert.True(Map.root.Find("Canvas").gameObject.activeSelf);
			Assert.Equal((int)GameState.Game_Playing, game.GetGameState());
			Assert.False(Map.root.Find("Canvas1/GuiCamera1/Cover/Down").gameObject.activeSelf);
			string[] pics = { "build_10_1", "build_8_1_1", "build_5_1" };
			// Positions 1 to 3 hold buildings and show their picture, while 4 to 6 stay hidden.
			for (int pos = 1; pos <= 6; pos++)
			{
				Transform pic = Map.Find("Build/" + pos + "/Image0");
				Assert.Equal(pos <= 3, pic.gameObject.activeSelf);
				if (pos > 3) continue;
				Assert.Equal(pics[pos - 1], pic.GetComponent<Image>().sprite.name);
				Assert.Equal(new Vector2(200, 150), ((RectTransform)pic).sizeDelta);
				// Each board text is expected 136 above its building.
				Near(Map.Find("Build/" + pos).position + new Vector3(0, 136, 0), Map.Find("BoardText/" + pos).position);
				Assert.NotNull(Map.Find("BoardPic/" + pos));
			}
			Assert.Equal("build_30_1", Map.Find("Center/Center0").GetComponent<Image>().sprite.name);
			// status 3: the wall-building animation with its four workers stands on position 2
			Assert.True(Map.Find("Build/2/up").gameObject.activeSelf && Map.Find("Build/2/down").gameObject.activeSelf);
			// Exactly one BuilderAnima exists, the one for building 102, and it stands on position
			// 2.
			BuilderAnima bricks = Map.Find("Anima").GetComponentsInChildren<BuilderAnima>().Single();
			Near(Map.Find("Build/2").position, bricks.transform.position);
			Animator[] workers = bricks.GetComponentsInChildren<Animator>();
			Assert.Equal(4, workers.Length);
			Assert.All(workers, w => Assert.Equal("Buildman", w.runtimeAnimatorController.name));
			Assert.Equal(MathScr.ActAnimaArray[3].ToString(), workers[3].currentState);
			// After ten more seconds the stubs must have recorded all of these calls; Contains
			// matches substrings of the comma-joined log.
			EngineLoop.RunFor(10f);
			string seen = Seen();
			foreach (string s in new[] { "music 1", "effects", "main", "click_bulid", "board 1", "board 2", "board 3", "closebuild", "sound" })
				Assert.Contains(s, seen);
		}

		[Fact]
		public void BuildingQueriesAndPreviewsReadTheDrawnCity()
		{
			EnterCity();
			// Type 10 stands at level 3.
			Assert.Equal(3, City.GetBuildLV(10));
			Assert.Equal(3, City.CanBuildLVUp(5, 8));
			Assert.Equal(-1, City.CanBuildLVUp(5, 7));
			Assert.Equal(1, City.IsExitBuild(10));
			Assert.Equal(-1, City.IsExitBuild(8));
			Assert.True(City.IsPosEmpty(4));
			Assert.False(City.IsPosEmpty(1));
			// ViewBuild draws type 7 on the empty position 4, and type 0 clears the picture again.
			City.ViewBuild(7, 4);
			Assert.True(RunUntil(() => Map.Find("Build/4/Image0").gameObject.activeSelf));
			Assert.Equal("build_7_1", Map.Find("Build/4/Image0").GetComponent<Image>().sprite.name);
			City.ViewBuild(0, 4);
			Assert.False(Map.Find("Build/4/Image0").gameObject.activeSelf);
		}

		[Fact]
		public void FinishedBuildingEndsItsAnimationAndResetClearsTheCity()
		{
			EnterCity();
			// Empties seen so that only the refresh's calls are checked.
			Seen();
			// Building 102 moves to status 1 and level 2, the table is handed over again and only
			// that building is refreshed. This ends its animation and redraws its board.
			Lua("_GameData.building_info_kv[102].build_status = 1 _GameData.building_info_kv[102].level = 2 GetTable('_GameData.building_info_kv') city:RefreshBuildByID(102)");
			EngineLoop.RunFor(1.5f);
			Assert.Equal("closerepair,board 2", Seen());
			Assert.False(Map.Find("Build/2/up").gameObject.activeSelf);
			Assert.Empty(Map.Find("Anima").GetComponentsInChildren<BuilderAnima>());
			Assert.Equal(2, City.GetBuildLV(8));

			// Building 103 enters status 3, so one animation appears again. After ReSetCity that
			// animation is still found once inactive objects are counted, while both board layers
			// are empty.
			Lua("_GameData.building_info_kv[103].build_status = 3 GetTable('_GameData.building_info_kv') city:RefreshBuildByID(103)");
			EngineLoop.RunFor(0.5f);
			Assert.Single(Map.Find("Anima").GetComponentsInChildren<BuilderAnima>());
			City.ReSetCity();
			EngineLoop.RunFor(1.5f);
			Assert.False(Map.root.Find("Canvas").gameObject.activeSelf);
			Assert.Equal(0, Map.Find("BoardPic").childCount + Map.Find("BoardText").childCount);
			Assert.Single(Map.Find("Anima").GetComponentsInChildren<BuilderAnima>(true));
		}

		[Fact]
		public void LeavingHidesTheCityAndComingBackRedrawsIt()
		{
			EnterCity();
			GameObject canvas = Map.root.Find("Canvas").gameObject, anima = Map.Find("Anima").gameObject;
			// Enable no longer refreshes the buildings, and CreateMap('world') leaves the city.
			Lua("seen = {} panel_main.Enable = function() note('main') end LuaFramework.LuaHelper.GetGameManager():CreateMap('world')");
			EngineLoop.RunFor(12f);
			Assert.False(canvas.activeSelf || anima.activeSelf);
			// nGameState reads 1 on the world map, and nothing reached the stubs.
			Assert.Equal(1, game.nGameState);
			Assert.Equal("", Seen());

			// Coming back redraws the city from the same building table.
			Lua("LuaFramework.LuaHelper.GetGameManager():CreateCity()");
			EngineLoop.RunFor(2f);
			Assert.True(canvas.activeSelf && anima.activeSelf);
			string seen = Seen();
			foreach (string s in new[] { "music 1", "main", "click_bulid", "board 1", "board 2", "board 3", "sound" })
				Assert.Contains(s, seen);
			Assert.Equal("build_10_1", Map.Find("Build/1/Image0").GetComponent<Image>().sprite.name);

			// SetWorldActive(false, …) hides the canvas and the animations at once, without any
			// engine time.
			Lua("LuaFramework.LuaHelper.GetGameManager():SetWorldActive(false, true, true, true)");
			Assert.False(canvas.activeSelf || anima.activeSelf);
			Lua("LuaFramework.LuaHelper.GetGameManager():SetWorldActive(true, true, true, true)");
			EngineLoop.RunFor(1.5f);
			// Turning the world on again resumes the guard animation and closes the build panel
			// through CloseBuildClick.
			Assert.True(anima.activeSelf && !Map.Find("Anima/guard").GetComponent<SceneAnima>().IsPause());
			Assert.Contains("closebuild", Seen());
		}

		[Fact]
		public void CameraMovesBringTheirTargetToTheScreen()
		{
			EnterCity();
			Vector3 centre = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 100);
			// 99 is not a building position, so no move starts.
			Assert.False(City.MoveToBuild(99));
			// With the guide on, the move below also places the guide finger over the building.
			GameObject.FindWithTag("GuideRoot").GetComponent<NoviceGuideCtr>().SetValueToGuideGame(true, false);
			// A 1.5 s move, so 1.6 s of engine time lets it finish with building 6 at the screen
			// centre.
			Assert.True(City.MoveToBuild(6, 1.5f));
			EngineLoop.RunFor(1.6f);
			Transform b6 = Map.Find("Build/6");
			Near(centre, Screen(b6));
			Transform finger = Map.root.Find("Canvas1/GuiCamera1/GuideRoot/GuideCover/Finger");
			Assert.True(finger.gameObject.activeSelf);
			Near(game.UICam.ScreenToWorldPoint((Vector2)Screen(b6)), finger.position);

			// Moving to (-250, 250, 0) is expected to bring building 1 to the centre.
			City.SetAutoMove(new Vector3(-250, 250, 0));
			EngineLoop.RunFor(1.2f);
			Near(centre, Screen(Map.Find("Build/1")));

			RectTransform content = (RectTransform)Map.parent;
			GameObject b3 = Map.Find("Build/3").gameObject;
			// MapAutoMove zooms the content to 1.2 and places the building at 28% of the screen
			// width and 70% of its height. ResumeScale returns the zoom to 1 with the building
			// centred.
			City.MapAutoMove(b3);
			EngineLoop.RunFor(1f);
			Assert.Equal(1.2f, content.localScale.x, 3);
			Vector3 at = Screen(b3.transform);
			Assert.Equal(UnityEngine.Screen.width * 0.28f, at.x, 1);
			Assert.Equal(UnityEngine.Screen.height * 0.7f, at.y, 1);
			City.ResumeScale(b3);
			EngineLoop.RunFor(1f);
			Assert.Equal(1f, content.localScale.x, 3);
			Near(centre, Screen(b3.transform));
			// MapAutoBack is expected to centre building 4.
			City.MapAutoBack(Map.Find("Build/4").gameObject);
			EngineLoop.RunFor(1.2f);
			Near(centre, Screen(Map.Find("Build/4")));
		}

		[Fact]
		public void AmbientAnimationsPlayNearTheCameraAndPauseAway()
		{
			EnterCity();
			Transform anima = Map.Find("Anima");
			// The animations close to the starting view play, while Cavalry, away from it, is
			// paused.
			SceneAnima[] near = new[] { anima.Find("guard"), anima.Find("smoke"), anima.Find("soldiers"), anima.Find("walkman0"), Map.Find("Center/farmer") }
				.Select(t => t.GetComponent<SceneAnima>()).ToArray();
			SceneAnima cavalry = anima.Find("Cavalry").GetComponent<SceneAnima>();
			Assert.All(near, a => Assert.False(a.IsPause()));
			Assert.True(cavalry.IsPause());
			Assert.Equal(6, anima.Find("soldiers").childCount);
			Assert.Equal(MathScr.ActAnimaArray[1].ToString(), anima.Find("smoke/m0").GetComponent<Animator>().currentState);
			Vector3 walk = anima.Find("walkman0").localPosition;
			EngineLoop.RunFor(0.5f);
			Assert.NotEqual(walk, anima.Find("walkman0").localPosition);
			// The farmer keeps moving until he stands on the field.
			Assert.True(RunUntil(() => Vector3.Distance(Map.Find("Center/farmer/m0").position, Map.Find("Center/farm/field").position) < 0.01f));

			// After the move to building 6 the roles swap: the near animations pause and the guard
			// hides, while Cavalry plays.
			City.MoveToPos(Map.Find("Build/6").gameObject);
			EngineLoop.RunFor(1.5f);
			Assert.All(near, a => Assert.True(a.IsPause()));
			Assert.False(anima.Find("guard/m0").gameObject.activeSelf);
			Assert.False(cavalry.IsPause());
			Assert.True(anima.Find("Cavalry/m0").gameObject.activeSelf);
		}

		[Fact]
		public void LowMemoryPhonesDropTheWalkersAndCavalry()
		{
			int memory = SystemInfo.systemMemorySize;
			// 2048 is used as the phone's memory for this start only and is restored in finally.
			SystemInfo.systemMemorySize = 2048;
			try
			{
				EnterCity();
			}
			finally
			{
				SystemInfo.systemMemorySize = memory;
			}
			Transform anima = Map.Find("Anima");
			// With this memory the walkers and the cavalry are never created.
			Assert.Null(anima.Find("walkman0"));
			Assert.Null(anima.Find("Cavalry"));
			City.MoveToPos(Map.Find("Build/6").gameObject);
			EngineLoop.RunFor(1.5f);
			// Unlike the full-memory run, guard keeps playing after the move to building 6.
			Assert.False(anima.Find("guard").GetComponent<SceneAnima>().IsPause());
		}

		[Fact]
		public void CityParticlesShowOnlyInTheCity()
		{
			EnterCity();
			GameObject fx = new GameObject("fire");
			fx.transform.SetParent(Map.root.Find("Canvas1/GuiCamera1"), false);
			GameObject effect = new GameObject("flame");
			effect.transform.SetParent(fx.transform, false);
			fx.AddComponent<particlleIsShow>().Effect = effect;
			EngineLoop.RunFor(19f, 0.1f);
			// The effect stays hidden for the first 19 seconds and is shown by 20.5.
			Assert.False(effect.activeSelf);
			EngineLoop.RunFor(1.5f, 0.1f);
			Assert.True(effect.activeSelf);
			// Leaving for the world map hides the effect again within six seconds.
			Lua("LuaFramework.LuaHelper.GetGameManager():CreateMap('world')");
			EngineLoop.RunFor(6f, 0.1f);
			Assert.False(effect.activeSelf);
		}

		[Fact]
		public void PathItweenHopsAndComesBackToItsHeight()
		{
			// No city is involved: the engine loop is reset and the hop runs on two bare objects.
			EngineLoop.Reset();
			GameObject lamp = new GameObject("lamp"), text = new GameObject("text");
			// Both objects start at height 40 and the hop is 20, so the tops come near 60.
			lamp.transform.localPosition = text.transform.localPosition = new Vector3(0, 40, 0);
			Path_itween hop = lamp.AddComponent<Path_itween>();
			hop.moveLen = 20f;
			hop.text = text;
			EngineLoop.RunFor(12f, 0.05f);
			Assert.Equal(40f, lamp.transform.localPosition.y);
			// After 12 seconds the lamp rests back at 40. With delay 10, each of two rounds must
			// rise above 59.9 for both objects and then return exactly to 40.
			hop.delay = 10f;
			for (int i = 0; i < 2; i++)
			{
				Assert.True(EngineLoop.RunUntil(() => lamp.transform.localPosition.y > 59.9f && text.transform.localPosition.y > 59.9f, 400, 0.05f));
				Assert.True(EngineLoop.RunUntil(() => lamp.transform.localPosition.y == 40f, 40, 0.05f));
			}
		}
	}
}
