/*
 * Builds UI widgets on new GameObjects inside a booted game, then drives them with pointer events
 * and engine frames. The tests check press scale, sound, click order, scrolling, typed text,
 * links, popups, animations and sort order. The constructor boots, creates the panel_widgets root
 * and defines Lua's log and seen. Widgets that call Lua (the guide hook, the link callback, the
 * list refill) therefore leave comma-joined entries that Seen reads back. Btn adds a button whose
 * clicks append its name to clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.BindingUiTests;

namespace Game.Tests
{
	// The UI widgets on objects the host builds, in the started game (sound, Lua, timers, server clock).
	// ProgressBar and InputAndSliderGroup + sliderList run through their bindings in BindingUiTests; tips in WidgetTests.
	public class UiWidgetTests : PlayerStart
	{
		readonly GameObject root;
		/// <summary>
		/// Each Btn's listener appends the button's name here, so the list records the order in
		/// which clicks actually fired.
		/// </summary>
		readonly List<string> clicks = new List<string>();

		public UiWidgetTests()
		{
			Boot();
			root = new GameObject("panel_widgets");
			Lua(@"
				calls = {}
				function log(...) calls[#calls + 1] = table.concat({ ... }, ',') end
				function seen() return table.concat(calls, ' ') end
				noviceguide = { showfingerobj = function() log('guide') end }
				panel_widgets = { onlink = log }");
		}

		string Seen { get { return (string)Call("seen"); } }
		/// <summary>
		/// This gives a pointer event whose only set field is the vertical screen position, as the
		/// drag tests need.
		/// </summary>
		static PointerEventData At(float y) { return new PointerEventData(null) { position = new Vector2(0, y) }; }
		static RectTransform Rect(GameObject go, float w, float h) { RectTransform r = (RectTransform)go.transform; r.sizeDelta = new Vector2(w, h); return r; }

		T Btn<T>(string name) where T : Button
		{
			// The Image is added before the button component, so the button has a graphic to
			// target.
			T b = Node(root, name, typeof(Image)).AddComponent<T>();
			b.onClick.AddListener(() => clicks.Add(name));
			return b;
		}

		[Fact]
		public void ButtonsAnimateThePressClickAfterTheTweenPlayTheSoundAndTellTheGuide()
		{
			// The click sound is registered under its name so b0 can load and play it on press.
			Put("effect_click_01", Bundle("effect_click_01.ogg"));
			Btn<UIButton>("b0").SetBtnSound("effect_click_01", "");
			Btn<UIButton1>("b1").SetBtnSound("", "");
			Btn<UIButton2>("b2").SetBtnSound("", "");
			Btn<UINormalButton>("b3");
			GameObject b0 = root.transform.Find("b0").gameObject, b1 = root.transform.Find("b1").gameObject;

			// A press shrinks b0 and spawns a playing effect_click_01 under the game object. The
			// click fires only after release and the tween end, when the scale is back to one.
			EventSystem.Send<IPointerDownHandler>(b0, At(0));
			EngineLoop.Run(2);
			Assert.True(b0.transform.localScale.x < 1f);
			Assert.True(RunUntil(() => game.gameObject.transform.Find("effect_click_01") != null, 300));
			Assert.True(game.gameObject.transform.Find("effect_click_01").GetComponent<AudioSource>().isPlaying);
			EventSystem.Send<IPointerUpHandler>(b0, At(0));
			Assert.Empty(clicks);
			Assert.True(RunUntil(() => clicks.Count == 1, 20));
			Assert.Equal(Vector3.one, b0.transform.localScale);

			// Press-exit-release on b0 and press-drag-release on b1 give no clicks. Double clicks
			// on b2 and b3 each give one click, with b3 recorded before b2 even though b2 was
			// clicked first.
			EventSystem.Send<IPointerDownHandler>(b0, At(0));
			EventSystem.Send<IPointerExitHandler>(b0, At(0));
			EventSystem.Send<IPointerUpHandler>(b0, At(0));
			EventSystem.Send<IPointerDownHandler>(b1, At(0));
			EventSystem.Send<IBeginDragHandler>(b1, At(0));
			EventSystem.Send<IPointerUpHandler>(b1, At(0));
			EventSystem.Click(root.transform.Find("b2").gameObject);
			EventSystem.Click(root.transform.Find("b2").gameObject);
			EventSystem.Click(root.transform.Find("b3").gameObject);
			EventSystem.Click(root.transform.Find("b3").gameObject);
			EngineLoop.Run(20);
			EventSystem.Click(b1);
			EngineLoop.Run(20);
			Assert.Equal("b0 b3 b2 b1", string.Join(" ", clicks));
			Assert.Contains("guide", Seen);
		}

		// A list of five 40-high rows in a 100-high view; each row passes its drags to the scroll view.
		SpecialList List(Type scrollType, out UIScrollRect scroll)
		{
			// The view stays inactive while the scroll, its content and the rows are set up, and
			// is activated once all are in place.
			GameObject view = Node(root, "view", typeof(RectTransform));
			view.SetActive(false);
			Rect(view, 200, 100);
			scroll = (UIScrollRect)view.AddComponent(scrollType);
			scroll.content = Rect(Node(view, "list", typeof(RectTransform)), 200, 0);
			scroll.movementType = ScrollRect.MovementType.Unrestricted;
			for (int i = 0; i < 5; i++)
				Rect(Node(view, "list/row" + i, typeof(RectTransform), typeof(Image), typeof(Button), typeof(EventBtnOnDrag)), 100, 40).GetComponent<EventBtnOnDrag>().ScrollScr = scroll;
			view.SetActive(true);
			// One frame runs so the view's layout is set before the list is attached.
			EngineLoop.Step();
			return scroll.content.gameObject.AddComponent<SpecialList>();
		}

		/// <summary>
		/// This gives one character per row: "1" if the row is active, "0" if not.
		/// </summary>
		static string Shown(Transform list) { return string.Concat(Enumerable.Range(0, 5).Select(i => list.GetChild(i).gameObject.activeSelf ? "1" : "0")); }

		[Fact]
		public void DraggingARowScrollsTheListWhichCullsRowsAndAsksLuaForMore()
		{
			UIScrollRect scroll;
			SpecialList list = List(typeof(UIScrollRect), out scroll);
			Transform row0 = scroll.content.GetChild(0);
			GameObject badge = Node(row0.gameObject, "badge");
			badge.transform.localPosition = new Vector3(5, 5, 0);
			// On refresh, UIChildChangeParent moves the badge under the scroll view. ResumeParent
			// puts it back under its row with its local position unchanged.
			row0.gameObject.AddComponent<UIChildChangeParent>().ChildData.Add(new UIChildChangeParent.ChangeData { NowParent = scroll.transform, ChildTrans = { badge.transform } });
			UIChildChangeCtr change = list.gameObject.AddComponent<UIChildChangeCtr>();
			Lua("function more(s) s:SetLuaFun(function() log('more') end) end");
			Call("more", scroll);

			list.RefreshList(5);
			// Five rows step 50 down from -40 and the content grows to 270. Only rows 0 and 1 are
			// active in the 100-high view.
			Assert.Equal(new[] { -40f, -90f, -140f }, Enumerable.Range(0, 3).Select(i => ((RectTransform)scroll.content.GetChild(i)).anchoredPosition.y));
			Assert.Equal(270f, scroll.content.sizeDelta.y);
			Assert.Equal("11000", Shown(scroll.content));
			Assert.Equal(scroll.transform, badge.transform.parent);
			change.ResumeParent();
			Assert.Equal(row0, badge.transform.parent);
			Assert.Equal(new Vector3(5, 5, 0), badge.transform.localPosition);

			// Dragging a row by 300 moves the content to 300, leaving rows 3 and 4 active, and the
			// list's Lua function logs "more".
			EventSystem.Send<IBeginDragHandler>(row0.gameObject, At(0));
			EventSystem.Send<IDragHandler>(row0.gameObject, At(300));
			EventSystem.Send<IEndDragHandler>(row0.gameObject, At(300));
			EngineLoop.Step();
			Assert.Equal(300f, scroll.content.anchoredPosition.y);
			Assert.Equal("00011", Shown(scroll.content));
			Assert.Equal("more", Seen);

			UIScrollRect chat;
			List(typeof(UIScrollRect1), out chat).RefreshList(5);
			Assert.Equal("11000", Shown(chat.content));
			// In UIScrollRect1 an offset of 200 leaves rows 1 to 4 active.
			chat.content.anchoredPosition = new Vector2(0, 200);
			EngineLoop.Step();
			Assert.Equal("01111", Shown(chat.content));
		}

		[Fact]
		public void TextWidgetsTypeAdaptLinkListPopUpAndCountDown()
		{
			GameObject dialog = Node(root, "dialog");
			Node(dialog, "name/Text", typeof(Text));
			Node(dialog, "Image", typeof(Image), typeof(Button));
			TypeWriteText typer = Node(dialog, "text", typeof(Text)).AddComponent<TypeWriteText>();
			// Each typed character inside a colour tag gets its own open and close tag. The
			// speaker name goes to name/Text, and the typed callback fires before next.
			typer.SetText("Hi <color=#ff0000>yo</color>!", "Bob", 0.2f, 0.1f, null, () => clicks.Add("next"), 0.3f, true, () => clicks.Add("typed"));
			Text said = typer.GetComponent<Text>();
			Assert.True(RunUntil(() => said.text == "Hi <color=#ff0000>y</color>", 300));
			Assert.Equal("Bob", dialog.transform.Find("name/Text").GetComponent<Text>().text);
			Assert.True(RunUntil(() => clicks.Count == 2, 300));
			Assert.Equal("Hi <color=#ff0000>y</color><color=#ff0000>o</color>!", said.text);
			Assert.Equal("typed next", string.Join(" ", clicks));
			typer.SetText("Long line", "", 0f, 1f, null, () => clicks.Add("closed"));
			EngineLoop.Run(20);
			// During typing, the first click on Image shows the full text and the second click
			// runs the close callback.
			EventSystem.Click(dialog.transform.Find("Image").gameObject);
			Assert.Equal("Long line", said.text);
			EventSystem.Click(dialog.transform.Find("Image").gameObject);
			Assert.Equal("closed", clicks.Last());

			RectTransform box = Rect(Node(root, "box", typeof(RectTransform)), 100, 0);
			// Two lines at size 10 with spacing 5 give 43, which is also written to the box's
			// height.
			Assert.Equal(43f, Node(root, "adapt", typeof(Text), typeof(UIAdaptText)).GetComponent<UIAdaptText>().SetText("a\nb", 10, 5, box));
			Assert.Equal(43f, box.sizeDelta.y);

			SuperLinkText link = root.AddComponent<SuperLinkText>();
			link.content = Node(root, "link", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
			link.content.text = "Visit us";
			link.panel = root.transform;
			link.callback = "onlink";
			// The underline has one underscore per character of "Visit us". Clicking it calls
			// Lua's onlink with 7, 8, 0, 0, 0.
			link.CreateSuperLink(7, 8);
			Text underline = link.content.transform.Find("Underline").GetComponent<Text>();
			Assert.Equal("________", underline.text);
			EventSystem.Click(underline.gameObject);
			Assert.Equal("7,8,0,0,0", Seen);
			link.CloseSuperLink();
			Assert.False(underline.gameObject.activeSelf);

			GameObject lines = Rect(Node(root, "lines", typeof(RectTransform)), 100, 0).gameObject;
			Node(root, "MoveObj");
			TextList textList = lines.AddComponent<TextList>();
			// A step lets TextList start before rows are added. Rows sit at -20, -50 and -80;
			// after removing the first, the rest move up and the height becomes 60.
			EngineLoop.Step();
			Transform[] texts = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject bg = Node(root, "bg" + i, typeof(RectTransform));
				texts[i] = Rect(Node(bg, "t", typeof(RectTransform), typeof(Text)), 100, 20);
				textList.AddChildByText(bg.transform);
			}
			Assert.Equal(new[] { -20f, -50f, -80f }, texts.Select(t => t.localPosition.y));
			textList.RemoveChild(texts[0]);
			Assert.True(RunUntil(() => texts[1].parent == lines.transform, 300));
			Assert.Equal(new[] { -20f, -50f }, texts.Skip(1).Select(t => Mathf.Round(t.localPosition.y)));
			Assert.Equal(60f, ((RectTransform)lines.transform).sizeDelta.y);

			GameObject pop = Node(root, "pop");
			Node(pop, "Text", typeof(Text));
			Node(pop, "BtnList/btn", typeof(Image), typeof(Button));
			Node(pop, "BtnList/Exitbtn", typeof(Image), typeof(Button));
			MessagePopups1 popup = pop.AddComponent<MessagePopups1>();
			// A single-button popup hides Exit, and its confirm closes the popup.
			popup.SetText("Sure?");
			Assert.False(popup.Exit_btn.gameObject.activeSelf);
			MessagePopups1.clickend = () => clicks.Add("sure");
			EventSystem.Click(popup.sure_btn.gameObject);
			Assert.False(pop.activeSelf);
			popup.SetText("Again?");
			// After SetTwoBtn, sure moves to (-145, -65) and a second confirm adds no second
			// "sure".
			popup.SetTwoBtn();
			EventSystem.Click(popup.sure_btn.gameObject);
			Assert.Single(clicks, "sure");
			Assert.Equal(new Vector3(-145f, -65f, 0), popup.sure_btn.transform.localPosition);
			// a confirm that opens a one-button follow-up and sets its confirm
			popup.SetText("Again?");
			popup.SetTwoBtn();
			// If the confirm callback reopens the popup with SetText, it stays shown as a
			// single-button popup, with sure back at zero.
			MessagePopups1.clickend = () => { popup.SetText("Next?"); MessagePopups1.clickend = () => clicks.Add("follow-up"); };
			EventSystem.Click(popup.sure_btn.gameObject);
			Assert.True(pop.activeSelf);
			Assert.Equal(Vector3.zero, popup.sure_btn.transform.localPosition);
			EventSystem.Click(popup.sure_btn.gameObject);
			Assert.Equal("follow-up", clicks.Last());

			watchtowerInfo tower = Node(root, "tower").AddComponent<watchtowerInfo>();
			tower.mOwnerName = Node(root, "tower/o", typeof(Text)).GetComponent<Text>();
			tower.mPosition = Node(root, "tower/p", typeof(Text)).GetComponent<Text>();
			tower.mDesc = Node(root, "tower/d", typeof(Text)).GetComponent<Text>();
			tower.mTime = Node(root, "tower/t", typeof(Text)).GetComponent<Text>();
			tower.mOwnerHead = Node(root, "tower/h", typeof(Image)).GetComponent<Image>();
			// With an empty head name the head stays hidden. After 1.1 s the time reads "1s ", and
			// the tower hides itself within 120 frames.
			tower.Set("Ann", "", 3, 4, EWatchTowerInfoType.EWT_INFO_BATTLE, "scouting", 1000000, Time.unscaledTime, 999000, 1003000);
			Assert.Equal("Ann x:3y:4 scouting", tower.mOwnerName.text + " " + tower.mPosition.text + " " + tower.mDesc.text);
			Assert.False(tower.mOwnerHead.gameObject.activeSelf);
			EngineLoop.RunFor(1.1f);
			Assert.Equal("1s ", tower.mTime.text);
			Assert.True(RunUntil(() => !tower.gameObject.activeSelf, 120));
			// the owner's head comes from its image name
			Put("hero1", Bundle("hero1.png"));
			// With a head name, the sprite of that name is loaded and the head is shown.
			tower.Set("Ann", "hero1", 3, 4, EWatchTowerInfoType.EWT_INFO_BATTLE, "scouting", 1000000, Time.unscaledTime, 999000, 1003000);
			Assert.True(RunUntil(() => tower.mOwnerHead.gameObject.activeSelf, 300));
			Assert.Equal("hero1", tower.mOwnerHead.sprite.name);
		}

		[Fact]
		public void PanelAnimationsFadeScaleAndMoveTheirChildrenThenHide()
		{
			UIAnima1 a1 = Node(root, "a1", typeof(CanvasGroup)).AddComponent<UIAnima1>();
			// The panel starts at 0.9 scale and reaches full scale and alpha by 0.4 s.
			a1.ActObj(true);
			Assert.Equal(0.9f, a1.transform.localScale.x, 3);
			EngineLoop.RunFor(0.4f);
			Assert.Equal(1f, a1.GetComponent<CanvasGroup>().alpha);
			Assert.Equal(Vector3.one, a1.transform.localScale);

			GameObject a2 = Node(root, "a2", typeof(CanvasGroup));
			for (int i = 1; i <= 3; i++)
			{
				Node(a2, "3/Button3" + i).transform.localPosition = new Vector3(i, 0, 0);
				Node(a2, "3/pic_Button3" + i);
			}
			// The buttons start at (-110, 40) and move back to their own positions within 0.7 s.
			a2.AddComponent<UIAnima2>().PlayAnima();
			Assert.Equal(new Vector3(-110f, 40f, 0f), a2.transform.Find("3/Button31").localPosition);
			EngineLoop.RunFor(0.7f);
			Assert.Equal(new Vector3(1, 0, 0), a2.transform.Find("3/Button31").localPosition);
			Assert.Equal(1f, a2.GetComponent<CanvasGroup>().alpha);

			GameObject a3 = Node(root, "a3", typeof(CanvasGroup));
			Node(a3, "menu/item").transform.localPosition = new Vector3(50, 0, 0);
			a3.transform.Find("menu").gameObject.AddComponent<ChildMoveAnima>();
			// The child starts at zero and moves to its own position.
			a3.AddComponent<UIAnima3>().PlayAnima();
			Transform item = a3.transform.Find("menu/item");
			Assert.Equal(Vector3.zero, item.localPosition);
			EngineLoop.RunFor(0.4f);
			Assert.Equal(new Vector3(50, 0, 0), item.localPosition);

			GameObject list = Node(root, "list");
			for (int i = 0; i < 3; i++)
				Node(list, "row", typeof(CanvasGroup), typeof(ListMember));
			// Every list member starts at alpha 0 and is fully shown by 0.7 s.
			list.AddComponent<ListAnima>().PlayAnima();
			Assert.All(list.GetComponentsInChildren<CanvasGroup>(), g => Assert.Equal(0f, g.alpha));
			EngineLoop.RunFor(0.7f);
			Assert.All(list.GetComponentsInChildren<CanvasGroup>(), g => Assert.Equal(1f, g.alpha));

			// Each hide deactivates its panel within 0.6 s, and the moved child is back at zero.
			a1.HideAnima();
			a2.GetComponent<UIAnima2>().HideAnima();
			a3.GetComponent<UIAnima3>().HideAnima();
			EngineLoop.RunFor(0.6f);
			Assert.False(a1.gameObject.activeSelf || a2.activeSelf || a3.activeSelf);
			Assert.Equal(Vector3.zero, item.localPosition);

			UIdepth ui = Node(root, "depth").AddComponent<UIdepth>();
			ui.order = 5;
			UIdepth world = Node(root, "world").AddComponent<UIdepth>();
			world.order = 3;
			world.isUI = false;
			// A UI UIdepth gets a Canvas with overridden sorting order 5, while a non-UI one sets
			// the order on its child renderer.
			Renderer r = Node(world.gameObject, "sprite", typeof(SpriteRenderer)).GetComponent<Renderer>();
			EngineLoop.Step();
			Assert.True(ui.GetComponent<Canvas>().overrideSorting);
			Assert.Equal(5, ui.GetComponent<Canvas>().sortingOrder);
			Assert.Equal(3, r.sortingOrder);
		}
	}
}
