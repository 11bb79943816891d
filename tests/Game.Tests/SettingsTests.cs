/*
 * Checks that GameManager settings and account data written from Lua come back after a second
 * Boot. It also checks that the player-data, identity, clock and name/password helpers answer Lua
 * as expected. Every Lua chunk starts with Gm. Callbacks write into seen, and RunUntil waits for
 * the ones that answer later.
 */
using System;
using LuaFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// GameManager's settings (PlayerPrefs) and local account store (DB rows), set from Lua and read back on the next start.
	public class SettingsTests : PlayerStart
	{
		/// <summary>
		/// "seen = seen or {}" keeps what earlier chunks collected instead of replacing the table.
		/// </summary>
		const string Gm = "gm = LuaFramework.LuaHelper.GetGameManager() seen = seen or {}\n";

		[Fact]
		public void SettingsAndAccountComeBackOnTheNextStart()
		{
			Boot();
			Lua(Gm + @"
				gm:SetMusicOn(false) gm:SetSoundOn(false) gm:SetItemOrder(false) gm:SetPhoneLevel(2)
				gm:SaveSeting(5) gm:SetLanguage(4) gm:SetContry('fr') gm:SetVersionNum()
				gm:SetLocalData('hero', 'pw1234', '77', '3', '9', 'mail')
				gm:SetServerIp('127.0.0.1')
				gm:SavePrivateChatList('chat-a')
				gm:SaveBlackList('black-b', 'blacklist')
				gm:SetDataToDB('versionid', '1.0.7', function() end)
				gm:SetDataToDB('loginout', '1', function() seen.saved = true end)");
			// The loginout write's callback sets seen.saved, and the test waits for it before
			// checking PlayerPrefs.
			Assert.True(RunUntil(() => Global("seen.saved") != null));
			// Turning music off is stored under set_music as 0; the -1 default shows the key
			// exists.
			Assert.Equal(0, PlayerPrefs.GetInt(SettingType.set_music.ToString(), -1));

			// The second Boot reads everything back. Every getter reports through seen, either
			// directly or by callback.
			Boot();
			Lua(Gm + @"
				function getuseid(...) seen.account = table.concat({...}, ',') end
				gm:GetRecordAccount()
				seen.settings = table.concat({ tostring(gm.bMusicON), tostring(gm.bSoundON), tostring(gm.ItemOrderON), gm:GetPhoneLevel(), gm.nLang, gm:GetContry() }, ',')
				gm:GetServerIp(function(ip, port) seen.ip = ip .. ' ' .. port end)
				gm:LoadPrivateChatList(function(s) seen.chat = s end)
				gm:LoadBlackList(function(s) seen.black = s end, 'blacklist')
				gm:LoadBlackList(function(s) seen.none = s end, 'nolist')
				gm:GetVersionNum(function(s) seen.version = s end)
				gm:CheckIsCreateNewAccount(function(b) seen.new = b end)");
			// Both the first new-account answer and the missing-list answer must arrive before the
			// checks.
			Assert.True(RunUntil(() => Global("seen.new") != null && Global("seen.none") != null));
			Lua(Gm + "gm:CheckIsCreateNewAccount(function(b) seen.again = b end)");
			Assert.True(RunUntil(() => Global("seen.again") != null));
			// The account values come back through getuseid in the order SetLocalData took them.
			Assert.Equal("hero,pw1234,77,3,9,mail", Global("seen.account"));
			Assert.Equal("false,false,false,2,4,fr", Global("seen.settings"));
			// Only the IP was saved, so the port reads "none".
			Assert.Equal("127.0.0.1 none", Global("seen.ip"));
			Assert.Equal("chat-a", Global("seen.chat"));
			Assert.Equal("black-b", Global("seen.black"));
			// A list key that was never saved ('nolist') loads as an empty string.
			Assert.Equal("", Global("seen.none"));
			Assert.Equal("1.0.7", Global("seen.version"));
			// CheckIsCreateNewAccount answers true the first time and false when asked again.
			Assert.Equal(true, Global("seen.new"));
			Assert.Equal(false, Global("seen.again"));
			Assert.Equal(AppConst.strDBVersion, PlayerPrefs.GetString(SettingType.set_dbversion.ToString()));
		}

		[Fact]
		public void PlayerDataFromLuaAnswersKeysIdentityAndTheServerClock()
		{
			Boot();
			// Before any user info exists, GetUserDataByKey returns nil.
			Assert.Null(Lua(Gm + "return gm:GetUserDataByKey('name')")[0]);
			Lua(Gm + @"
				_GameData = { user_info = { id = 77, name = 'Hero', national_flag = 3, home_server_id = 5, land_home_server_id = 0,
					location_server_id = 6, alliance = { id = 12 } } }
				GetTable('_GameData.user_info')
				gm:UpdateUserdata('name', 'Rex') gm:UpdateUserdata('gold', 9)
				gm:SetSystemTime(1000000, 0)");
			Assert.Equal("Rex,12,nil,77,3,5,6", Lua(Gm + @"return table.concat({ gm:GetUserDataByKey('name'), gm:GetUserDataByKeyArray('alliance', 'id'),
				tostring(gm:GetUserDataByKey('gold')), gm:GetMeID(), gm:GetFlagId(), gm:Get_land_home_server_id(), gm:Get_location_server_id() }, ',')")[0]);
			// IsMe matches both id 77 and the current name. IsAllianceMember is true only for
			// alliance 12, not 13 or 0.
			Assert.Equal("true,false,true,true,false,false", Lua(Gm + @"return table.concat({ tostring(gm:IsMe(77)), tostring(gm:IsMe(78)), tostring(gm:IsMe('Rex')),
				tostring(gm:IsAllianceMember(12)), tostring(gm:IsAllianceMember(13)), tostring(gm:IsAllianceMember(0)) }, ',')")[0]);
			// Two 1 s frames add 2000 to 1000000, giving 1002000, so the server time counts
			// milliseconds.
			EngineLoop.Run(2, 1f);
			Assert.Equal(1002000.0, Convert.ToDouble(Lua(Gm + "return gm:GetCurServerTime()")[0]));
		}

		[Fact]
		public void NamePasswordAndPhoneLevelRules()
		{
			Boot();
			// 'hero_1' and the mail address pass as user names; 'abc' and 'bad name!' fail. A
			// password with a space fails, and CheckNameRegexp applies the given pattern.
			Assert.Equal("true,true,false,false,true,false,true,false", Lua(Gm + @"return table.concat({
				tostring(gm:CheckUserName('hero_1')), tostring(gm:CheckUserName('ab.cd@mail.com')), tostring(gm:CheckUserName('abc')), tostring(gm:CheckUserName('bad name!')),
				tostring(gm:CheckPassword('pass1')), tostring(gm:CheckPassword('p w')),
				tostring(gm:CheckNameRegexp('Hero', '^[A-Z]')), tostring(gm:CheckNameRegexp('hero', '^[A-Z]')) }, ',')")[0]);
			// SetPhoneLevel(0) and SetPhoneLevel(4) leave the level at 2. IsOptimize(3) is false
			// before SetOptimize(true); afterwards 2 is true and 3 is false.
			Assert.Equal("2,2,2,true,true,false", Lua(Gm + @"
				gm:SetPhoneLevel(2) local a = gm:GetPhoneLevel()
				gm:SetPhoneLevel(0) local b = gm:GetPhoneLevel()
				gm:SetPhoneLevel(4) local c = gm:GetPhoneLevel()
				local before = gm:IsOptimize(3)
				gm:SetOptimize(true)
				return table.concat({ a, b, c, tostring(before), tostring(gm:IsOptimize(2)),
					tostring(gm:IsOptimize(3)) }, ',')")[0]);
		}
	}
}
