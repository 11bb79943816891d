/*
 * Drives the UI binding components end to end against a running game. Each test builds bound
 * children under one panel in the game's window root and turns the panel on. It then pushes a Lua
 * table through Notify and checks the Unity components the values reached. The Lua set up in the
 * constructor records every callback as one comma-joined string in calls, and Seen reads them back
 * joined by spaces. That way a click, toggle or typed text can be matched against strings such as
 * 'tab,tab1'. Sprites named in the tables load asynchronously and are awaited with RunUntil.
 */
using System;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Lua's panel_data reaches the bound children through NotifyPanelUpdate; clicks come back to the panel's Lua.
	public class BindingUiTests : PlayerStart
	{
		/// <summary>
		/// Its name matches both the panel_bind Lua table that receives the callbacks and the name
		/// Notify passes to NotifyPanelUpdate.
		/// </summary>
		readonly GameObject panel;

		public BindingUiTests()
		{
			Boot();
			panel = new GameObject("panel_bind");
			// The bundles put here hold the sprites the first test asks for by name: icon =
			// 'sword' reads from 'sword', and { ab = 'icons', pic = 'shield' } reads from 'icons'.
			Put("sword", Bundle("sword.png"));
			Put("icons", Bundle("shield.png"));
			// The panel starts inactive, and each test turns it on only after all of its bound
			// children and their settings exist.
			panel.SetActive(false);
			panel.transform.SetParent(game.WindowRoot, false);
			panel.AddComponent<UIAttrBindParent>();
			// log turns every argument into text with tostring and joins them with commas, so a
			// missing argument shows as 'nil' and can be asserted against. onstate is a global
			// rather than a field of panel_bind, because the status group names it directly as its
			// call_back.
			Lua(@"
				calls = {}
				local function log(...) local t = {} for i = 1, select('#', ...) do t[i] = tostring((select(i, ...))) end calls[#calls + 1] = table.concat(t, ',') end
				panel_bind = {
					onclose = function(p, b, n) log('close', p.name, b.name, n) end, ontab = function(p, b) log('tab', b.name) end,
					onrow = function(p) log('row', p) end, ontoggle = function(p, _, _, _, _, on) log('toggle', p, on) end,
					ontyped = function(s) log('typed', s) end, shown = function() log('shown') end, onsum = function(n) log('sum', n) end,
					ondone = function() log('done') end, onend = function() log('end') end }
				onstate = function() log('state') end
				function seen() return table.concat(calls, ' ') end");
		}

		// A new object at path under parent (folders on the way made once).
		internal static GameObject Node(GameObject parent, string path, params Type[] types)
		{
			Transform t = parent.transform;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				// Only the parts before the last are looked up and reused; the last part is always
				// a new object. Calling Node(stars, "star") three times therefore gives three
				// sibling children that are all named star.
				Transform next = i < parts.Length - 1 ? t.Find(parts[i]) : null;
				if (next == null)
				{
					next = new GameObject(parts[i]).transform;
					next.SetParent(t, false);
				}
				t = next;
			}
			// The components go on the last node only, in the order given.
			foreach (Type c in types)
				t.gameObject.AddComponent(c);
			return t.gameObject;
		}

		/// <summary>
		/// Creates the node named by key, adds the binding component T to it and gives it the same
		/// key. The tables sent by Notify use these same names as their fields.
		/// </summary>
		static T Bind<T>(GameObject parent, string key, params Type[] types) where T : UIBindChildBase
		{
			T b = Node(parent, key, types).AddComponent<T>();
			b.key = key;
			return b;
		}

		/// <summary>
		/// call_back names the panel_bind function that a click reaches. tab1 and tab2 share the
		/// group 'tabs' and switch together, while shop keeps the empty default.
		/// </summary>
		UIAutoBind_Button AutoButton(string name, string callBack, string group = "")
		{
			UIAutoBind_Button b = Node(panel, name, typeof(Image), typeof(Button)).AddComponent<UIAutoBind_Button>();
			b.call_back = callBack;
			b.group_name = group;
			return b;
		}

		/// <summary>
		/// The log is never cleared, so later checks also see earlier entries, for example "shown
		/// tab,tab1".
		/// </summary>
		string Seen { get { return (string)Call("seen"); } }
		/// <summary>
		/// data is pasted into Lua source as it stands, so it must be a Lua table constructor, and
		/// it is assigned to the global panel_data before the update runs.
		/// </summary>
		void Notify(string data) { Lua("panel_data = " + data + " NotifyPanelUpdate('panel_bind')"); }

		[Fact]
		public void OneTableSetsTheBoundChildrenAndClicksComeBackToLua()
		{
			Text title = Bind<UIBindChild_Text>(panel, "title", typeof(Text)).GetComponent<Text>();
			Image icon = Bind<UIBindChild_Image>(panel, "icon", typeof(Image)).GetComponent<Image>();
			Image icon2 = Bind<UIBindChild_Image2>(panel, "icon2", typeof(Image)).GetComponent<Image>();
			Image exp = Bind<UIBindChild_Image_fillamount>(panel, "exp", typeof(Image)).GetComponent<Image>();
			Image hp = Bind<UIBindChild_ImgProg>(panel, "hp", typeof(Image)).GetComponent<Image>();
			GameObject stars = Bind<UIBindChild_Show>(panel, "stars").gameObject;
			// There are three star children; with stars = 2 the first two end up active and the
			// third inactive.
			for (int i = 0; i < 3; i++)
				Node(stars, "star");
			UIBindChild_StatusCtrl state = Bind<UIBindChild_StatusCtrl>(panel, "state");
			GameObject sa = Node(state.gameObject, "a"), sb = Node(state.gameObject, "b");
			state.status_ctrl.Add(new GroupArray { group_flag = "a", group_obj = new[] { sa } });
			// state = { 'b' } shows group b's objects, hides group a's and calls onstate, which
			// logs 'state'.
			state.status_ctrl.Add(new GroupArray { group_flag = "b", group_obj = new[] { sb }, call_back = "onstate" });
			UIBindChild_TreeCtrl tree = Bind<UIBindChild_TreeCtrl>(panel, "tree");
			Image p1 = Node(tree.gameObject, "p1", typeof(Image)).GetComponent<Image>(), p2 = Node(tree.gameObject, "p2", typeof(Image)).GetComponent<Image>();
			tree.paths.Add(new TreePath { key = "p1", path_list = { p1 } });
			tree.paths.Add(new TreePath { key = "p2", path_list = { p2 } });
			// Both paths start black; tree = { 'p1' } turns only p1 white.
			p1.color = p2.color = Color.black;
			UIBindChild_Toggle tgl = Bind<UIBindChild_Toggle>(panel, "tgl", typeof(Toggle));
			tgl.panel = panel.transform;
			tgl.call_back = "ontoggle";
			UIBindChild_InputCtrl input = Bind<UIBindChild_InputCtrl>(panel, "input", typeof(InputField));
			input.ctrl = input.GetComponent<InputField>();
			input.panel = panel;
			input.call_back = "ontyped";
			AutoButton("close", "onclose").param1 = 5;
			UIBindChild_List list = Bind<UIBindChild_List>(panel, "list");
			// There are no prefabs, so the 'row' child below serves as the row layout. The three
			// list entries are expected to leave exactly three children under the list.
			list.prefab_list = new default_prefab[0];
			GameObject row = Node(list.gameObject, "row");
			Bind<UIBindListChild_Text>(row, "name", typeof(Text));
			Bind<UIBindListChild_ImgProg>(row, "bar", typeof(Image));
			Bind<UIBindListChild_Image2>(row, "ic", typeof(Image));
			Bind<UIBindListChild_Toggle>(row, "tg", typeof(Toggle)).panel = panel.transform;
			// n = 0 on row one hides its dot, while row two, which has no n, keeps its dot shown.
			Node(Bind<UIBindListChild_Show>(row, "n").gameObject, "dot");
			// The group reacts only in state 'on'. Row three is 'off' and has no param1, so a call
			// from its click would log 'row,nil', which the last check rules out.
			Bind<UIBindListChild_Button>(row, "btn", typeof(Image), typeof(Button)).button_groups.Add(
				new GroupArray { group_flag = "on", group_obj = new GameObject[0], call_back = "onrow", panel = panel.transform });
			panel.SetActive(true);

			// hp is cur over max, so 3 / 4 gives 0.75, and the row bar gives 1 / 4 = 0.25. exp =
			// 0.25 becomes the fill amount as it is.
			Notify(@"{ title = 'Hello', icon = 'sword', icon2 = { ab = 'icons', pic = 'shield' }, exp = 0.25, hp = { cur = 3, max = 4 },
				stars = 2, state = { 'b' }, tree = { 'p1' }, tgl = { param1 = 'x', init = true }, input = 'abc',
				list = { ['1'] = { name = 'first', bar = { cur = 1, max = 4 }, ic = { ab = 'icons', pic = 'shield' }, tg = { init = true }, n = 0, btn = { state = 'on', param1 = 'r1' } },
					['2'] = { name = 'second', btn = { state = 'on', param1 = 'r2' } }, ['3'] = { name = 'third', btn = { state = 'off' } } } }");
			Assert.Equal("Hello", title.text);
			Assert.Equal(0.25f, exp.fillAmount);
			Assert.Equal(0.75f, hp.fillAmount);
			Assert.Equal(new[] { true, true, false }, new[] { 0, 1, 2 }.Select(i => stars.transform.GetChild(i).gameObject.activeSelf));
			Assert.True(sb.activeSelf && !sa.activeSelf);
			Assert.Equal(Color.white, p1.color);
			Assert.Equal(Color.black, p2.color);
			Assert.True(tgl.GetComponent<Toggle>().isOn);
			Assert.Equal("abc", input.ctrl.text);
			Assert.Equal(3, list.transform.childCount);
			Transform second = list.transform.GetChild(1);
			Assert.Equal("second", second.Find("name").GetComponent<Text>().text);
			Transform first = list.transform.GetChild(0);
			Assert.Equal(0.25f, first.Find("bar").GetComponent<Image>().fillAmount);
			Assert.True(first.Find("tg").GetComponent<Toggle>().isOn && second.Find("n/dot").gameObject.activeSelf);
			Assert.False(first.Find("n/dot").gameObject.activeSelf);
			// The row's ic image counts as loaded once it is enabled; the two panel sprites count
			// as loaded once they are non-null.
			Assert.True(RunUntil(() => icon.sprite != null && icon2.sprite != null && first.Find("ic").GetComponent<Image>().enabled, 300));
			Assert.Equal("sword", icon.sprite.name);
			Assert.Equal("shield", icon2.sprite.name);

			// close logs the panel name, the button name and its param1 of 5. Row two's button
			// logs 'r2', and the toggle flips from its initial true to false and logs with param1
			// 'x' both times.
			EventSystem.Click(panel.transform.Find("close").gameObject);
			EventSystem.Click(second.Find("btn").gameObject);
			EventSystem.Click(list.transform.GetChild(2).Find("btn").gameObject);
			EventSystem.Click(tgl.gameObject);
			// Setting the text calls ontyped again, after the 'typed,abc' that came from the
			// table.
			input.ctrl.text = "typed";
			// Each entry is only required to be present, so the order of the calls is not checked
			// here.
			foreach (string call in new[] { "state", "toggle,x,true", "typed,abc", "close,panel_bind,close,5", "row,r2", "toggle,x,false", "typed,typed" })
				Assert.Contains(call, Seen.Split(' '));
			Assert.DoesNotContain("row,nil", Seen);
		}

		[Fact]
		public void ReservedKeysSetButtonGroupsShowGroupsAndLocksAndListModesRebuildOrUpdateRows()
		{
			// tab1 and tab2 form the 'tabs' group, numbered 1 and 2; shop belongs to no group and
			// carries the lock.
			UIAutoBind_Button tab1 = AutoButton("tab1", "ontab", "tabs"), tab2 = AutoButton("tab2", "ontab", "tabs"), shop = AutoButton("shop", "ontab");
			tab1.group_num = 1;
			tab2.group_num = 2;
			tab1.selected_image = Node(tab1.gameObject, "on", typeof(Image)).GetComponent<Image>();
			tab2.selected_image = Node(tab2.gameObject, "on", typeof(Image)).GetComponent<Image>();
			shop.lock_name = "shop";
			GameObject badge = Node(shop.gameObject, "badge");
			shop.lock_show.Add(badge);
			GameObject g1 = Node(panel, "g1"), g2 = Node(panel, "g2");
			UIAttrBindParent parent = panel.GetComponent<UIAttrBindParent>();
			parent.HideGroups.Add(new GroupArray { group_flag = "g1", group_obj = new[] { g1 }, call_back = "shown", panel = panel.transform });
			parent.HideGroups.Add(new GroupArray { group_flag = "g2", group_obj = new[] { g2 } });
			UIBindChild_List list = Bind<UIBindChild_List>(panel, "names");
			list.prefab_list = new default_prefab[0];
			Bind<UIBindListChild_Text>(Node(list.gameObject, "row"), "t", typeof(Text));
			panel.SetActive(true);
			// A hidden row reads as "-", so the joined string shows which rows are still
			// displayed.
			Func<int, string> rowText = i => list.transform.GetChild(i).gameObject.activeSelf ? list.transform.GetChild(i).GetComponentInChildren<Text>().text : "-";

			// This single table sets four things. button_group_init selects number 2 in 'tabs',
			// and show_group shows g1, hides g2 and calls g1's 'shown'. lock greys and disables
			// shop and shows its badge, while names fills three rows.
			Notify("{ button_group_init = { tabs = 2 }, show_group = { 'g1' }, lock = { shop = true }, names = { ['1'] = { t = 'a' }, ['2'] = { t = 'b' }, ['3'] = { t = 'c' } } }");
			Assert.True(tab2.selected_image.gameObject.activeSelf && !tab1.selected_image.gameObject.activeSelf);
			Assert.True(g1.activeSelf && !g2.activeSelf);
			Assert.Equal("shown", Seen);
			Assert.False(shop.GetComponent<Button>().enabled);
			Assert.True(badge.activeSelf);
			Assert.Equal(Color.grey, shop.GetComponent<Image>().color);
			Assert.Equal("a b c", string.Join(" ", new[] { 0, 1, 2 }.Select(rowText)));

			// The click moves the selection to tab1 and logs 'tab,tab1' after the earlier 'shown'.
			EventSystem.Click(tab1.gameObject);
			Assert.True(tab1.selected_image.gameObject.activeSelf && !tab2.selected_image.gameObject.activeSelf);
			Assert.Equal("shown tab,tab1", Seen);
			// With mode 'update_list' only the listed row stays displayed, which gives "x - -".
			// Unlocking enables shop again, hides the badge and restores the white colour.
			Notify("{ lock = { shop = false }, names = { mode = 'update_list', ['1'] = { t = 'x' } } }");
			Assert.True(shop.GetComponent<Button>().enabled && !badge.activeSelf);
			Assert.Equal(Color.white, shop.GetComponent<Image>().color);
			Assert.Equal("x - -", string.Join(" ", new[] { 0, 1, 2 }.Select(rowText)));
			// 'update_exist_data' rewrites row one and leaves the hidden rows hidden.
			Notify("{ names = { mode = 'update_exist_data', ['1'] = { t = 'y' } } }");
			Assert.Equal("y - -", string.Join(" ", new[] { 0, 1, 2 }.Select(rowText)));
		}

		[Fact]
		public void CountdownsWebPictureColourSliderProgressBarAndEffect()
		{
			// An empty bundle that the fx entry names as its ab.
			Put("fx_fire", Bundle());
			UIBindChild_ImgTmProg build = Bind<UIBindChild_ImgTmProg>(panel, "build", typeof(Image));
			build.img = build.GetComponent<Image>();
			build.time = Node(build.gameObject, "time", typeof(Text)).GetComponent<Text>();
			build.panel = panel;
			build.call_back = "ondone";
			UIBindChild_TmText cd = Bind<UIBindChild_TmText>(panel, "cd", typeof(Text));
			cd.text = cd.GetComponent<Text>();
			cd.panel = panel;
			cd.call_back = "onend";
			Image head = Bind<UIBindChild_Image3>(panel, "head", typeof(Image)).GetComponent<Image>();
			Image tint = Bind<UIBindChild_Image4>(panel, "tint", typeof(Image)).GetComponent<Image>();
			sliderList sliders = Node(panel, "sliders").AddComponent<sliderList>();
			Slider[] sl = new Slider[2];
			for (int i = 0; i < 2; i++)
			{
				// Both sliders share one sliderList: it is each group's parentScript and also the
				// binding's ctrl.
				UIBindChild_Slider b = Bind<UIBindChild_Slider>(panel, i == 0 ? "wood" : "stone", typeof(Slider), typeof(InputAndSliderGroup));
				b.ctrl = b.GetComponent<InputAndSliderGroup>().parentScript = sliders;
				b.GetComponent<InputAndSliderGroup>().slider = sl[i] = b.GetComponent<Slider>();
			}
			// The bar gets bg/progress, Text_time, Text_title and a Button holding a Text. Parts
			// whose name contains "Text" get a Text component and the rest get an Image.
			ProgressBar bar = Bind<UIBindChild_ProgBar>(panel, "bar", typeof(ProgressBar)).GetComponent<ProgressBar>();
			bar.button_mode = ProgressBar.ButtonMode.SHOW;
			foreach (string part in new[] { "bg/progress", "Text_time", "Text_title", "Button/Text" })
				Node(bar.gameObject, part, part.Contains("Text") ? typeof(Text) : typeof(Image));
			bar.transform.Find("Button").gameObject.AddComponent<Button>();
			Transform fx = Bind<UIBindEffectCtrl>(panel, "fx").transform;
			panel.SetActive(true);
			// 30 is the total shared by all sliders, and every change of the sum is reported to
			// panel_bind.onsum.
			sliders.SetParams(30, "panel_bind", "onsum");
			// With the system time at 1000000, the end times 1008000 and 1005000 leave 8000 and
			// 5000. These are expected to show as "8s " and "00:00:05".
			Lua("LuaFramework.LuaHelper.GetGameManager():SetSystemTime(1000000, 0) LuaFramework.LuaHelper.GetImageManager():SetWebUrl('" + servers.HttpUrl + "web/')");
			// Both globals look up panel_bind.onend only when they are called, so the replacement
			// on the next line is what records the 'end,speed' and 'end,removed' entries.
			Lua("function removeProgressData(t, id) panel_bind.onend('removed', t, id) end function ProgSpeedUp(t, id) panel_bind.onend('speed', t, id) end");
			Lua("panel_bind.onend = function(...) calls[#calls + 1] = table.concat({ 'end', ... }, ',') end");

			Notify(@"{ build = { startTm = 998000, endTm = 1008000 }, cd = { startTm = 998000, endTm = 1005000 }, head = { ab = 'head', pic = 'hero1' },
				tint = { color = { r = 1, g = 0, b = 0, a = 1 } }, wood = { name = 'wood', max = 50, id = 3, cur_val = 20 },
				fx = { ab = 'fx_fire', effect = 'fire', play = true, uiname = 'flame' },
				bar = { type = 2, id = 9, startTm = 998000, endTm = 1008000, freeTime = 0, unionId = 0, canHelp = false,
					helpText = 'help', freeText = 'free', speedupText = 'speed up', desc = 'Barracks', ab = 'icons', pic = 'shield' } }");
			Assert.Equal(0.3f, build.img.fillAmount, 3);
			Assert.Equal("8s ", build.time.text);
			Assert.Equal("00:00:05", cd.text.text);
			Assert.True(tint.enabled);
			Assert.Equal(Color.red, tint.color);
			Assert.Equal(20f, sl[0].value);
			Assert.Equal("Barracks", bar.transform.Find("Text_title").GetComponent<Text>().text);
			Assert.Equal(0.3f, bar.mProgress.fillAmount, 3);
			// wood already holds 20 of the 30, so stone's 15 is expected to end at 10, and the sum
			// reads 30.
			Notify("{ stone = { name = 'stone', max = 50, id = 4, cur_val = 15 } }");
			Assert.Equal(10f, sl[1].value);
			Assert.Equal(30UL, sliders.GetCurValue());

			Assert.True(RunUntil(() => head.sprite != null && fx.Find("flame") != null, 300));
			Assert.True(head.enabled && fx.Find("flame").gameObject.activeSelf);
			// One engine step runs before the button text is read.
			EngineLoop.Step();
			Assert.Equal("speed up", bar.transform.Find("Button/Text").GetComponent<Text>().text);
			EventSystem.Click(bar.transform.Find("Button").gameObject);
			Assert.True(RunUntil(() => Seen.Contains("end,removed"), 450));
			// The four sums come first. Then comes the speed-up from the click, with type 2 and id
			// 9. The bare 'end' is cd's countdown finishing at 5 s, before build's 'done' at 8 s,
			// and the bar's removal comes last and leaves it hidden.
			Assert.Equal("sum,0 sum,20 sum,30 sum,30 end,speed,2,9 end done end,removed,2,9", Seen);
			Assert.False(bar.gameObject.activeSelf);
		}
	}
}
