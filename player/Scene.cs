// The host's part, as the engine would do it from the game's scene and Resources folder: the objects
// the code looks up, blank placeholders for the assets it loads, and paths pointed at this checkout.
using System;
using System.IO;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Scene
	{
		/// <summary>The checkout: the folder holding src/StreamingAssets.</summary>
		public static string RepoRoot
		{
			get
			{
				for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
					if (Directory.Exists(Path.Combine(d.FullName, "src", "StreamingAssets")))
						return d.FullName;
				throw new DirectoryNotFoundException("src/StreamingAssets not found above " + AppContext.BaseDirectory);
			}
		}

		/// <summary>Points the engine's paths and the game's addresses at this machine.</summary>
		public static void SetPaths(string persistentDataPath)
		{
			string root = RepoRoot;
			Application.persistentDataPath = persistentDataPath;
			Application.dataPath = Path.Combine(root, "src");
			Application.streamingAssetsPath = Path.Combine(root, "src", "StreamingAssets");
			Application.temporaryCachePath = Path.Combine(persistentDataPath, "cache");
			Directory.CreateDirectory(persistentDataPath);
			LuaManager.LuaRoot = Path.Combine(root, "stubs", "Lua");
		}

		/// <summary>Starts the server stand-ins on their usual ports and points the game's settings at them.</summary>
		public static StandInServers StartServers()
		{
			string root = RepoRoot;
			StandInServers servers = StandInServers.Start(Path.Combine(root, "stubs", "Servers", "content"), LuaManager.LuaRoot);
			PlayerPrefs.SetString(SettingType.set_gateip.ToString(), "127.0.0.1:" + servers.GatewayPort);
			PlayerPrefs.SetString(SettingType.set_cdn.ToString(), servers.HttpUrl + "cdn/");
			return servers;
		}

		/// <summary>Builds the scene: GUIRoot, the object holding every manager and Main, and the Resources assets.</summary>
		public static GameObject Build()
		{
			BuildGui();
			RegisterResources();
			GameObject main = new GameObject("GameManager");
			main.tag = "Main";
			foreach (Type t in new[] { typeof(UpdateManager), typeof(ImageManger), typeof(PanelManager), typeof(TimerManager),
				typeof(DBManager), typeof(NetworkManager), typeof(MapManager), typeof(CityManager), typeof(MusicManager),
				typeof(LuaManager), typeof(MarchManager), typeof(WarManager), typeof(CacheManager), typeof(ChatManager),
				typeof(SDKManager), typeof(LogManager), typeof(GameManager) })
				main.AddComponent(t);
			main.GetComponent<GameManager>().strLocalIP = "127.0.0.1";
			main.GetComponent<MapManager>().GuideScr = GameObject.FindWithTag("GuideRoot").GetComponent<NoviceGuideCtr>();
			main.AddComponent<Main>();
			BuildWorld(GameObject.Find("GUIRoot"));
			return main;
		}

		static GameObject Node(GameObject parent, string path, params Type[] components)
		{
			Transform t = parent.transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null)
				{
					next = new GameObject(part).AddComponent<RectTransform>();
					next.SetParent(t, false);
				}
				t = next;
			}
			foreach (Type c in components)
				if (t.GetComponent(c) == null)
					t.gameObject.AddComponent(c);
			return t.gameObject;
		}

		static void BuildGui()
		{
			GameObject gui = new GameObject("GUIRoot");
			gui.tag = "GUIRoot";
			Node(gui, "Canvas1", typeof(Canvas));
			Node(gui, "Canvas1/GuiCamera1", typeof(Camera)).tag = "GuiCamera";
			Node(gui, "Canvas1/GuiCamera1/Cover", typeof(Image), typeof(BoxCollider));
			Node(gui, "Canvas1/GuiCamera1/Cover/Up");
			Node(gui, "Canvas1/GuiCamera1/Cover/Down", typeof(Image));
			Node(gui, "Canvas1/GuiCamera1/Cover/loading/Image/Image/Image", typeof(Image)).GetComponent<Image>().fillAmount = 0f;
			Node(gui, "Canvas1/GuiCamera1/Cover/loading/Image/Text", typeof(Text));
			Node(gui, "Canvas1/GuiCamera1/Cover/loading/Text", typeof(Text));
			Node(gui, "Canvas1/GuiCamera1/Cover/loading/loginbtn", typeof(Image), typeof(Button)).SetActive(false);
			foreach (string root in new[] { "MainRoot", "OtherRoot", "BottomRoot", "LoginRoot" })
				Node(gui, "Canvas1/GuiCamera1/" + root);
			Node(gui, "Canvas1/GuiCamera1/GuideRoot", typeof(NoviceGuideCtr)).tag = "GuideRoot";
			Node(gui, "Canvas1/GuiCamera1/GuideRoot/GuideCover/Msg/bg/name/Text", typeof(Text));
			Node(gui, "Canvas1/GuiCamera1/GuideRoot/GuideCover/Msg/bg/ChatText", typeof(Text), typeof(TypeWriteText));
			Node(gui, "Canvas1/GuiCamera1/GuideRoot/GuideCover/Msg").SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/GuideRoot/GuideCover/player1", typeof(Image));
			Node(gui, "Canvas1/GuiCamera1/GuideRoot/GuideCover/kuang", typeof(Image), typeof(Button));
			Node(gui, "Canvas1/GuiCamera1/GuideRoot/GuideCover/Finger");
			Node(gui, "Canvas1/GuiCamera1/GuideRoot/GuideCover", typeof(Image), typeof(BoxCollider), typeof(Button)).SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/smoke_1").SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/BeAtk").SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/Trade").SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/ExitGuide", typeof(Image), typeof(Button)).SetActive(false);
			Node(gui, "Canvas1/ip/Text", typeof(Text));
			Node(gui, "Canvas1/ip").SetActive(false);
			Node(gui, "Canvas", typeof(Canvas), typeof(GraphicRaycaster));
			Node(gui, "Canvas/GuiCamera", typeof(Camera));
			Node(gui, "Canvas/GuiCamera/btn_skip", typeof(Image), typeof(Button)).SetActive(false);
			Node(gui, "Canvas/CityMap/Map/Anima/other");
			Node(gui, "Canvas/CityMap/Map/Anima/solider_an");
			Node(gui, "Canvas/ScrollView/Viewport/Content/Map");
			Node(gui, "Canvas2");
			Node(gui, "Canvas3/MapCamera", typeof(Camera));
			Node(gui, "Canvas3/ScrollView/Viewport/Content/Map/LineRoot");
			Node(gui, "Canvas3/ScrollView/Viewport/Content/Map/MarchParent");
			Node(gui, "Canvas3/ScrollView/Viewport/Content/Map/Build/March").SetActive(false);
			// the march template's one soldier (MarchManager, WarData clone it), with the knife and smoke anchors MarchObjCtr finds
			GameObject soldier = Node(gui, "Canvas3/ScrollView/Viewport/Content/Map/Build/March/March", typeof(Image), typeof(Animator), typeof(MarchObjCtr));
			foreach (string dir in Enum.GetNames(typeof(AnimaDir)))
			{
				Node(soldier, dir);
				Node(soldier, "Somke" + dir);
			}
			soldier.SetActive(false);
			BuildCity(gui);
		}

		// The city (CityManager, FingerTouch, ScrollViewCityMap, AllAnimaCtr), hidden until Lua shows it (SetWorldActive,
		// CreateCity) so that its components wake with the managers registered. The city camera looks at the map's centre;
		// the scroll view moves Content (4096 x 2048, pivot top left) in a 720 x 1280 view. Map holds the ground box ("City"),
		// the building roots under Build (RootData named by position, tag and layer "Build", with Image0, up and down), the
		// boards' parents, Center's pictures and farmer (awake before AllAnimaCtr pauses it), and under Anima the other ambient
		// animations and the build-animation template.
		static void BuildCity(GameObject gui)
		{
			Node(gui, "Canvas").SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/PopupsWindow", typeof(FingerTouch)).tag = "PopupsWindow";
			Camera cam = Node(gui, "Canvas/GuiCamera").GetComponent<Camera>();
			cam.orthographicSize = 640f;
			cam.transform.localPosition = new Vector3(0, 0, -100);
			GameObject view = Node(gui, "Canvas/ScrollView", typeof(ScrollViewCityMap));
			((RectTransform)view.transform).sizeDelta = new Vector2(720, 1280);
			ScrollViewCityMap scroll = view.GetComponent<ScrollViewCityMap>();
			scroll.viewport = (RectTransform)Node(view, "Viewport").transform;
			scroll.viewport.sizeDelta = new Vector2(720, 1280);
			scroll.content = (RectTransform)Node(view, "Viewport/Content").transform;
			scroll.content.sizeDelta = new Vector2(4096, 2048);
			scroll.content.pivot = new Vector2(0, 1);
			scroll.content.anchoredPosition = new Vector2(-2048, 1024);
			GameObject map = Node(view, "Viewport/Content/Map");
			map.transform.localPosition = new Vector3(2048, -1024, 0);
			Box(map, "City", "City", new Vector3(4096, 2048, 1)).center = new Vector3(0, 0, 10);
			Node(map, "BoardPic");
			Node(map, "BoardText");
			for (int i = 0; i < 3; i++)
				Node(map, "Center/Center" + i, typeof(Image));
			Vector3[] at = { new Vector3(-250, 250, 0), new Vector3(250, 250, 0), new Vector3(-250, -250, 0), new Vector3(250, -250, 0), new Vector3(0, 520, 0), new Vector3(1600, 0, 0) };
			for (int pos = 1; pos <= at.Length; pos++)
			{
				GameObject root = Node(map, "Build/" + pos, typeof(RootData));
				root.transform.localPosition = at[pos - 1];
				Box(root, "Build", "Build", new Vector3(256, 256, 1));
				GameObject pic = Node(root, "Image0", typeof(Image));
				RootData data = root.GetComponent<RootData>();
				data.nPos = pos;
				data.DataList.Add(new RootData.NodeData { BuildRect = (RectTransform)pic.transform, BuildPic = pic.GetComponent<Image>() });
				Node(root, "up").SetActive(false);
				Node(root, "down").SetActive(false);
			}
			GameObject anima = Node(map, "Anima");
			Node(anima, "buildanima");
			GameObject building = Node(anima, "Building/Image", typeof(Image)).transform.parent.gameObject;
			Node(building, "March", typeof(Image), typeof(Animator));
			BuilderAnima builder = building.AddComponent<BuilderAnima>();
			builder.vPosArray = new[] { new Vector3(-60, 0, 0), new Vector3(60, 0, 0), new Vector3(0, -40, 0), new Vector3(0, 40, 0) };
			builder.vAngle = new[] { Vector3.zero, new Vector3(0, 180, 0), Vector3.zero, new Vector3(0, 180, 0) };
			building.SetActive(false);
			Transform[] walk = { Node(anima, "path/w0").transform, Node(anima, "path/w1").transform, Node(anima, "path/w2").transform };
			walk[1].localPosition = new Vector3(300, -150, 0);
			walk[2].localPosition = new Vector3(-300, -150, 0);
			MoveAnima walkman = Anima<MoveAnima>(anima, "walkman0", Vector3.zero, "m0", "m1");
			walkman.WalkPath = walk;
			walkman.SortList = new[] { 2 };
			Transform[] ride = { Node(anima, "path/c0").transform, Node(anima, "path/c1").transform };
			ride[0].localPosition = new Vector3(1400, 300, 0);
			ride[1].localPosition = new Vector3(1900, 300, 0);
			MoveAnima cavalry = Anima<MoveAnima>(anima, "Cavalry", ride[0].localPosition, "m0");
			cavalry.WalkPath = ride;
			cavalry.SortList = new[] { 1 };
			cavalry.nLoopType = (int)LoopType.BackBack;
			FarmerAnima farmer = Anima<FarmerAnima>(Node(map, "Center"), "farmer", Vector3.zero, "m0");
			farmer.CenterTrans = Node(map, "Center/farm/center").transform;
			farmer.MeTrans = Node(map, "Center/farm/field").transform;
			farmer.MeTrans.localPosition = new Vector3(-120, -60, 0);
			FormationAnima soldiers = Anima<FormationAnima>(anima, "soldiers", new Vector3(0, -450, 0), "m0");
			soldiers.nDir = 3;
			soldiers.SortList = new[] { 3, 2 };
			Box(soldiers.gameObject, "soilder", "BuildUI", new Vector3(200, 120, 1));
			Anima<CommonAnima>(anima, "guard", new Vector3(150, 0, 0), "m0").nDir = 6;
			Anima<SimpeAnima>(anima, "smoke", new Vector3(-150, 0, 0), "m0").nCurAnima = 1;
			anima.AddComponent<AllAnimaCtr>();
			Asset("building_1");
			Resources.Register("Buildman", new RuntimeAnimatorController { name = "Buildman" });
		}

		// The world map (MapManager, WorldTouch, ScrollView4Map), built after Main so that its behaviours start after Main has
		// registered the managers (as the engine's script order would); ExitMap hides it, LoadLocalMap shows it. The map camera
		// (one unit a pixel) looks at the view's centre; Content (pivot top left) starts at the map's top left corner. Map's origin is the top left of the server grid (MathScr.CacluateVectorByBuild):
		// BG the staggered tile map (256 x 512 tiles of 256 x 128) with the ground box ("Map"), placed so that a tile's centre
		// is its building's place; Build the building views, their template BuildObj (the children BuildData looks up, the
		// captive button tagged "BuildUI") and the city-status effects CityEffect0..6; BuildText their texts; the fixed
		// Government and Wonder sites at the centre.
		static void BuildWorld(GameObject gui)
		{
			GameObject world = Node(gui, "Canvas3", typeof(WorldTouch));
			Camera cam = Node(world, "MapCamera").GetComponent<Camera>();
			cam.orthographicSize = 360f;
			cam.transform.localPosition = new Vector3(0, 0, -100);
			ScrollView4Map scroll = Node(world, "ScrollView", typeof(ScrollView4Map)).GetComponent<ScrollView4Map>();
			scroll.viewport = (RectTransform)Node(world, "ScrollView/Viewport").transform;
			scroll.viewport.sizeDelta = new Vector2(720, 1280);
			scroll.content = (RectTransform)Node(world, "ScrollView/Viewport/Content").transform;
			scroll.content.sizeDelta = new Vector2(65536, 32832);
			scroll.content.pivot = new Vector2(0, 1);
			scroll.content.anchoredPosition = new Vector2(-360, 640);
			scroll._minScale = 0.4f;
			GameObject map = Node(world, "ScrollView/Viewport/Content/Map");
			GameObject bg = Node(map, "BG", typeof(TMXTiledMap));
			bg.GetComponent<TMXTiledMap>()._mapSize = new Size(256, 512);
			bg.transform.localPosition = new Vector3(-64, -32832, 0);
			Box(bg, "Map", "Map", new Vector3(65536, 32832, 1)).center = new Vector3(32832, 16416, 0);
			Node(map, "BuildText");
			GameObject pre = Node(map, "Build/BuildObj", typeof(BuildData));
			Node(pre, "Build", typeof(Image));
			foreach (string text in new[] { "player/name", "player/union", "player/lv", "res/level", "res/name" })
				Node(pre, "info/worldinfo/" + text, typeof(TextMesh));
			foreach (string image in new[] { "flag/qi", "flag/qigan", "text_bg/player_bg", "text_bg/res_bg", "text_bg/npc_bg", "hp", "hp/tiao", "status", "captivestatus_bg/captivestatus_icon" })
				Node(pre, image, typeof(Image));
			Box(Node(pre, "captivestatus_bg", typeof(Image)), "BuildUI", "Build", new Vector3(60, 60, 1));
			pre.SetActive(false);
			for (int i = 0; i < 7; i++)
				Node(map, "Build/CityEffect" + i).SetActive(false);
			Box(Node(map, "Government"), "Government", "Build", new Vector3(256, 128, 1));
			Box(Node(map, "Wonder/1"), "Wonder", "Build", new Vector3(256, 128, 1));
			Node(map, "Government").transform.localPosition = MathScr.CacluateVectorByBuild(256, 256);
			Node(map, "Wonder/1").transform.localPosition = MathScr.CacluateVectorByBuild(256, 252);
		}

		static BoxCollider Box(GameObject go, string tag, string layer, Vector3 size)
		{
			go.tag = tag;
			go.layer = LayerMask.NameToLayer(layer);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			return box;
		}

		// An ambient animation: the component on a node at pos, with one man (Animator and Image) per name.
		static T Anima<T>(GameObject anima, string name, Vector3 pos, params string[] men) where T : Component
		{
			GameObject go = Node(anima, name);
			go.transform.localPosition = pos;
			foreach (string man in men)
				Node(go, man, typeof(Image), typeof(Animator));
			return go.AddComponent<T>();
		}

		static GameObject Asset(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			Resources.Register(name, go);
			foreach (Type c in components)
				go.AddComponent(c);
			return go;
		}

		static void RegisterResources()
		{
			// marches and wars: the route line, effects, arrow and stone with their hit, the soldiers' controllers by AnimaType
			((RectTransform)Asset("WarLine", typeof(RectTransform), typeof(Image), typeof(LineAnima)).transform).sizeDelta = new Vector2(100, 32);
			foreach (string effect in new[] { "Knife", "Smoke", "fire", "AtkEffect" })
				Asset(effect, typeof(RectTransform));
			foreach (string shot in new[] { "Arow", "Stone" })
			{
				GameObject go = Asset(shot, typeof(RectTransform));
				Node(go, shot);
				Node(go, "Hit");
			}
			foreach (string anima in Enum.GetNames(typeof(AnimaType)))
				Resources.Register(anima, new RuntimeAnimatorController { name = anima });
			GameObject box = Asset("loading_tips", typeof(RectTransform), typeof(LocalMsgBox));
			Node(box, "Text", typeof(Text));
			Node(box, "Button", typeof(Image), typeof(Button));
			Asset("WaitPanel", typeof(RectTransform), typeof(WaitPanel));
			Resources.Register("ComingSoon", new Font("ComingSoon"));
			GameObject list = Asset("ServerList", typeof(RectTransform), typeof(SelServerUI));
			foreach (string input in new[] { "server/serverip", "server/port", "server/gate", "server/url", "check/passworld" })
				Node(list, input, typeof(InputField));
			foreach (string button in new[] { "server/SURE", "server/EXIT", "check/sure", "check/exit" })
				Node(list, button, typeof(Image), typeof(Button));
			Node(list, "server/Image/Text", typeof(Text));
			Node(list, "check/Error", typeof(Text));
			GameObject atk = Asset("CityAtk", typeof(RectTransform), typeof(CityAtkCtr));
			foreach (System.Reflection.FieldInfo f in typeof(CityAtkCtr).GetFields())
				if (f.FieldType == typeof(GameObject))
				{
					GameObject shown = Node(atk, "show/" + f.Name);
					shown.SetActive(false);
					f.SetValue(atk.GetComponent<CityAtkCtr>(), shown);
				}
			foreach (string part in new[] { "tanke_effect/1", "tanke_effect/2", "AnimaCover", "anima/Move", "anima/Stand_own", "begin/0", "end/0", "Myown/0" })
				Node(atk, part);
			Node(atk, "Msg", typeof(Image), typeof(Button));
			Node(atk, "Msg/player1", typeof(Image));
			Node(atk, "Msg/bg/ChatText", typeof(Text), typeof(TypeWriteText));
		}
	}
}
