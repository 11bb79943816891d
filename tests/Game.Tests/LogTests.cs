using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using LuaFramework;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// After the player's start, Lua starts the usage log as the game's scripts would: LogManager has no wrap, so it is
	// reached by reflection as a component of the managers' object (LuaHelper.GetGameManager().gameObject), and SetLogIP
	// gets the log address; records arrive at the log stand-in as Base64 JSON in the form field "txt".
	public class LogTests : PlayerStart
	{
		const string Lm = "local log = LuaFramework.LuaHelper.GetGameManager().gameObject:GetComponent(typeof(LuaFramework.LogManager))\n";

		readonly bool sdkSwitch = AppConst.bUseVelroZoSDK;

		public override void Dispose()
		{
			AppConst.bUseVelroZoSDK = sdkSwitch;
			base.Dispose();
		}

		protected override StandInServers StartServers() { return Serve(Path.Combine(Scene.RepoRoot, "stubs", "Servers", "content")); }
		void StartLog() { Lua(Lm + "log:SetLogIP('" + servers.HttpUrl + "log', '127.0.0.1')"); }

		// Each record posted, as "col|str|label".
		string[] Records
		{
			get
			{
				return servers.LogRecords.Select(r =>
				{
					using (JsonDocument d = JsonDocument.Parse(r))
					{
						JsonElement m = d.RootElement.GetProperty("msgs")[0];
						return m.GetProperty("col").GetString() + "|" + m.GetProperty("str").GetString() + "|" + m.GetProperty("label").GetString();
					}
				}).ToArray();
			}
		}

		[Fact]
		public void LuaStartsTheLogAndWhatWasHeldOrQueuedIsPosted()
		{
			Boot();
			EngineLoop.RunFor(1);
			Assert.Empty(servers.LogRecords);
			StartLog();
			Lua(Lm + "log:AddDataToList('ui', 'open', 'panel'); log:AddTalkingDataGAEvent('login')");
			Assert.True(EngineLoop.RunUntil(() => Records.Contains("ui|open|panel"), 300));
			string[] records = Records;
			// queued by AddDataToCache before SetLogIP (the loading bar's steps), then the device, then the boot times held
			Assert.EndsWith("||process", records[0]);
			int device = Array.FindIndex(records, r => r.StartsWith("device|"));
			int boot = Array.FindIndex(records, r => r.StartsWith("|BootTime|") && r.Contains(" Game_Start "));
			Assert.True(device > 0 && boot > device);
			Assert.Contains(records, r => r.StartsWith("|BootTime|") && r.Contains(" Game_RequireLua "));
			// AddDataToList before SetLogIP is dropped, as are online-time ticks
			Assert.DoesNotContain("boot|startupdate|boot", records);
			Assert.DoesNotContain(records, r => r.StartsWith("onlinetime|"));
			Assert.All(servers.HttpRequests.Where(r => r.StartsWith("POST")), r => Assert.Equal("POST /log 200", r));
			Assert.Contains("\"ip\":\"127.0.0.1\"", servers.LogRecords.Last());
			lock (SdkCalls.Log)
				Assert.Contains(SdkCalls.Log, c => c.StartsWith("TalkingDataGA.OnEvent login, {"));
		}

		[Fact]
		public void OnlineTimeTicksEveryFiveMinutesOnceTheLogRuns()
		{
			Boot();
			EngineLoop.RunFor(1);
			StartLog();
			EngineLoop.RunFor(600, 1f);
			Assert.Equal(new[] { "onlinetime|2|", "onlinetime|3|" }, Records.Where(r => r.StartsWith("onlinetime|")));
		}

		[Fact]
		public void LogSwitchedOffPostsNothing()
		{
			AppConst.bUseVelroZoSDK = false; // the build switch off
			Boot();
			StartLog();
			Lua(Lm + "log:AddDataToList('ui', 'open', 'panel')");
			EngineLoop.RunFor(3);
			Assert.Empty(servers.LogRecords);
		}
	}
}
