/*
 * Drives the research panel and the server-switch button the way a player would, then checks what
 * ends up on screen and in PlayerPrefs. ResearchPanel builds a panel hierarchy, and Lua snippets
 * call ShowUI and SetData on its components. The asserts then read back page visibility, node
 * texts, line colours and an icon fetched from the test HTTP server. SelServerButton, Tap and
 * ServerList let the server tests click a login-area button repeatedly and then inspect the
 * ServerList clone under the GUI canvas.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The research tree's pages and nodes, driven by Lua; the server switch behind SelServer's sixth click.
	public class ResearchServerTests : PlayerStart
	{
		// The research panel as its prefab holds it: a page per ResearchType, nodes named by id, lines "<from>_<to>".
		GameObject ResearchPanel()
		{
			GameObject panel = new GameObject("panel_research");
			// ResearchInfo sits on the root, so Lua's panel:GetComponent('ResearchInfo') in the
			// tests finds it.
			panel.AddComponent<ResearchInfo>();
			// The pages are created before anything else, so they are the panel's first children
			// in enum order. The visibility assert walks children 0 to 14 by index on that basis.
			foreach (string page in Enum.GetNames(typeof(ResearchType)))
				GuideTests.Node(panel, page);
			// Only nodes 2 and 3 exist on the Military page. Each node gets the level text, name
			// text and shadow children that SetData fills in.
			foreach (string id in new[] { "2", "3" })
			{
				GameObject node = GuideTests.Node(panel, "Military/" + id, typeof(Image), typeof(ResearchChild));
				GuideTests.Node(node, "Text_lv_1", typeof(Text));
				GuideTests.Node(node, "Text_name_1", typeof(Text));
				GuideTests.Node(node, "shadow_1");
			}
			foreach (string line in new[] { "1_2", "1_3", "2_3" })
				GuideTests.Node(panel, "Military/line/" + line, typeof(Image));
			return panel;
		}

		/// <summary>
		/// Line images are compared against this colour to tell a lit line from an unlit one.
		/// </summary>
		static Color Lit = new Color(0, 0.705f, 1);

		[Fact]
		public void LuaSwitchesResearchPagesAndShowsANode()
		{
			Boot();
			GameObject panel = ResearchPanel();
			// In this Lua, set passes the node's own name as its id and passes lv == 0 as the
			// locked flag. getpostconditionsID records the id it was asked for in asked and
			// answers 2, 0. SetWebUrl points image downloads at the test HTTP server's /web/ path.
			Lua(@"research = {
				show = function(panel, page) panel:GetComponent('ResearchInfo'):ShowUI(page) end,
				set = function(node, lv) node:GetComponent('ResearchChild'):SetData(1, lv, 10, 'Archery', tonumber(node.name), lv == 0, 'archery') end }
				panel_research = { getpostconditionsID = function(id) asked = id return 2, 0 end }
				LuaFramework.LuaHelper.GetImageManager():SetWebUrl('" + servers.HttpUrl + "web/')");
			// Only the requested page stays active: after Military it is the single active child,
			// and showing Hero hides Military again.
			Util.CallMethod("research", "show", panel, (int)ResearchType.Military);
			Assert.Equal(new[] { "Military" }, Enumerable.Range(0, 15).Select(i => panel.transform.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.name));
			Util.CallMethod("research", "show", panel, (int)ResearchType.Hero);
			Assert.True(panel.transform.Find("Hero").gameObject.activeSelf);
			Assert.False(panel.transform.Find("Military").gameObject.activeSelf);

			GameObject node = panel.transform.Find("Military/3").gameObject;
			Util.CallMethod("research", "set", node, 0);
			Assert.Equal("Archery", node.transform.Find("Text_name_1").GetComponent<Text>().text);
			Assert.Equal("<0/10>", node.transform.Find("Text_lv_1").GetComponent<Text>().text);
			Assert.True(node.transform.Find("shadow_1").gameObject.activeSelf);
			Assert.Equal(3, Convert.ToInt32(Global("asked")));
			Image Line(string n) { return panel.transform.Find("Military/line/" + n).GetComponent<Image>(); }
			Assert.Equal(Lit, Line("2_3").color);
			Assert.NotEqual(Lit, Line("1_3").color);
			// The node's Image stays disabled until its sprite arrives. The logged request shows
			// the icon is fetched under an android folder and the lowercased page name.
			Image pic = node.GetComponent<Image>();
			Assert.False(pic.enabled);
			Assert.True(RunUntil(() => pic.enabled && pic.sprite != null));
			Assert.Contains("GET /web/android/military/archery.png 200", servers.HttpRequests);
		}

		[Fact]
		public void ANodeWithLevelsLightsAllItsLinesAndUnlocks()
		{
			Boot();
			GameObject panel = ResearchPanel();
			Lua(@"research = { set = function(node, lv) node:GetComponent('ResearchChild'):SetData(1, lv, 10, 'Archery', 3, lv == 0, 'archery') end }
				panel_research = { getpostconditionsID = function(id) asked = id return 2 end }");
			GameObject node = panel.transform.Find("Military/3").gameObject;
			// At level 4 the shadow is hidden and Lua is never asked, so asked stays nil. Both
			// lines ending at node 3 are lit, while 1_2 is not.
			Util.CallMethod("research", "set", node, 4);
			Assert.Equal("<4/10>", node.transform.Find("Text_lv_1").GetComponent<Text>().text);
			Assert.False(node.transform.Find("shadow_1").gameObject.activeSelf);
			Assert.Null(Global("asked"));
			Assert.Equal(Lit, panel.transform.Find("Military/line/1_3").GetComponent<Image>().color);
			Assert.Equal(Lit, panel.transform.Find("Military/line/2_3").GetComponent<Image>().color);
			Assert.NotEqual(Lit, panel.transform.Find("Military/line/1_2").GetComponent<Image>().color);
		}

		// SelServer on a login button in test mode; returns the button.
		GameObject SelServerButton()
		{
			// The flag is true only around the Node call that adds SelServer, and is turned off
			// right after so the rest of the test runs outside test mode.
			AppConst.bTestMode = true;
			GameObject btn = GuideTests.Node(game.LoginRoot.gameObject, "selserver", typeof(Image), typeof(UIButton), typeof(SelServer));
			AppConst.bTestMode = false;
			return btn;
		}

		void Tap(GameObject go)
		{
			// Five frames run after each click so the UI the handlers create is in place before
			// the asserts look for it.
			EventSystem.Click(go);
			EngineLoop.Run(5);
		}

		/// <summary>
		/// This is null until the list has been opened for the first time, which the assert after
		/// five taps relies on.
		/// </summary>
		Transform ServerList { get { return game.GUIRoot.transform.Find("Canvas1/GuiCamera1/ServerList(Clone)"); } }
		T Part<T>(string path) where T : Component { return ServerList.Find(path).GetComponent<T>(); }

		[Fact]
		public void SixthClickOpensTheServerListBehindItsPassword()
		{
			Boot();
			// This second SelServer is added outside test mode. Six taps on it never open the
			// list, and they do not count toward btn's taps.
			GameObject plain = GuideTests.Node(game.LoginRoot.gameObject, "plain", typeof(Image), typeof(UIButton), typeof(SelServer));
			GameObject btn = SelServerButton();
			for (int i = 0; i < 6; i++)
				Tap(plain);
			// Five taps leave the list unopened; the sixth opens it on the password check page,
			// with the server page hidden.
			for (int i = 0; i < 5; i++)
				Tap(btn);
			Assert.Null(ServerList);
			Tap(btn);
			Assert.True(ServerList.gameObject.activeSelf);
			Assert.True(ServerList.Find("check").gameObject.activeSelf);
			Assert.False(ServerList.Find("server").gameObject.activeSelf);
			Assert.Equal("2016", Part<InputField>("server/port").text);
			Assert.StartsWith("Server:", Part<Text>("server/Image/Text").text);

			// Confirming with an empty password leaves Error blank. A wrong password shows
			// "Password is error" and keeps the server page hidden.
			Tap(ServerList.Find("check/sure").gameObject);
			Assert.Equal(string.Empty, Part<Text>("check/Error").text);
			Part<InputField>("check/passworld").text = "guess";
			Tap(ServerList.Find("check/sure").gameObject);
			Assert.Equal("Password is error", Part<Text>("check/Error").text);
			Assert.False(ServerList.Find("server").gameObject.activeSelf);

			// Exit hides the list; six more taps reopen it on the check page with the password and
			// the error cleared.
			Tap(ServerList.Find("check/exit").gameObject);
			Assert.False(ServerList.gameObject.activeSelf);
			for (int i = 0; i < 6; i++)
				Tap(btn);
			Assert.True(ServerList.Find("check").gameObject.activeSelf);
			Assert.Equal(string.Empty, Part<InputField>("check/passworld").text);
			Assert.Equal(string.Empty, Part<Text>("check/Error").text);
		}

		// Behind the gate: the page its success branch shows (server on, check off), filled and confirmed with SURE.
		[Fact]
		public void BehindTheGateTheServerAddressesAreSavedAndARestartAsked()
		{
			Boot();
			GameObject btn = SelServerButton();
			for (int i = 0; i < 6; i++)
				Tap(btn);
			// The pages are switched directly instead of entering a password. The stored gate and
			// CDN values are kept so the test can show that a port-only change leaves them alone.
			ServerList.Find("server").gameObject.SetActive(true);
			ServerList.Find("check").gameObject.SetActive(false);
			string gate = PlayerPrefs.GetString("set_gateip"), cdn = PlayerPrefs.GetString("set_cdn");
			// With an empty port, SURE saves nothing visible and no restart box appears.
			Part<InputField>("server/port").text = string.Empty;
			Part<InputField>("server/serverip").text = "127.0.0.1";
			Tap(ServerList.Find("server/SURE").gameObject);
			Assert.Null(game.GUIRoot.transform.Find("Canvas1/GuiCamera1/loading_tips(Clone)"));

			// With port 2017, the IP and port are saved, as read back through GetServerIp, and the
			// gate and CDN are unchanged. A restart box asks for a restart.
			Part<InputField>("server/port").text = "2017";
			Tap(ServerList.Find("server/SURE").gameObject);
			Assert.Equal(gate, PlayerPrefs.GetString("set_gateip"));
			Assert.Equal(cdn, PlayerPrefs.GetString("set_cdn"));
			Lua("LuaFramework.LuaHelper.GetGameManager():GetServerIp(function(ip, port) saved = ip .. ' ' .. port end)");
			Assert.True(RunUntil(() => Global("saved") != null));
			Assert.Equal("127.0.0.1 2017", Global("saved"));
			Transform box = game.GUIRoot.transform.Find("Canvas1/GuiCamera1/loading_tips(Clone)");
			Assert.True(box.gameObject.activeSelf);
			Assert.Equal("Restart game!", box.Find("Text").GetComponent<Text>().text);

			// Filling gate and url makes SURE write them to set_gateip and set_cdn.
			Part<InputField>("server/gate").text = "127.0.0.1:7891";
			Part<InputField>("server/url").text = "http://127.0.0.1:9999/cdn2/";
			Tap(ServerList.Find("server/SURE").gameObject);
			Assert.Equal("127.0.0.1:7891", PlayerPrefs.GetString("set_gateip"));
			Assert.Equal("http://127.0.0.1:9999/cdn2/", PlayerPrefs.GetString("set_cdn"));
			Tap(ServerList.Find("server/EXIT").gameObject);
			Assert.False(ServerList.gameObject.activeSelf);
			// The restart box's Button requests that the application quit.
			Tap(box.Find("Button").gameObject);
			Assert.True(Application.IsQuitRequested());
		}
	}
}
