using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using LuaFramework;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The player's start with the server stand-ins, run to the entry script; tests then give Lua input and DB rows.</summary>
	public sealed class GameHost : IDisposable
	{
		public readonly StandInServers Servers;
		public readonly GameObject Main;
		readonly int firstLine;
		readonly string data = Path.Combine(Path.GetTempPath(), "game-tests", "host-" + Guid.NewGuid().ToString("N"));

		public GameHost()
		{
			Debug.echo = false;
			EngineLoop.Reset();
			firstLine = Debug.lines.Count;
			Scene.SetPaths(data);
			Servers = Scene.StartServers();
			Main = Scene.Build();
			Assert.True(Until(() => Main.GetComponent<GameManager>().bInitGame, 3000));
		}

		public void Dispose()
		{
			Servers.Dispose();
			EngineLoop.Reset();
			Directory.Delete(data, true);
		}

		public T Get<T>() where T : Component { return Main.GetComponent<T>(); }
		public string Log { get { lock (Debug.lines) return string.Join("\n", Debug.lines.Skip(firstLine)); } }
		public bool Until(Func<bool> condition, int frames = 300) { return EngineLoop.RunUntil(condition, frames); }
		public object[] Lua(string chunk) { return Get<LuaManager>().DoFileByByte("test", Encoding.UTF8.GetBytes(chunk)); }
		public object Call(string func, params object[] args) { object[] r = Util.CallGlobalMethod(func, args); return r != null && r.Length > 0 ? r[0] : null; }

		/// <summary>Stores a DB row as the CDN update does, and waits for it.</summary>
		public void Put(string key, byte[] data)
		{
			bool done = false;
			Get<DBManager>().SetDBCtr(DBCtrlType.Type_Updata, key, data, d => done = d.bSucces);
			Assert.True(Until(() => done));
		}

		/// <summary>An asset bundle: a zip of named entries.</summary>
		public static byte[] Bundle(params string[] names)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string name in names)
					using (Stream s = zip.CreateEntry(name).Open())
					{
						byte[] b = name.EndsWith(".png") ? Png : new byte[0];
						s.Write(b, 0, b.Length);
					}
			return ms.ToArray();
		}

		/// <summary>The web picture the HTTP stand-in serves, 8×6.</summary>
		public static byte[] Png { get { return File.ReadAllBytes(Path.Combine(Scene.RepoRoot, "stubs", "Servers", "content", "web", "android", "head", "hero1.png")); } }
	}

	// J09: panels from their DB bundles, pushed and stacked by Lua.
	public class PanelTests : IDisposable
	{
		readonly GameHost game = new GameHost();
		readonly PanelManager panels;

		public PanelTests()
		{
			panels = game.Get<PanelManager>();
			game.Lua(@"
				gm = LuaFramework.LuaHelper.GetGameManager()
				pm = gm.gameObject:GetComponent(typeof(LuaFramework.PanelManager))
				roots = { gm.WindowRoot, gm.OtherRoot, gm.BottomRoot, gm.LoginRoot }
				finished = {}
				panel_create = { CallPanelFinish = function(fun, go)
					finished[#finished + 1] = (go and go.name or 'nil') .. '@' .. fun
					if go then go.transform:SetParent(roots[fun], false) end
					return true
				end }
				function seen() return table.concat(finished, ' ') end
				panel_b = { GetUIType = function() return 1 end }");
			foreach (string name in new[] { "panel_a", "panel_b", "panel_c", "panel_d" })
				game.Put(name, GameHost.Bundle());
		}

		public void Dispose() { game.Dispose(); }

		bool Push(string name, int fun, string seenAfter)
		{
			game.Lua("pm:PushPanel('" + name + "', " + fun + ")");
			return game.Until(() => ((string)game.Call("seen")).EndsWith(seenAfter));
		}

		GameObject Ui(string name) { LuaBehaviour ui = panels.GetUI(name); return ui == null ? null : ui.gameObject; }

		[Fact]
		public void PushedPanelComesFromItsBundleWithLuaBehaviourAndLuaIsCalled()
		{
			Assert.True(Push("panel_a", 2, "panel_a@2"));
			GameObject a = Ui("panel_a");
			Assert.Equal(game.Get<GameManager>().OtherRoot, a.transform.parent);
			Assert.True(a.activeInHierarchy);
			Assert.NotNull(a.GetComponent<LuaBehaviour>());
			Assert.Equal(true, game.Lua("return pm:CheckUIActive()")[0]);
		}

		[Fact]
		public void StackHidesThePanelBelowUnlessItIsType1OrTheNewOneIsAMainUi()
		{
			Assert.True(Push("panel_a", 1, "panel_a@1"));
			Assert.True(Push("panel_b", 1, "panel_b@1"));
			Assert.False(Ui("panel_a").activeSelf);
			Assert.True(Push("panel_c", 1, "panel_c@1"));
			Assert.True(Ui("panel_b").activeSelf);
			game.Lua("pm:PushPanel('panel_main', 1)");
			Assert.True(Ui("panel_main").activeSelf && Ui("panel_c").activeSelf);
			game.Lua("pm:CloseAllUI('panel_c')");
			Assert.False(Ui("panel_b").activeSelf);
			Assert.True(Ui("panel_c").activeSelf && Ui("panel_main").activeSelf);

			game.Lua("pm:PushPanel('panel_a', 1)");
			Assert.True(Ui("panel_a").activeSelf);
			Assert.Equal("panel_a@1 panel_b@1 panel_c@1", game.Call("seen"));
			Assert.True(Push("panel_d", 3, "panel_d@3"));
			Assert.False(Ui("panel_a").activeSelf);
			game.Lua("pm:ReplacePanel('panel_b', 1)");
			Assert.True(game.Until(() => Ui("panel_d") == null && Ui("panel_b").activeSelf));
			EngineLoop.RunFor(6f);
			Assert.True(Push("panel_d", 3, "panel_d@3 panel_d@3"));
			game.Lua("pm:RemoveUI('panel_c')");
			EngineLoop.Step();
			Assert.True(Ui("panel_c") == null && GameObject.Find("panel_c") == null);
			game.Lua("pm:CloseAllUI('')");
			Assert.Equal(false, game.Lua("return pm:CheckUIActive()")[0]);
		}

		[Fact]
		public void AFailedBundleLoadDoesNotLeaveTheNameWaiting()
		{
			game.Lua("pm:PushPanel('panel_late', 1)");
			Assert.True(game.Until(() => game.Log.Contains("panel_lateis load Faile")));
			game.Put("panel_late", GameHost.Bundle());
			Assert.True(Push("panel_late", 1, "panel_late@1"));
		}

		[Fact]
		public void PreloadEffectsBoardsAndLoadObj()
		{
			game.Put("fx_fire", GameHost.Bundle());
			game.Put("board", GameHost.Bundle());
			game.Lua(@"
				got = {}
				pm:CreatePanelObj('panel_d', 3, function() got.pre = true end)
				pm:GetEffectObj('fx_fire', function(go) got.fx1 = go end)
				pm:LoadCityBuildBoard('board', function(go) got.board = go end)
				pm:LoadObj('BOARD', 4)
				pm:LoadObj('nothing', 2)
				function fx2() pm:GetEffectObj('fx_fire', function(go) got.fx2 = go end) return got.fx2 end
				function get(k) return got[k] end");
			Assert.True(game.Until(() => game.Call("get", "pre") != null && game.Call("get", "board") != null && ((string)game.Call("seen")).Contains("nil@2")));
			GameObject d = Ui("panel_d");
			Assert.False(d.activeSelf);
			Assert.Equal(game.Get<GameManager>().BottomRoot, d.transform.parent);
			Assert.NotNull(d.GetComponent<LuaBehaviour>());
			GameObject fx1 = (GameObject)game.Call("get", "fx1");
			GameObject fx2 = (GameObject)game.Call("fx2");
			Assert.True(fx1 != null && fx2 != null && fx1 != fx2);
			Assert.StartsWith("fx_fire", fx2.name);
			Assert.StartsWith("board", ((GameObject)game.Call("get", "board")).name);
			Assert.Matches("board.*@4", (string)game.Call("seen"));
		}
	}
}
