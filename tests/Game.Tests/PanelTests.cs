/*
 * The constructor boots and stores four empty panel bundles, then defines in Lua a
 * panel_create.CallPanelFinish that records "name@fun" and parents the object under roots[fun]: 1
 * WindowRoot, 2 OtherRoot, 3 BottomRoot, 4 LoginRoot. panel_b's GetUIType returns 1. Push asks
 * PanelManager through Lua and waits until the record of finished panels ends with the expected
 * text, while Ui reads back the panel PanelManager holds. The tests cover where pushed panels go,
 * how the stack hides or keeps panels, recovery from a failed load, and preloading effects, boards
 * and objects.
 */
using LuaFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Panels from their DB bundles, pushed and stacked by Lua.
	public class PanelTests : PlayerStart
	{
		readonly PanelManager panels;

		public PanelTests()
		{
			Boot();
			panels = Get<PanelManager>();
			Lua(@"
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
			// Bundle() with no names gives an empty zip.
			foreach (string name in new[] { "panel_a", "panel_b", "panel_c", "panel_d" })
				Put(name, Bundle());
		}

		bool Push(string name, int fun, string seenAfter)
		{
			Lua("pm:PushPanel('" + name + "', " + fun + ")");
			// The record accumulates over a test, so only its end is compared; up to 300 frames.
			return RunUntil(() => ((string)Call("seen")).EndsWith(seenAfter), 300);
		}

		/// <summary>
		/// Null when PanelManager holds no LuaBehaviour for that name.
		/// </summary>
		GameObject Ui(string name) { LuaBehaviour ui = panels.GetUI(name); return ui == null ? null : ui.gameObject; }

		[Fact]
		public void PushedPanelComesFromItsBundleWithLuaBehaviourAndLuaIsCalled()
		{
			Assert.True(Push("panel_a", 2, "panel_a@2"));
			GameObject a = Ui("panel_a");
			// fun 2 selects roots[2], which is OtherRoot.
			Assert.Equal(game.OtherRoot, a.transform.parent);
			Assert.True(a.activeInHierarchy);
			Assert.NotNull(a.GetComponent<LuaBehaviour>());
			Assert.Equal(true, Lua("return pm:CheckUIActive()")[0]);
		}

		[Fact]
		public void StackHidesThePanelBelowUnlessItIsType1OrTheNewOneIsAMainUi()
		{
			Assert.True(Push("panel_a", 1, "panel_a@1"));
			Assert.True(Push("panel_b", 1, "panel_b@1"));
			// Pushing panel_b hides panel_a, but panel_c does not hide panel_b, whose GetUIType is
			// 1.
			Assert.False(Ui("panel_a").activeSelf);
			Assert.True(Push("panel_c", 1, "panel_c@1"));
			Assert.True(Ui("panel_b").activeSelf);
			Lua("pm:PushPanel('panel_main', 1)");
			Assert.True(Ui("panel_main").activeSelf && Ui("panel_c").activeSelf);
			// All panels but panel_c and panel_main are hidden.
			Lua("pm:CloseAllUI('panel_c')");
			Assert.False(Ui("panel_b").activeSelf);
			Assert.True(Ui("panel_c").activeSelf && Ui("panel_main").activeSelf);

			Lua("pm:PushPanel('panel_a', 1)");
			Assert.True(Ui("panel_a").activeSelf);
			// Re-pushing a loaded panel shows it again without another CallPanelFinish, so the
			// record is unchanged.
			Assert.Equal("panel_a@1 panel_b@1 panel_c@1", Call("seen"));
			Assert.True(Push("panel_d", 3, "panel_d@3"));
			Assert.False(Ui("panel_a").activeSelf);
			Lua("pm:ReplacePanel('panel_b', 1)");
			// ReplacePanel removes panel_d and shows panel_b again.
			Assert.True(RunUntil(() => Ui("panel_d") == null && Ui("panel_b").activeSelf, 300));
			EngineLoop.RunFor(6f);
			// After 6 s, pushing panel_d calls CallPanelFinish a second time, so the record holds
			// it twice.
			Assert.True(Push("panel_d", 3, "panel_d@3 panel_d@3"));
			Lua("pm:RemoveUI('panel_c')");
			// The Step lets the destroy finish before Find is checked.
			EngineLoop.Step();
			Assert.True(Ui("panel_c") == null && GameObject.Find("panel_c") == null);
			Lua("pm:CloseAllUI('')");
			Assert.Equal(false, Lua("return pm:CheckUIActive()")[0]);
		}

		[Fact]
		public void AFailedBundleLoadDoesNotLeaveTheNameWaiting()
		{
			// panel_late has no bundle yet, so its load fails and is logged; once the bundle is
			// stored, the same name loads normally.
			Lua("pm:PushPanel('panel_late', 1)");
			Assert.True(RunUntil(() => Log.Contains("panel_lateis load Faile"), 300));
			Put("panel_late", Bundle());
			Assert.True(Push("panel_late", 1, "panel_late@1"));
		}

		[Fact]
		public void PreloadEffectsBoardsAndLoadObj()
		{
			Put("fx_fire", Bundle());
			Put("board", Bundle());
			// CreatePanelObj preloads panel_d hidden under BottomRoot, GetEffectObj gives a new
			// instance on each call, and LoadObj reports an object or nil with its fun through
			// CallPanelFinish.
			Lua(@"
				got = {}
				pm:CreatePanelObj('panel_d', 3, function() got.pre = true end)
				pm:GetEffectObj('fx_fire', function(go) got.fx1 = go end)
				pm:LoadCityBuildBoard('board', function(go) got.board = go end)
				pm:LoadObj('BOARD', 4)
				pm:LoadObj('nothing', 2)
				function fx2() pm:GetEffectObj('fx_fire', function(go) got.fx2 = go end) return got.fx2 end
				function get(k) return got[k] end");
			// "nil@2" comes from LoadObj('nothing', 2).
			Assert.True(RunUntil(() => Call("get", "pre") != null && Call("get", "board") != null && ((string)Call("seen")).Contains("nil@2"), 300));
			GameObject d = Ui("panel_d");
			Assert.False(d.activeSelf);
			Assert.Equal(game.BottomRoot, d.transform.parent);
			Assert.NotNull(d.GetComponent<LuaBehaviour>());
			GameObject fx1 = (GameObject)Call("get", "fx1");
			GameObject fx2 = (GameObject)Call("fx2");
			Assert.True(fx1 != null && fx2 != null && fx1 != fx2);
			Assert.StartsWith("fx_fire", fx2.name);
			Assert.StartsWith("board", ((GameObject)Call("get", "board")).name);
			// LoadObj('BOARD', 4) yields an object whose name starts with "board".
			Assert.Matches("board.*@4", (string)Call("seen"));
		}
	}
}
