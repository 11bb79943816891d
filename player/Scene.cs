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
			main.AddComponent<Main>();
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
			Node(gui, "Canvas1/GuiCamera1/GuideRoot").tag = "GuideRoot";
			Node(gui, "Canvas1/GuiCamera1/BeAtk").SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/Trade").SetActive(false);
			Node(gui, "Canvas1/GuiCamera1/ExitGuide", typeof(Image), typeof(Button)).SetActive(false);
			Node(gui, "Canvas1/ip/Text", typeof(Text));
			Node(gui, "Canvas1/ip").SetActive(false);
			Node(gui, "Canvas", typeof(Canvas), typeof(GraphicRaycaster));
			Node(gui, "Canvas/GuiCamera", typeof(Camera));
			Node(gui, "Canvas/GuiCamera/btn_skip");
			Node(gui, "Canvas/CityMap/Map/Anima/other");
			Node(gui, "Canvas/CityMap/Map/Anima/solider_an");
			Node(gui, "Canvas/ScrollView/Viewport/Content/Map");
			Node(gui, "Canvas2");
			Node(gui, "Canvas3/MapCamera", typeof(Camera));
			Node(gui, "Canvas3/ScrollView/Viewport/Content/Map/LineRoot");
			Node(gui, "Canvas3/ScrollView/Viewport/Content/Map/MarchParent");
			Node(gui, "Canvas3/ScrollView/Viewport/Content/Map/Build/March").SetActive(false);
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
			GameObject box = Asset("loading_tips", typeof(RectTransform), typeof(LocalMsgBox));
			Node(box, "Text", typeof(Text));
			Node(box, "Button", typeof(Image), typeof(Button));
			Asset("WaitPanel", typeof(RectTransform), typeof(WaitPanel));
			Resources.Register("ComingSoon", new Font("ComingSoon"));
		}
	}
}
