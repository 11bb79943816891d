/*
 * Drives the newbie guide end to end: each test boots the game and installs a Lua recorder that
 * replaces the guide's Lua modules and callbacks with functions logging each call as one line. The
 * C# controllers are then worked through Lua calls, taps and simulated time. Helpers build the
 * scene nodes the controllers look up, tap objects and run the loop until a condition holds.
 * Assertions read back node visibility, shown text and the recorded calls, in order, since each
 * step checks the state the previous one left.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The newbie guide driven by Lua: GuideCtr's opening, NoviceGuideCtr's steps (on GuideRoot), CityAtkCtr's siege; TypeWriteText.
	public class GuideTests : PlayerStart
	{
		// Lua input: every call into noviceguide, audio, panel_selflag … is recorded in calls; GetStringbyID says the id.
		const string Recorder = @"
			calls = {}
			local function rec(name) return function(...)
				local a = { name }
				for i = 1, select('#', ...) do a[#a + 1] = tostring((select(i, ...))) end
				calls[#calls + 1] = table.concat(a, ' ')
			end end
			for _, m in ipairs({ 'noviceguide', 'audio', 'panel_selflag', 'buildview', 'panel_main', 'panel_gonggao' }) do
				_G[m] = setmetatable({}, { __index = function(t, k) return k == 'pause_check' and function() end or rec(m .. '.' .. k) end })
			end
			for _, f in ipairs({ 'sendFTEMsg', 'tallk_effects', 'tallk_effectend', 'build_click_effects' }) do _G[f] = rec(f) end
			function GetStringbyID(id) return 'say ' .. id end
			function choose_flag(f) UnityEngine.Object.FindObjectOfType(typeof('GuideCtr')):End(f) end
			guide = LuaFramework.LuaHelper.GetGameManager().GuideRoot:GetComponent('NoviceGuideCtr')";

		/// <summary>
		/// With city set it also turns the world on and creates the city, waiting for CityManager
		/// to report it made, since the siege and build steps need the city map.
		/// </summary>
		void Start(bool city)
		{
			Boot();
			Lua(Recorder);
			if (city)
			{
				Lua("local gm = LuaFramework.LuaHelper.GetGameManager() gm:SetWorldActive(true, true, true, true) gm:CreateCity()");
				Assert.True(RunUntil(() => Manager<LuaFramework.CityManager>("CityManager").IsCreateCity, 300));
			}
		}

		/// <summary>
		/// Joins the Lua calls table with newlines and splits it back, one recorded call per entry
		/// in call order; with no calls the result is a single empty string.
		/// </summary>
		string[] Calls { get { return ((string)Global("table.concat(calls, '\\n')")).Split('\n'); } }
		string[] LuaCalls(string prefix) { return Calls.Where(c => c.StartsWith(prefix)).ToArray(); }
		bool Called(string call) { return Calls.Contains(call); }
		Transform Ui(string path) { return game.GUIRoot.transform.Find(path); }
		Transform Cover(string path) { return game.GuideRoot.Find("GuideCover" + path); }
		static bool On(Transform t) { return t.gameObject.activeSelf; }
		static string Said(Transform t) { return t.GetComponent<Text>().text; }
		/// <summary>
		/// Turns seconds into ticks of a tenth: Run(check, 40) allows 400 steps of 0.1 seconds.
		/// </summary>
		static bool Run(Func<bool> until, float seconds) { return EngineLoop.RunUntil(until, (int)(seconds * 10), 0.1f); }

		/// <summary>
		/// Walks the slash-separated path, reusing any existing child and creating missing ones as
		/// RectTransform nodes, then adds the components to the last node only; calling it again on
		/// a path adds more components, which is how btn0 and btn1 get both an Image and a
		/// UIButton.
		/// </summary>
		internal static GameObject Node(GameObject parent, string path, params Type[] types)
		{
			Transform t = parent.transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null) { next = new GameObject(part).AddComponent<RectTransform>(); next.SetParent(t, false); }
				t = next;
			}
			foreach (Type c in types) t.gameObject.AddComponent(c);
			return t.gameObject;
		}

		/// <summary>
		/// One loop step after the click lets whatever the click set off take effect before the
		/// next assertion.
		/// </summary>
		static void Tap(Transform t)
		{
			EventSystem.Click(t.gameObject);
			EngineLoop.Step();
		}

		// The opening's prefab as GuideCtr looks it up (full pictures: bombs, fire, smoke and blood too).
		GameObject Opening()
		{
			// The root stays inactive while its tree is built and GuideCtr is added last, so the
			// controller is only switched on once every node it looks up exists.
			GameObject root = Node(game.GUIRoot, "Canvas1/GuiCamera1/opening");
			root.SetActive(false);
			foreach (string p in new[] { "neicheng/action1/1", "neicheng/action1/2/king", "neicheng/action1", "neicheng/action1/2", "neicheng/action2/bin", "neicheng/action2",
				"waicheng/anima/opening/qibin", "waicheng/anima/opening/bow1", "waicheng/anima/opening/toushiche2", "waicheng/anima/king", "loading", "message" })
				Node(root, p, typeof(CanvasGroup));
			foreach (string p in new[] { "action2/Soilder", "action2/yellow_king", "action2/yellow_king_die", "action2/Sel/btn0", "action2/Sel/btn1" })
				Node(root, "neicheng/" + p, typeof(Image));
			foreach (string p in new[] { "neicheng/action1_2 (1)/jianzhu/Image (8)/Bomb", "neicheng/action1_2 (1)/jianzhu/Image (5)/Bomb", "neicheng/action2/surprised",
				"neicheng/action2/blood", "neicheng/action2/EffectObj", "waicheng/city/city_1/fire 0", "waicheng/city/city_1/fire 1", "waicheng/city/city_1/fire 2",
				"waicheng/city/Bomb", "waicheng/city/city_2", "loading/bg/spark", "neicheng/action2/yellow_king_die", "neicheng/action2/Sel" })
				Node(root, p).SetActive(false);
			Node(root, "neicheng/action2/Sel/btn0", typeof(UIButton));
			Node(root, "neicheng/action2/Sel/btn1", typeof(UIButton));
			Node(root, "waicheng/city/city_2/guoqi/qi", typeof(Image));
			Node(root, "loading/Text", typeof(Text), typeof(CanvasGroup), typeof(TypeWriteText));
			Node(root, "message", typeof(UIAnima1));
			Node(root, "message/bg", typeof(Image), typeof(Button));
			Node(root, "message/bg/name/Text", typeof(Text));
			Node(root, "message/bg/player1", typeof(CanvasGroup), typeof(UIAnima1));
			Node(root, "message/bg/player2", typeof(CanvasGroup), typeof(UIAnima1));
			Node(root, "message/bg/Text", typeof(Text), typeof(TypeWriteText));
			root.AddComponent<GuideCtr>();
			root.SetActive(true);
			return root;
		}

		// Runs the opening until its dialogue shows the line, then taps "bg" to go on.
		static bool Says(Transform message, string line)
		{
			// Waits up to 40 seconds for the dialogue to show that line, then taps bg even if it
			// never did, and reports whether the line appeared.
			bool said = Run(() => message.gameObject.activeInHierarchy && Said(message.Find("bg/Text")) == line, 40);
			Tap(message.Find("bg"));
			return said;
		}

		[Fact]
		public void TheOpeningTalksOnTapsLetsTheKingBeChosenAndRaisesTheFlag()
		{
			Start(true);
			Transform opening = Opening().transform, message = opening.Find("message"), load = opening.Find("loading/Text");
			Transform flag = opening.Find("waicheng/city/city_2/guoqi/qi"), skip = Ui("Canvas/GuiCamera/btn_skip");
			Assert.True(On(skip));
			// Each "say" string is GetStringbyID's reply naming the text id asked for; the loading
			// text types T_6800 first.
			Assert.True(Run(() => Said(load) == "say T_6800", 10));
			Assert.True(Says(message, "say T_6801"));
			Assert.Equal("Caesar", Said(message.Find("bg/name/Text")));
			// The speaker shown is player2's head, not player1's.
			Assert.True(On(message.Find("bg/player2")) && !On(message.Find("bg/player1")));
			Assert.True(Says(message, "say T_6802"));
			// After the tap on T_6802 the dialogue closes until the next scene brings it back.
			Assert.False(On(message));
			foreach (string line in new[] { "say T_6803", "say T_6804", "say T_6805", "say T_6806" })
				Assert.True(Says(message, line));
			Assert.True(On(opening.Find("neicheng/action2/Sel")));
			// Choosing btn1 leads to T_6810, then yellow_king_die shows and the skip button hides.
			EventSystem.Click(opening.Find("neicheng/action2/Sel/btn1").gameObject);
			Assert.True(Says(message, "say T_6810"));
			Assert.True(On(opening.Find("neicheng/action2/yellow_king_die")) && !On(skip));
			Assert.True(Run(() => !On(opening.Find("neicheng/action2")), 10));
			// The waicheng branch, built under the root, has by now been moved under neicheng.
			Assert.Equal(opening.Find("neicheng"), opening.Find("neicheng/waicheng").parent);
			// Each step sends its FTE number once, in this order.
			Assert.Equal(new[] { 102, 104, 105, 106, 107, 108 }.Select(n => "sendFTEMsg " + n), LuaCalls("sendFTEMsg"));
			Assert.Equal(new[] { "panel_selflag.InitData" }, LuaCalls("panel_selflag"));

			// choose_flag ends the GuideCtr with flag '23', as the flag panel would.
			Lua("choose_flag('23')");
			Assert.True(Run(() => flag.localPosition == new Vector3(41, 50, 0), 4));
			Assert.True(Run(() => Said(load) == "say T_6811", 10));
			// The opening object is destroyed once the closing text has shown, leaving the game in
			// GAMING with the notice panel opened.
			Assert.True(Run(() => opening == null, 20));
			Assert.True(game.GetGameState() == GAMESTATE.GAMING && Called("panel_gonggao.InitData"));
		}

		[Fact]
		public void SkippingTheOpeningGoesStraightToTheFlag()
		{
			Start(true);
			Transform opening = Opening().transform, message = opening.Find("message");
			Assert.True(Says(message, "say T_6801"));
			// Skipping after the first line hides the skip button and jumps to the flag panel,
			// leaving the outer city with city_2 shown and city_1 hidden.
			Tap(Ui("Canvas/GuiCamera/btn_skip"));
			Assert.False(On(Ui("Canvas/GuiCamera/btn_skip")));
			Assert.True(RunUntil(() => Called("panel_selflag.InitData"), 100));
			EngineLoop.RunFor(1.5f, 0.1f);
			Assert.False(On(message) || On(opening.Find("loading")) || On(opening.Find("neicheng/action2")));
			Assert.True(On(opening.Find("neicheng/waicheng/city/city_2")) && !On(opening.Find("neicheng/waicheng/city/city_1")));
			// Even 20 seconds later no FTE message was sent and the dialogue stays closed.
			EngineLoop.RunFor(20f, 0.1f);
			Assert.Empty(LuaCalls("sendFTEMsg"));
			Assert.False(On(message));
		}

		[Fact]
		public void TheSiegeCutscenePlaysItsTalksAndHandsBackToTheGuide()
		{
			Start(true);
			Lua("guide:StartCityAnima()");
			Transform map = Ui("Canvas/ScrollView/Viewport/Content/Map"), atk = map.Find("CityAtk(Clone)"), other = Ui("Canvas/CityMap/Map/Anima/other");
			// The siege prefab sits at sibling index 3 of the map, the state is CITYANIMATION and
			// the map's other animation is hidden until the cutscene ends.
			Assert.True(atk.GetSiblingIndex() == 3 && game.GetGameState() == GAMESTATE.CITYANIMATION && !On(other));
			Assert.True(RunUntil(() => Called("tallk_effectend"), 5));
			Transform msg = game.GuideRoot.Find("Msg"), text = msg.Find("bg/ChatText");
			Assert.True(RunUntil(() => Said(text) == "say T_6743", 60));
			// One tap on the message is not enough: only the second closes it and shows the tank.
			Tap(msg);
			Assert.False(On(atk.Find("show/tanke")));
			Tap(msg);
			Assert.True(On(atk.Find("show/tanke")) && !On(msg));
			Assert.True(Run(() => Said(text) == "say T_6738", 20));
			// The cutscene returns the game to GAMING, and its last guide call hands back to
			// ActGuide.
			Assert.True(Run(() => game.GetGameState() == GAMESTATE.GAMING, 200));
			Assert.True(Called("tallk_effects") && Called("audio.clearsound gun_new"));
			Assert.Equal("noviceguide.ActGuide", LuaCalls("noviceguide").Last());
			// The extra step lets the destroyed siege prefab and message compare equal to null;
			// the other animation is back and BeAtk is hidden.
			EngineLoop.Step();
			Assert.True(atk == null && msg == null && On(other) && !On(Ui("Canvas1/GuiCamera1/BeAtk")));
		}

		[Fact]
		public void AButtonStepTalksHighlightsTheButtonAndCallsLuaBack()
		{
			Start(false);
			// Building panel_build/title and taking its parent makes title the first child, so
			// btn_build sits at sibling index 1, where removing the listener must put it back.
			GameObject panel = Node(game.WindowRoot.gameObject, "panel_build/title").transform.parent.gameObject;
			GameObject btn = Node(panel, "btn_build", typeof(Image), typeof(Button));
			btn.transform.localPosition = new Vector3(100, -200, 0);
			Lua(@"steps = { button = function(b) guide:SetLuaFun(7) btn = b:GetComponent('Button')
				guide:AddBtnListener(btn, 1, 'Tap to build', '', 'ren1', 0, 0, false, 0.5, 120, 60, 0.5, 'Koba', b.transform) end }");
			Util.CallMethod("steps", "button", btn);
			Transform text = Cover("/Msg/bg/ChatText"), kuang = Cover("/kuang");
			Assert.True(On(Cover("/Msg")) && On(Cover("/player1")) && Said(Cover("/Msg/bg/name/Text")) == "Koba");
			// Typing is under way: the text is a proper prefix of the 12-character line.
			Assert.True(RunUntil(() => Said(text).Length > 0));
			Assert.True(Said(text).Length < 12 && "Tap to build".StartsWith(Said(text)));
			// The first tap on the cover completes the line; the second closes the dialogue.
			Tap(Cover(""));
			Assert.True(Said(text) == "Tap to build" && On(Cover("/Msg")));
			Tap(Cover(""));
			Assert.False(On(Cover("/Msg")));
			// The button is lifted onto the cover with kuang on it, at the 120 by 60 size passed
			// to AddBtnListener.
			Assert.True(btn.transform.parent == Cover("") && On(kuang) && kuang.position == btn.transform.position);
			Assert.Equal(new Vector2(120, 60), ((RectTransform)kuang).sizeDelta);
			Assert.True(RunUntil(() => On(Cover("/Finger")), 20));

			// Tapping the real button calls Lua back with the number given to SetLuaFun and plays
			// the select sound.
			Tap(btn.transform);
			Assert.True(Called("noviceguide.callluafun 7") && Called("audio.playsound select_1"));
			Lua("guide:RemoveBtnListener(btn)");
			// Removing the listener restores parent, sibling index and local position; ActGuide
			// follows later, not at once.
			Assert.True(btn.transform.parent == panel.transform && btn.transform.GetSiblingIndex() == 1);
			Assert.Equal(new Vector3(100, -200, 0), btn.transform.localPosition);
			Assert.False(On(kuang) || Called("noviceguide.ActGuide"));
			Assert.True(RunUntil(() => Called("noviceguide.ActGuide"), 20));
		}

		[Fact]
		public void SliderAndInputStepsCallLuaOnceAndTimedStepsEndThemselves()
		{
			Start(false);
			GameObject panel = Node(game.WindowRoot.gameObject, "panel_train");
			Slider slider = Node(panel, "count", typeof(Slider)).GetComponent<Slider>();
			InputField input = Node(panel, "name", typeof(InputField)).GetComponent<InputField>();
			Button btn = Node(panel, "ok", typeof(Image), typeof(Button)).GetComponent<Button>();
			int pressed = 0;
			btn.onClick.AddListener(() => pressed++);
			slider.maxValue = 10;
			Lua(@"steps = {
				slider = function(s, t) guide:SetLuaFun(3) guide:AddSliderListener(s, t, false, s.transform) guide:SetSliderValue(s, 5) end,
				input = function(i, t) guide:SetLuaFun(4) guide:AddInputFiledListener(i, t, false, i.transform) end,
				button = function(b) guide:SetLuaFun(5) guide:AddBtnListener(b, 2, '', '', '', 0, 1, false, 0, 80, 40, 0, '', b.transform) end }");
			// With maxValue 10, SetSliderValue(s, 5) gives normalizedValue 0.5.
			Util.CallMethod("steps", "slider", slider, 0);
			Assert.True(slider.transform.parent == Cover("") && slider.normalizedValue == 0.5f);
			// Only the first value is reported: moving to 7 adds no second callluafun, which stays
			// at "3 5".
			slider.value = 7;
			Assert.Equal(new[] { "noviceguide.callluafun 3 5" }, LuaCalls("noviceguide.callluafun"));
			Novice.RemoveSliderListener(slider);
			Assert.Equal(panel.transform, slider.transform.parent);
			Assert.True(Run(() => Called("noviceguide.ActGuide"), 3));
			Util.CallMethod("steps", "input", input, 0);
			// Likewise only "Bob" is reported, not the later "Bobby".
			input.text = "Bob";
			input.text = "Bobby";
			Assert.Equal("noviceguide.callluafun 4 Bob", LuaCalls("noviceguide.callluafun").Last());
			Novice.RemoveInputFiledListerner(input);
			// The input goes back to index 1, between count and ok.
			Assert.Equal(1, input.transform.GetSiblingIndex());

			// A button step with no text shows no dialogue and leaves the cover's own Button off,
			// so tapping the cover does nothing.
			Util.CallMethod("steps", "button", btn);
			Assert.False(On(Cover("/Msg")) || Cover("").GetComponent<Button>().enabled);
			Tap(Cover(""));
			Assert.Equal(2, LuaCalls("noviceguide.callluafun").Length);
			// After about a second the step presses the button itself: Lua gets callluafun 5, the
			// button's own listener runs once and AutoSpicalBtncCallBack is called.
			EngineLoop.RunFor(1.1f);
			Assert.Equal("noviceguide.callluafun 5", LuaCalls("noviceguide.callluafun").Last());
			Assert.True(pressed == 1 && Called("noviceguide.AutoSpicalBtncCallBack"));
			// With 1 as the second argument the slider and input steps end by themselves after
			// about a second, calling removeslider and removeinputfiled.
			Util.CallMethod("steps", "slider", slider, 1);
			EngineLoop.RunFor(1.1f);
			Util.CallMethod("steps", "input", input, 1);
			EngineLoop.RunFor(1.1f);
			Assert.True(Called("noviceguide.removeslider") && Called("noviceguide.removeinputfiled"));
			// With a 2-second wait the cover is still up at 1.5 seconds and gone within the next
			// second, breaking the guide; the button is back and the panel still has three
			// children.
			Novice.SetWaitTime(2);
			EngineLoop.RunFor(1.5f);
			Assert.True(On(Cover("")) && Run(() => !On(Cover("")), 1) && Called("noviceguide.BreakGuide"));
			Assert.True(btn.transform.parent == panel.transform && panel.transform.childCount == 3);
		}

		NoviceGuideCtr Novice { get { return game.GuideRoot.GetComponent<NoviceGuideCtr>(); } }

		[Fact]
		public void AutoAndMessageStepsMoveOnByThemselves()
		{
			Start(false);
			Lua(@"steps = { auto = function(text, icon) guide:SetAutoShowUI(text, icon, 'Caesar', 400, false, 0.2, nil) end }
				guide:SetValueToGuideGame(true, false)");
			// An auto step with no text keeps the cover up and moves on to ActGuide within three
			// seconds.
			Util.CallMethod("steps", "auto", "", "ren1");
			Assert.True(On(Cover("")) && Run(() => Called("noviceguide.ActGuide"), 3));
			// With ren2 the head is mirrored and slides to (-180, -386); the step then calls
			// ActGuide again and closes the dialogue by itself.
			Util.CallMethod("steps", "auto", "Look", "ren2");
			Transform head = Cover("/player1");
			Assert.Equal(new Vector3(-1, 1, 1), head.localScale);
			Assert.True(Run(() => head.localPosition == new Vector3(-180, -386, 0), 1));
			Assert.True(Run(() => LuaCalls("noviceguide.ActGuide").Length == 2, 5) && !On(Cover("/Msg")));

			// A message step resets the head's scale, keeps the cover's Button off and calls Lua
			// back with 9 without a tap.
			Lua("guide:SetLuaFun(9) guide:AddShowMsg(2, 'Hello', 'ren1', 'Koba', 0, 0.2)");
			Assert.True(head.localScale == Vector3.one && !Cover("").GetComponent<Button>().enabled);
			Assert.True(Run(() => Called("noviceguide.callluafun 9"), 3));
		}

		[Fact]
		public void ABuildStepPointsAtTheBuildingAndAnIdleGuideOffersItsExit()
		{
			Start(true);
			Lua("guide:SetValueToGuideGame(true, false) guide:SetCoverObjAct(true) guide:AddBuildGuideData(2, 1, '', '', '', 0, 0)");
			Transform kuang = Cover("/kuang"), house = Ui("Canvas/ScrollView/Viewport/Content/Map/Build/1");
			Assert.False(On(kuang) || Cover("").GetComponent<Button>().enabled);
			// kuang and the finger appear within two seconds at the same place, 256 by 256, on
			// building 1 as GetWorldToUiCamera maps it.
			Assert.True(Run(() => On(kuang), 2) && On(Cover("/Finger")) && kuang.position == Cover("/Finger").position);
			Assert.Equal(new Vector2(256, 256), ((RectTransform)kuang).sizeDelta);
			Assert.Equal(Novice.GetWorldToUiCamera(house.gameObject), kuang.position);
			// Tapping kuang hides it, plays the click effect for building 1, clicks the building
			// once through buildview and moves on.
			Tap(kuang);
			Assert.False(On(kuang));
			Assert.True(Run(() => Called("build_click_effects 1"), 1) && LuaCalls("buildview.ClickBuild").Length == 1);
			Assert.True(Run(() => Called("noviceguide.ActGuide"), 1.5f));

			// Once idle time is recorded the exit button shows after about ten seconds: not at
			// 9.5, but within the next second.
			Novice.RecordTime(true);
			Transform exit = Ui("Canvas1/GuiCamera1/ExitGuide");
			EngineLoop.RunFor(9.5f, 0.1f);
			Assert.False(On(exit));
			Assert.True(Run(() => On(exit), 1));
			Tap(exit);
			Assert.True(!On(exit) && Called("noviceguide.exitguide"));
			// Two idle checks come in the next 6.5 seconds; after leaving the city none follow in
			// ten seconds.
			EngineLoop.RunFor(6.5f, 0.1f);
			Assert.Equal(2, LuaCalls("noviceguide.checkuibytime").Length);
			Assert.True(Run(() => Called("panel_main.startguidebtnanima"), 5));
			Manager<LuaFramework.CityManager>("CityManager").ExitCity();
			EngineLoop.RunFor(10f, 0.1f);
			Assert.Equal(2, LuaCalls("noviceguide.checkuibytime").Length);
		}

		[Fact]
		public void TypeWriteTextTypesColouredWordsAndCallsBackByItselfOrOnClick()
		{
			// Needs no boot: a bare bg with a clickable Image and a typing Text is enough for
			// TypeWriteText.
			GameObject bg = new GameObject("bg");
			GameObject skip = Node(bg, "Image", typeof(Image), typeof(Button));
			TypeWriteText typer = Node(bg, "Text", typeof(Text), typeof(TypeWriteText)).GetComponent<TypeWriteText>();
			int done = 0, full = 0;
			typer.SetText("Go <#ff0000>up</> now", "", 0.2f, 0.1f, null, () => done++, 0.3f, true, () => full++);
			// The <#ff0000>up</> markup comes out as one color tag per character; partway through,
			// the text shows "Go " and the first coloured letter.
			Assert.True(RunUntil(() => Said(typer.transform) == "Go <color=#ff0000>u</color>", 60));
			// The full callback fires once all is typed; the done callback fires only later.
			Assert.True(RunUntil(() => full == 1, 40));
			Assert.Equal("Go <color=#ff0000>u</color><color=#ff0000>p</color> now", Said(typer.transform));
			Assert.True(done == 0 && RunUntil(() => done == 1, 12));
			// With false as that argument nothing fires on its own in three seconds; clicking the
			// Image sibling fires it.
			typer.SetText("Wait", "", 0.2f, 0.1f, null, () => done++, 0.3f, false);
			EngineLoop.RunFor(3f);
			Assert.Equal(1, done);
			EventSystem.Click(skip);
			Assert.Equal(2, done);
			typer.SetText("Never shown", "", 0.2f, 0.1f, null, () => done++, 0.3f, false);
			// An empty SetText runs the pending callback and hides bg.
			typer.SetText("");
			Assert.True(done == 3 && !bg.activeSelf);
		}
	}
}
