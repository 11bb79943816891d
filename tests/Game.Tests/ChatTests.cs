/*
 * Exercises ChatManager without booting the player. The constructor registers the managers on one
 * GameObject, starts Lua and sets the user id to 7, so any chat from user 7 counts as the player's
 * own. Chat goes in through Lua's Get… functions or through Say and is read back in three ways.
 * GetNewChatList returns the unread entries and marks them read, while GetChatList returns the
 * last n of a room without marking any. ViewChat peeks and GetChat takes one entry at a time. The
 * last two tests drive the chat list's row culling and the layout of UiChatMember bubbles.
 */
using System.Linq;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Lua's chat tables through DataConver into ChatManager, the read API, the chat list and bubbles.
	public class ChatTests : EngineTest
	{
		readonly LuaManager lua;
		readonly ChatManager chat;

		public ChatTests()
		{
			GameObject go = new GameObject("GameManager");
			lua = go.AddComponent<LuaManager>();
			chat = go.AddComponent<ChatManager>();
			AppFacade.Instance.AddManager("LuaManager", lua);
			AppFacade.Instance.AddManager("GameManager", go.AddComponent<GameManager>());
			AppFacade.Instance.AddManager("MusicManager", go.AddComponent<MusicManager>());
			AppFacade.Instance.AddManager("ChatManager", chat);
			AppFacade.Instance.AddManager("ImageManager", go.AddComponent<ImageManger>());
			AppFacade.Instance.AddManager("DBManager", go.AddComponent<DBManager>());
			AppFacade.Instance.AddManager("SDK", go.AddComponent<SDKManager>());
			lua.InitStart();
			// user_info.id = 7 is what makes the shared position from user_id 7 come back with bMe
			// set.
			Run("_GameData = { user_info = { id = 7, name = 'me' } } GetTable('_GameData.user_info')");
		}

		object[] Run(string chunk) { return lua.DoFileByByte("test", Encoding.UTF8.GetBytes(chunk)); }

		/// <summary>
		/// Only the sender, message, room and receiver vary; every other AddChat argument is fixed.
		/// </summary>
		void Say(long room, long from, string msg, long to = 0) { chat.AddChat(0, 0, from, 0, "n", msg, room, 1, false, 0, 0, 0, 0, 0, 0, to); }

		static string Msgs(System.Collections.Generic.List<ChatData> list) { return string.Join(",", list.Select(d => d.strMsg)); }

		[Fact]
		public void LuaChatTablesReachTheReadApi()
		{
			Run(@"
				GetNewMsgTable({ user_id = 9, icon = 3, name = 'bob', msg = 'hello', msg_type = 2, time = 100 })
				GetNewSharePosTable({ user_id = 7, sender_icon = 1, sender_name = 'me', server_id = 3, x = 10, y = 20, msg_type = 2 })
				GetNewShareReport({ user_id = 9, sender_name = 'bob', id = 55, msg_type = 2 })
				GetNewShareReport({ user_id = 9, sender_name = 'bob', msg_type = 2 })
				GetGiftTable({ { user_id = 9, gift_type = 2, sender_icon = 4, sender_name = 'bob', gift_msg = 'for all',
					gift_id = 900, gift_item_id = 31, gift_count = 50, create_time = 5 } })");
			// Room 2 with no partner id returns all four entries in the order they were added.
			ChatData[] got = chat.GetNewChatList(2, 0).ToArray();
			Assert.Equal("hello,#3X:10Y:20,report,for all", string.Join(",", got.Select(d => d.strMsg)));
			Assert.Equal(new[] { false, true, false, false }, got.Select(d => d.bMe));
			Assert.Equal((9L, 3, "bob", 100L, false), (got[0].nUserID, got[0].nHeadID, got[0].strName, got[0].nCreateTime, got[0].bSuperLink));
			Assert.Equal((true, 1, 3, 10, 20), (got[1].bSuperLink, got[1].param1, got[1].param2, got[1].param3, got[1].param4));
			Assert.Equal((true, 2, 55), (got[2].bSuperLink, got[2].param1, got[2].param2));
			// The gift: sender from user_id (was read from gift_type), box type, item and count.
			Assert.Equal((2, 9L, 4, 2, 900L, 31L, 50L), (got[3].nChatType, got[3].nUserID, got[3].nHeadID, got[3].nGiftType, got[3].nChatID, got[3].nItemID, got[3].nItemCount));
			// The first GetNewChatList marked all four entries read, yet GetChatList still returns
			// them.
			Assert.Empty(chat.GetNewChatList(2, 0));
			Assert.Equal(4, chat.GetChatList(2, 10, 0).Count);
		}

		[Fact]
		public void EachRoomKeepsItsLastSixty()
		{
			// Sixty-one messages, m0 to m60, go into room 1. The oldest one, m0, is dropped and m1
			// to m60 remain, while room 3 keeps its own list.
			for (int i = 0; i <= 60; i++)
				Say(1, 9, "m" + i);
			Say(3, 9, "other");
			var all = chat.GetChatList(1, 100, 0);
			Assert.Equal((60, "m1", "m60"), (all.Count, all[0].strMsg, all[59].strMsg));
			Assert.Equal("m59,m60", Msgs(chat.GetChatList(1, 2, 0)));
			Assert.Equal("other", Msgs(chat.GetChatList(3, 100, 0)));
		}

		[Fact]
		public void ViewingPeeksAndGettingMarksRead()
		{
			Say(3, 9, "a"); Say(3, 9, "b"); Say(3, 9, "c");
			// ViewChat moves a view index forward without marking anything read, and
			// ReSetViewIndex brings it back to the first unread entry.
			Assert.Equal(("a", "b"), (chat.ViewChat(3).strMsg, chat.ViewChat(3).strMsg));
			chat.ReSetViewIndex();
			Assert.Equal("a", chat.ViewChat(3).strMsg);
			// GetChat takes 'a' and marks it read, so after the next reset viewing starts at 'b'.
			Assert.Equal("a", chat.GetChat(3).strMsg);
			chat.ReSetViewIndex();
			Assert.Equal("b", chat.ViewChat(3).strMsg);
			Assert.Equal("b,c", Msgs(chat.GetNewChatList(3, 0)));
			Assert.Null(chat.GetChat(3));
			chat.ReSetViewIndex();
			// Nothing is unread after GetNewChatList, and room 4 has no entries at all.
			Assert.Null(chat.ViewChat(3));
			Assert.Null(chat.ViewChat(4));
			Assert.Equal("a,b,c", Msgs(chat.GetChatList(3, 10, 0)));
		}

		[Fact]
		public void PrivateRoomShowsOnlyTheTalkWithOnePlayer()
		{
			// a goes from 9 to 7 and b from 7 to 9, then c goes from 8 to 7 and d from 7 to 8.
			Say(0, 9, "a", 7); Say(0, 7, "b", 9); Say(0, 8, "c", 7); Say(0, 7, "d", 8);
			Assert.Equal("a,b", Msgs(chat.GetNewChatList(0, 9)));
			// The first read marked the talk with 8 read as well.
			Assert.Equal("", Msgs(chat.GetNewChatList(0, 8)));
			// GetChatList with partner 8 still returns that talk even though it was marked read.
			Assert.Equal("c,d", Msgs(chat.GetChatList(0, 10, 8)));
			// The last n of the room, then filtered.
			Assert.Equal("", Msgs(chat.GetChatList(0, 2, 9)));
		}

		static RectTransform Node(GameObject root, string path)
		{
			// Every part of the path is found or created, so the same path always returns the same
			// RectTransform. New parts are made with a RectTransform.
			Transform t = root.transform;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part);
				if (next == null)
					(next = new GameObject(part).AddComponent<RectTransform>()).SetParent(t, false);
				t = next;
			}
			return (RectTransform)t;
		}

		/// <summary>
		/// Finds or makes the node, then adds T to it.
		/// </summary>
		static T Node<T>(GameObject root, string path) where T : Component { return Node(root, path).gameObject.AddComponent<T>(); }

		[Fact]
		public void LuaChildSizeListCullsTheChatRows()
		{
			GameObject scroll = new GameObject("scroll");
			scroll.AddComponent<RectTransform>().sizeDelta = new Vector2(300, 100);
			UIScrollRect sr = scroll.AddComponent<UIScrollRect>();
			sr.content = Node(scroll, "content");
			sr.content.gameObject.AddComponent<UIChatList>();
			RectTransform[] rows = Enumerable.Range(0, 3).Select(i => Node(scroll, "content/row" + i)).ToArray();
			UIChatList.SetValue(10);
			// The Lua probe builds chat_uilist.ChildSizeList from the three rows, each 40 high,
			// and hands the table over with GetTable. Util.CallMethod supplies the three
			// RectTransforms from C#.
			Run("probe = { set = function(a, b, c) chat_uilist = { ChildSizeList = { { ChildTrans = a, fHeigth = 40 }, " +
				"{ ChildTrans = b, fHeigth = 40 }, { ChildTrans = c, fHeigth = 40 } } } GetTable('chat_uilist.ChildSizeList') end }");
			Util.CallMethod("probe", "set", rows[0], rows[1], rows[2]);
			// Rows start 10, 60, 110 above the bottom of a 100 high view: the third is out of sight.
			Assert.Equal(new[] { true, true, false }, rows.Select(r => r.gameObject.activeSelf));
		}

		[Fact]
		public void BubblesLayOutOwnAndOthersTextGiftAndTips()
		{
			GameObject b = new GameObject("bubble");
			b.AddComponent<RectTransform>();
			Node(b, "tips").sizeDelta = new Vector2(400, 30);
			Text tips = Node<Text>(b, "tips/Text");
			RectTransform bg = Node(b, "chatmsg/message"), head = Node(b, "chatmsg/head"), icon = Node(b, "chatmsg/icon_hongbao");
			bg.gameObject.AddComponent<Image>();
			bg.anchoredPosition = new Vector2(0, -30);
			head.sizeDelta = new Vector2(40, 40);
			icon.sizeDelta = new Vector2(60, 60);
			icon.anchoredPosition = new Vector2(100, 0);
			Node<Image>(b, "chatmsg/head/pic");
			Node<Button>(b, "chatmsg/msg_btn");
			Text msg = Node<Text>(b, "chatmsg/ChatText"), name = Node<Text>(b, "chatmsg/name");
			msg.gameObject.AddComponent<SuperLinkText>().content = msg;
			Text box = Node<Text>(b, "chatmsg/MsgText"), title = Node<Text>(b, "chatmsg/MsgText/Text_title");
			Node(b, "chatmsg/translate_btn");
			UiChatMember m = b.AddComponent<UiChatMember>();
			RectTransform main = (RectTransform)b.transform;

			// For the player's own message the layout is mirrored, with the background turned 180
			// degrees around y and the head at +290. A super link gets an underline made of
			// underscores.
			m.SetText(new ChatData { bMe = true, strName = "me", strMsg = "#3X:10Y:20", bSuperLink = true, param1 = 1 });
			Assert.Equal((290f, 90f, -155f, 28f, 25f, 180f), (head.anchoredPosition.x, name.rectTransform.anchoredPosition.x,
				Node(b, "chatmsg/translate_btn").anchoredPosition.x, bg.anchoredPosition.x, msg.rectTransform.anchoredPosition.x, bg.localEulerAngles.y));
			// The background's 34 plus 30 gives the bubble's height of 64.
			Assert.Equal(("me", TextAnchor.MiddleRight, 34f, 64f), (name.text, name.alignment, bg.sizeDelta.y, main.sizeDelta.y));
			Text underline = msg.transform.Find("Underline").GetComponent<Text>();
			Assert.Equal((true, "__________"), (underline.gameObject.activeSelf, underline.text));
			Assert.Equal(-10000f, b.transform.localPosition.x);

			// For another player's two-line text the positions change sign, there is no rotation
			// and no underline. The extra line grows the background from 34 to 48 and the bubble
			// from 64 to 78.
			m.SetText(new ChatData { strName = "bob", strMsg = "two\nlines" });
			Assert.Equal((-290f, -90f, -28f, -25f, 0f), (head.anchoredPosition.x, name.rectTransform.anchoredPosition.x,
				bg.anchoredPosition.x, msg.rectTransform.anchoredPosition.x, bg.localEulerAngles.y));
			Assert.Equal((TextAnchor.MiddleLeft, 48f, 78f, false), (name.alignment, bg.sizeDelta.y, main.sizeDelta.y, underline.gameObject.activeSelf));

			// A gift from player 9: the title follows the box type, not the player id.
			m.SetGoldBox(new ChatData { nUserID = 9, nGiftType = 2, nChatID = 900, strName = "bob", strMsg = "for all" });
			// The chat text is hidden and the box text with its title is shown in its place.
			Assert.Equal(("for all", "Item Box", false, true, true), (box.text, title.text, msg.gameObject.activeSelf, box.gameObject.activeSelf, icon.gameObject.activeSelf));
			// Another player's gift puts the icon at 60, and the bubble is 80 + 30 = 110 high.
			Assert.Equal((60f, 80f, 110f), (icon.anchoredPosition.x, bg.sizeDelta.y, main.sizeDelta.y));
			// The gift button is expected to call panel_chat.ClickGift with the entry's nChatID of
			// 900.
			Run("panel_chat = { ClickGift = function(id) clicked = id end }");
			EventSystem.Click(b.transform.Find("chatmsg/msg_btn").gameObject);
			Assert.Equal(900, System.Convert.ToInt32(Run("return clicked")[0]));
			// The player's own gift of type 1 gets the title "Gold Box" and leaves the icon at its
			// 100.
			m.SetGoldBox(new ChatData { nUserID = 2, nGiftType = 1, bMe = true });
			Assert.Equal(("Gold Box", 100f), (title.text, icon.anchoredPosition.x));

			// Tips hide the message part and show the tips part, whose height of 30 becomes the
			// bubble's height.
			m.SetTips("bob joined");
			Assert.Equal(("bob joined", false, true, 30f), (tips.text, bg.parent.gameObject.activeSelf, tips.transform.parent.gameObject.activeSelf, main.sizeDelta.y));
		}
	}
}
