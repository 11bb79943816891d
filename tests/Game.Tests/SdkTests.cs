/*
 * Boots the game with SDKManager and checks what its analytics, support, login, billing and
 * native-helper paths do, using the recorded SDK and Java calls. Start clears both call logs,
 * optionally answers currentActivity with a Java object, boots, and loads Lua globals. Those
 * globals capture message-box texts, purchases sent to the server, parsed IPs and the chat input
 * height. Count and Java search the logs under locks. Dispose clears the static billing callbacks,
 * channel instance, consume list, open-order flag and SDKManager statics so the next test starts
 * without them.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The SDKs started on the program's default AppConst.bUseVelroZoSDK, analytics, payment and the native helpers.
	public class SdkTests : PlayerStart
	{
		// Only a purchase the store has not answered leaves an order open; the billing stand-in never gets that far.
		class OpenOrder : channelSDK { public static bool Open { set { isPurchasing = value; } } }

		/// <summary>
		/// This is fetched in Start through Manager&lt;SDKManager&gt;("SDK") after Boot.
		/// </summary>
		SDKManager sdk;

		public override void Dispose()
		{
			base.Dispose();
			// These are all statics, so they outlive the test object unless they are reset here.
			AndroidJavaObject.Answers.Clear();
			AndroidInAppPurchaseManager.ActionBillingSetupFinished = AndroidInAppPurchaseManager.ActionRetrieveProducsFinished = null;
			AndroidInAppPurchaseManager.ActionProductPurchased = AndroidInAppPurchaseManager.ActionProductConsumed = null;
			channelSDK.ConsumeList.Clear();
			channelSDK.instance = null;
			OpenOrder.Open = false;
			SDKManager._support = null;
			SDKManager.bInitSdk = false;
		}

		// Boots as the program does (and with the Java activity when asked), the player logged in as 77, and the shop's Lua.
		void Start(bool activity)
		{
			// The logs are cleared before Boot so counts include only this boot's calls. Without a
			// currentActivity answer, the Java-dependent helpers take their fallback paths.
			SdkCalls.Clear();
			AndroidJavaObject.Calls.Clear();
			AndroidJavaObject.Answers.Clear();
			if (activity)
				AndroidJavaObject.Answers["currentActivity"] = new AndroidJavaObject("activity");
			Boot();
			sdk = Manager<SDKManager>("SDK");
			// call_message_box collects texts in msgs, and sendPorductToServer joins its arguments
			// with spaces into sent. The user info (id 77) is what the SDK calls use as the
			// account.
			Lua(@"
				msgs = {}
				function call_message_box(kind, text) msgs[#msgs + 1] = text end
				function GetGoldByGiftPack(id) return id * 100 end
				function sendPorductToServer(...) sent = table.concat({ ... }, ' ') end
				function update_check.setresult(ip) parsed = ip end
				panel_chat = { setinputh = function(h) inputh = h end }
				sdk = LuaFramework.LuaHelper.GetGameManager().gameObject:GetComponent(typeof(LuaFramework.SDKManager))
				_GameData = { user_info = { id = 77, name = 'kim' } }
				GetTable('_GameData.user_info')");
		}

		/// <summary>
		/// Each list is read under a lock on itself while it is searched.
		/// </summary>
		static int Count(string call) { lock (SdkCalls.Log) return SdkCalls.Log.Count(l => l.StartsWith(call)); }
		static bool Java(string call) { lock (AndroidJavaObject.Calls) return AndroidJavaObject.Calls.Contains(call); }

		[Fact]
		public void SdksStartAndAnUnpaidPurchaseGrantsNothing()
		{
			Start(true);
			// Each startup and account call is made exactly once, using the player's id 77 and
			// name.
			foreach (string call in new[] { "BuglyAgent.InitWithAppId bugly-id-0", "HelpshiftSdk.install helpshift-key, helpshift-domain, helpshift-id",
				"TalkingDataGA.OnStart talkingdata-id-0, channel-0", "FB.Init", "TDGAAccount.SetAccount 77", "BuglyAgent.SetUserId 77", "TDGAAccount.SetGameServer", "TDGAAccount.SetAccountName kim" })
				Assert.Equal(1, Count(call));
			// With the activity answered, UnityPlayer's currentActivity is read and MainActivity
			// is constructed.
			Assert.True(Java("com.unity3d.player.UnityPlayer.GetStatic currentActivity") && Java("com.game.MainActivity.new"));
			Lua(@"
				sdk:SetLV(12)
				sdk:BuyItem('sword', 2, 30)
				sdk:UseItem('sword', 1)
				sdk:StartMission('m1')
				sdk:BeginPay('p1', 'jb_1', 4.99, 500)
				sdk:BuyFromShop('jb_1', 5, 1, 'pack', '4.99', 0, 0)
				sdk:showFAQs()
				sdk:LoginFB()");
			foreach (string call in new[] { "TDGAAccount.SetLevel 12", "TDGAItem.OnPurchase sword, 2, 30", "TDGAItem.OnUse sword, 1", "TDGAMission.OnBegin m1",
				"TDGAVirtualCurrency.OnChargeRequest p1, jb_1, 4.99, USD, 500, Google",
				"HelpshiftSdk.setNameAndEmail 77, kim", "HelpshiftSdk.showFAQs", "FB.LogInWithReadPermissions [public_profile, email, user_friends]" })
				Assert.Equal(1, Count(call));
			// BuyFromShop logs its own charge request, whose order id begins with the player id
			// followed by a dash.
			Assert.Single(SdkCalls.Log, l => l.StartsWith("TDGAVirtualCurrency.OnChargeRequest 77-") && l.EndsWith(", jb_1, 4.98, USD, 500, GOOGLE"));
			// Billing is not connected, so the buy shows the store message and no Purchase,
			// OnChargeSuccess or send to the server follows.
			Assert.Equal("Please LAUNCH your goolge play store!", Global("msgs[1]"));
			Assert.Equal(0, Count("AndroidInAppPurchaseManager.Purchase") + Count("TDGAVirtualCurrency.OnChargeSuccess"));
			Assert.Null(Global("sent"));
			Assert.Contains("facebook Cancelled", Log);
		}

		[Fact]
		public void AnOpenOrderIsRefusedUntilTheStoreAnswers()
		{
			Start(false);
			// Loading local order info makes one billing Connect, which fails.
			sdk.getChannelSDK().LoadOrderInfoInLocal();
			Assert.Equal(1, Count("AndroidInAppPurchaseManager.Connect"));
			Assert.Contains("OnBillingConnected Failed", Log);
			// While an order is open, BuyFromShop shows the unprocessed-order message and logs no
			// charge request.
			OpenOrder.Open = true;
			sdk.BuyFromShop("jb_1", 5, 1, "pack", "4.99", 0, 0);
			Assert.Equal("You have an unprocessed order！", Global("msgs[1]"));
			Assert.Equal(0, Count("TDGAVirtualCurrency.OnChargeRequest"));

			// Any purchase result, here an unavailable one, triggers a second Connect. The next
			// buy gets past the open-order check to a charge request, then stops at the store
			// message.
			AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult(BillingResult.BillingUnavailable, "unavailable"));
			Assert.Equal(2, Count("AndroidInAppPurchaseManager.Connect"));
			sdk.BuyFromShop("jb_1", 5, 1, "pack", "4.99", 0, 0);
			Assert.Equal("Please LAUNCH your goolge play store!", Global("msgs[2]"));
			Assert.Equal(1, Count("TDGAVirtualCurrency.OnChargeRequest"));
			Assert.Null(Global("sent"));
		}

		[Fact]
		public void APaidPurchaseReachesLuaOnlyForThisPlayer()
		{
			Start(false);
			sdk.getChannelSDK().LoadOrderInfoInLocal();
			Action<string, string> paid = (order, payload) => AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult(0, "OK",
				new GooglePurchaseTemplate { OrderId = order, SKU = "jb_1", DeveloperPayload = payload, OriginalJson = "{}", Token = "t", Signature = "s" }));
			// A payload for player 88 and a three-field payload for 77 are both consumed (two
			// Consume calls), yet neither reaches Lua.
			paid("GPA.1", "1,5,88,0,4.99");
			paid("GPA.2", "1,5,77");
			Assert.Equal(2, Count("AndroidInAppPurchaseManager.Consume jb_1"));
			Assert.Null(Global("sent"));
			paid("GPA.3", "1,5,77,0,4.99");
			string b64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
			// Example: payload "1,5,77,0,4.99" sends base64 of the JSON, the SKU, base64 of the
			// token and of the signature, then 5, 1 and 0.
			Assert.Equal(string.Join(" ", b64("{}"), "jb_1", b64("t"), b64("s"), 5, 1, 0), Global("sent"));
		}

		[Fact]
		public void MissionEventsAreSentOnce()
		{
			Start(false);
			// Each mission call runs twice, but each event is logged once.
			for (int i = 0; i < 2; i++)
			{
				sdk.StartMission("m1");
				sdk.CompletedMission("m1");
				sdk.FailMission("m2", "lost");
			}
			Assert.Equal(1, Count("TDGAMission.OnBegin m1"));
			Assert.Equal(1, Count("TDGAMission.OnCompleted m1"));
			Assert.Equal(1, Count("TDGAMission.OnFailed m2, lost"));
		}

		[Fact]
		public void NativeHelpersGoThroughTheJavaActivity()
		{
			Start(true);
			// GetClipBoard returns whatever the activity answers for getClipBoardText.
			AndroidJavaObject.Answers["getClipBoardText"] = "copied";
			sdk.SetClipBoard("hi");
			Assert.Equal("copied", sdk.GetClipBoard());
			sdk.TurnToWeb("http://127.0.0.1/");
			sdk.ReStartGame();
			// The string "120.5" reaches Lua's panel_chat.setinputh as the number 120.5.
			sdk.setinputH("120.5");
			Assert.Equal(120.5, Convert.ToDouble(Global("inputh")));
			Assert.Equal("en", sdk.GetLanguage());
			string result;
			Assert.True(sdk.ParseURL("localhost", out result));
			foreach (string call in new[] { "setClipBoardText, hi, activity", "showWebview, http://127.0.0.1/, activity", "appReboot, activity", "PareseURL, localhost" })
				Assert.True(Java("com.game.MainActivity.CallStatic " + call));
			sdk.SetIP("error");
			Assert.True(IPAddress.IsLoopback(IPAddress.Parse((string)Global("parsed"))));
			Lua("parsed = nil");
			sdk.SetIP("10.0.0.1");
			Assert.Null(Global("parsed"));

			string none;
			sdk.ParseURL("localhost", out none);
			// After 21 s of game time following a ParseURL, a loopback result reaches
			// update_check.setresult.
			EngineLoop.RunFor(21f);
			Assert.True(IPAddress.IsLoopback(IPAddress.Parse((string)Global("parsed"))));

			GameObject go = new GameObject("pay");
			// The object stays inactive while GooglePay is added and its btn assigned, so the
			// component already has btn when it activates.
			go.SetActive(false);
			go.AddComponent<Image>();
			go.AddComponent<GooglePay>().btn = go.AddComponent<Button>();
			go.SetActive(true);
			EventSystem.Click(go);
			Assert.True(Java("activity.Call Pay, jb_1"));
		}

		[Fact]
		public void WithoutTheJavaActivityHelpersFallBack()
		{
			Start(false);
			string ip;
			// Without the activity, ParseURL returns false but still outputs a loopback address,
			// and GetClipBoard gives an empty string.
			Assert.False(sdk.ParseURL("localhost", out ip));
			Assert.True(IPAddress.IsLoopback(IPAddress.Parse(ip)));
			Assert.Equal("", sdk.GetClipBoard());
			GameObject go = new GameObject("pay");
			go.SetActive(false);
			go.AddComponent<GooglePay>().btn = go.AddComponent<Button>();
			go.SetActive(true);
			EventSystem.Click(go);
			Assert.Contains("获得不到JAVA对象", Log);
			// Restarting without the activity ends the analytics session once and requests a quit.
			sdk.ReStartGame();
			Assert.Equal(1, Count("TalkingDataGA.OnEnd"));
			Assert.True(Application.IsQuitRequested());
		}
	}
}
