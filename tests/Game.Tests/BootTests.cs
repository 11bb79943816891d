/*
 * Starts the player the way the game does and checks start-up from the outside. The checks cover
 * the managers registered in AppFacade, the loading cover, the order of the GameStartLog steps and
 * what becomes of DataFile.db in the data folder. Boot launches the game and waits for the entry
 * script's log line. StepAt finds a step's first log line, so comparing indices compares the order
 * in which the steps ran.
 */
using System;
using System.IO;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The player's start reaches the game's entry script.
	public class BootTests : PlayerStart
	{
		/// <summary>
		/// The entry script writes this text to the log, and its appearance ends Boot's wait.
		/// </summary>
		const string Entry = "main.lua: the game's Lua started";

		// One start as the player does it; true when the entry script ran.
		new bool Boot()
		{
			Launch();
			return RunUntil(() => Log.Contains(Entry), 3000);
		}

		int StepAt(string node)
		{
			// The spaces around the node keep "Game_CheckDB" from matching a "Game_CheckDBOK"
			// line; the result is -1 when no line holds the step.
			return Array.FindIndex(Lines, l => l.Contains("GameStartLog") && l.Contains(" " + node + " "));
		}

		[Fact]
		public void FirstRunCopiesTheDbAndSecondRunOpensIt()
		{
			Assert.True(Boot());
			foreach (string key in new[] { "UpdateManager", "ImageManager", "PanelManager", "TimerManager", "DBManager", "NetworkManager",
				"MapManager", "CityManager", "MusicManager", "LuaManager", "MarchManager", "WarManager", "CacheManager", "ChatManager",
				"SDK", "LogManager", "GameManager" })
				Assert.NotNull(AppFacade.Instance.GetManager<Component>(key));
			Assert.True(File.Exists(Path.Combine(data, "DataFile.db")));
			Assert.Equal("Version:" + AppConst.strGameVersion, GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Text").GetComponent<Text>().text);
			Assert.True(GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Image/Image/Image").GetComponent<Image>().fillAmount > 0.5f);
			string[] steps = { "Game_Start", "Game_CheckDB", "Game_RePlaceDB", "Game_LoadBaseLua", "Game_LoadLUADll", "Game_GetLocalVersion",
				"Game_ConnectGate", "Game_DownLoadBundle", "Game_DownLoadComplete", "Game_LoadGameLua", "Game_RequireLua" };
			int[] at = steps.Select(StepAt).ToArray();
			Assert.All(at, i => Assert.True(i >= 0));
			// The indices, taken in the order of steps, must already be ascending.
			Assert.Equal(at.OrderBy(i => i), at);
			PanelManager panels = AppFacade.Instance.GetManager<PanelManager>("PanelManager");
			foreach (string panel in new[] { "panel_main", "panel_tongzhi" })
				Assert.False(panels.GetUI(panel).gameObject.activeSelf);

			// The second start uses the same data folder: the copied DB passes its check and is
			// not replaced.
			Assert.True(Boot());
			Assert.True(StepAt("Game_CheckDBOK") >= 0);
			Assert.True(StepAt("Game_RePlaceDB") < 0);
		}

		[Fact]
		public void DbOfAnotherVersionIsReplaced()
		{
			Directory.CreateDirectory(data);
			File.WriteAllText(Path.Combine(data, "DataFile.db"), "old");
			Application.persistentDataPath = data;
			// The stored DB version "0" differs from AppConst.strDBVersion, which forces the
			// replacement, and the current version is stored afterwards.
			PlayerPrefs.SetString(SettingType.set_dbversion.ToString(), "0");
			Assert.True(Boot());
			Assert.True(StepAt("Game_RePlaceDB") >= 0);
			Assert.Equal(AppConst.strDBVersion, PlayerPrefs.GetString(SettingType.set_dbversion.ToString()));
			Assert.NotEqual("old", File.ReadAllText(Path.Combine(data, "DataFile.db")).Substring(0, 3));
		}

		[Fact]
		public void MissingBundledDbStartsOnAnEmptyDatabase()
		{
			string streaming = Application.streamingAssetsPath;
			try
			{
				// streamingAssetsPath points at a folder that does not exist, so the bundled DB
				// cannot be opened; finally restores the path for the tests that follow.
				Launch(() => Application.streamingAssetsPath = Path.Combine(data, "no-streaming-assets"));
				Assert.True(EngineLoop.RunUntil(() => Log.Contains(Entry), 3000));
				Assert.Contains("Couldn't open file", Log);
				// An empty DataFile.db is left behind, and panel_main is never created.
				Assert.Equal(0, new FileInfo(Path.Combine(data, "DataFile.db")).Length);
				Assert.Null(AppFacade.Instance.GetManager<PanelManager>("PanelManager").GetUI("panel_main"));
			}
			finally
			{
				Application.streamingAssetsPath = streaming;
			}
		}
	}
}
