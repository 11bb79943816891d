/*
 * Each fact boots the player, runs Lua chunks through Lua or Eval, and checks either the value a
 * chunk returns or the C# state it changed. DBManager jobs are queued with SetDBCtr and answer
 * through callbacks that run later on the engine loop, so those facts collect answers in a list,
 * wait for a count with RunUntil, and then assert on their values and order. The DBUtil fact needs
 * no boot and works on its own SQLite file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Every wrap, DataConver's and SocketWork's globals, then DBManager's queue and bundle cache and DBUtil, from the player's start.
	public class BindingJobsTests : PlayerStart
	{
		/// <summary>
		/// Prefix for Eval chunks: gm is the game manager, and part(t) gets the component of type t
		/// on its GameTrans object.
		/// </summary>
		const string Main = @"
			gm = LuaFramework.LuaHelper.GetGameManager()
			function part(t) return gm.GameTrans:GetComponent(typeof(t)) end";

		object Eval(string chunk) { return Lua(Main + "\n" + chunk)[0]; }

		[Fact]
		public void EveryWrapIsReachableFromLua()
		{
			Boot();
			InputField input = new GameObject("field").AddComponent<InputField>();
			// Trace of the expected string: 4 is the game state, GameManager is the object's name,
			// 42 is set by the file that DoFile runs, 2 is the enum round trip, and the last part
			// requires TimerManager.New to fail with a message mentioning a constructor.
			Assert.Equal("4,GameManager,false,panel_main,42,true,2,no constructor", Eval(@"
				local lua = part(LuaFramework.LuaManager)
				lua:SetFileData('extra', 'extra_ran = 40 + 2')
				lua:DoFile('extra')
				local ok, e = pcall(LuaFramework.TimerManager.New)
				return table.concat({ gm:GetGameState(), gm.GameTrans.name,
					tostring(part(LuaFramework.NetworkManager).bReconnecting), part(LuaFramework.PanelManager):GetUI('panel_main').name,
					extra_ran, tostring(part(LuaFramework.TimerManager) ~= nil),
					EWatchTowerInfoType.IntToEnum(2) == EWatchTowerInfoType.EWT_INFO_BATTLE and 2 or -1,
					e:find('constructor') and 'no constructor' or e }, ',')"));
			// The Lua handler returns the number 42, and the assertion expects '*', whose char
			// code is 42, so the returned number reaches C# as that char.
			Lua("function check(f) f.onValidateInput = function(text, i, c) return 42 end end");
			Util.CallGlobalMethod("check", input);
			Assert.Equal('*', input.onValidateInput("", 0, 'a'));
		}

		[Fact]
		public void DataConverGlobalsConvertDispatchAndFail()
		{
			Boot();
			// Byte strings are big-endian: -2 as a short is fffe, and 1 as an int64 puts 01 last.
			// The eight bytes for readFloat are the little-endian double 0x3FF8000000000000, which
			// is 1.5. ConverToUTC returns milliseconds, so 1700000000 seconds becomes
			// 1700000000000.
			Assert.Equal("fffe,ffff,ffffffff,0000000000000001,1.5,2023/11/14 22:13:20,1700000000000,english,true,true", Eval(@"
				local function hex(s) return (s:gsub('.', function(c) return string.format('%02x', c:byte()) end)) end
				return table.concat({ hex(impl_ShortToStream(-2)), hex(impl_UShortToStream(65535)), hex(impl_UIntToStream(4294967295)),
					hex(impl_Int64ToStream(1)), impl_readFloat('\0\0\0\0\0\0\248\63'), GetUTCTime(1700000000), math.floor(ConverToUTC('2023-11-14-22-13-20')),
					get_system_language(), tostring(SetTextAnchor(4) == UnityEngine.TextAnchor.MiddleCenter), tostring(GetTime() == gm:GetCurTime()) }, ',')"));

			// GetTable is called for each global so that C# picks the table up; the assertions
			// below read it back through the managers.
			Lua(Main + @"
				_GameData = { user_info = { id = 77, name = 'Hero' }, building_info_kv = { [1] = { id = 3 } }, march_list_info = {} }
				flag_data, alliance_color = { [1] = 2 }, { [1] = 'red' }
				for _, name in ipairs({ '_GameData.user_info', '_GameData.building_info_kv', '_GameData.march_list_info', 'flag_data', 'alliance_color' }) do GetTable(name) end
				GetNewMsgTable({ user_id = 77, name = 'Hero', msg = 'hi', msg_type = 3 })
				GetGiftTable({ { user_id = 5, sender_name = 'Ann', gift_msg = 'box', gift_type = 1 } })
				NotifyPanelUpdate('panel_main')
				probe = UnityEngine.GameObject('probe')
				LuaAddComponent(probe, 'WaitPanel') LuaAddComponent(probe, 'WaitPanel') LuaAddComponent(probe, 'NoSuchType')");
			Assert.Equal("Hero", game.GetUserDataByKey("name"));
			// Keys and values come across from Lua numbers as doubles, so the key is 1.0 and the
			// id is 3.0.
			Assert.Equal(3.0, ((Hashtable)Manager<CityManager>("CityManager").GetBuildHash()[1.0])["id"]);
			ChatManager chat = Manager<ChatManager>("ChatManager");
			ChatData mine = chat.GetChat(3);
			// The message's user_id 77 matches user_info.id, and only that match marks it bMe.
			Assert.True(mine.strMsg == "hi" && mine.bMe);
			Assert.Equal("box", chat.GetChat(2).strMsg);
			// Adding WaitPanel twice still leaves one component, and the unknown type name did not
			// make the chunk fail.
			Assert.Single(GameObject.Find("probe").GetComponents<WaitPanel>());

			// Each global raises a Lua error on a missing or malformed argument, so every pcall
			// returns false.
			Assert.Equal("false,false,false,false", Eval(@"
				return table.concat({ tostring(pcall(GetTable)), tostring(pcall(impl_readFloat, 'abc')), tostring(pcall(ConverToUTC, 'x')),
					tostring(pcall(GetUTCTime)) }, ',')"));
		}

		[Fact]
		public void SocketWorkGlobalsCheckTheirArguments()
		{
			Boot();
			// A send before any connect only logs. Connecting without a port, or to a host that is
			// not an IP, raises an error. impl_receive(0) returns no values at all.
			Assert.Equal("false,false,0", Eval(@"
				impl_send('early')
				local a = pcall(impl_connect, '127.0.0.1')
				local b = pcall(impl_connect, 'not-an-ip', 2016)
				return table.concat({ tostring(a), tostring(b), select('#', impl_receive(0)) }, ',')"));
			Assert.Contains("Socket Not Connected", Log);
			// Neither failed connect reached the game server.
			Assert.Equal(0, servers.GameConnectionsAccepted);
			Assert.Equal(System.Net.Sockets.AddressFamily.InterNetwork, IPAddress.Parse((string)Eval("return GetLocalIP()")).AddressFamily);
		}

		// ---- DBManager and DBUtil ----

		DBManager Db { get { return Manager<DBManager>("DBManager"); } }

		/// <summary>
		/// Builds an in-memory zip with one entry, asset.txt, that DBManager loads as a bundle
		/// whose Contains(asset) is true. leaveOpen keeps ms readable, and ToArray comes after the
		/// using block because disposing the archive writes the zip's directory.
		/// </summary>
		static byte[] Bundle(string asset)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				using (StreamWriter w = new StreamWriter(zip.CreateEntry(asset + ".txt").Open()))
					w.Write(asset);
			return ms.ToArray();
		}

		void Wait(List<object> got, int count) { Assert.True(RunUntil(() => got.Count >= count)); }

		[Fact]
		public void BundlesAreCachedUntilRemovedReloadedOrCleared()
		{
			Boot();
			List<object> got = new List<object>();
			// Stored as Hero_AB but fetched as hero_ab below, so bundle keys match regardless of
			// case.
			Db.SetDBCtr(DBCtrlType.Type_Updata, "Hero_AB", Bundle("hero"), d => got.Add(d.bSucces));
			Wait(got, 1);
			Db.SetDBCtr(DBCtrlType.Type_Get, "hero_ab", null, null, got.Add);
			Db.SetDBCtr(DBCtrlType.Type_Get, "hero_ab", null, null, got.Add);
			Wait(got, 3);
			AssetBundle first = (AssetBundle)got[1];
			Assert.True(first.Contains("hero"));
			Assert.Same(first, got[2]);
			// The bundle is already cached, so a single engine step delivers it.
			Db.SetDBCtr(DBCtrlType.Type_Get, "hero_ab", null, null, got.Add);
			EngineLoop.Step();
			Assert.Same(first, got[3]);

			// After RemoveBundle, the next Get loads a new bundle object from the stored bytes.
			Db.RemoveBundle("hero_ab");
			Db.SetDBCtr(DBCtrlType.Type_Get, "hero_ab", null, null, got.Add);
			Wait(got, 5);
			Assert.NotSame(first, got[4]);
			// ReloadAB swaps the cached bundle for one made from the given bytes, and Get returns
			// that object. Null bytes give null.
			AssetBundle reloaded = Db.ReloadAB("hero_ab", Bundle("rex"));
			Db.SetDBCtr(DBCtrlType.Type_Get, "hero_ab", null, null, got.Add);
			Wait(got, 6);
			Assert.Same(reloaded, got[5]);
			Assert.Null(Db.ReloadAB("hero_ab", null));

			Db.ClearBundle();
			// Unity's overloaded == reports an unloaded bundle as null, which Assert.Null would
			// not see.
			Assert.True(reloaded == null);
			Db.SetDBCtr(DBCtrlType.Type_Get, "hero_ab", null, null, got.Add);
			Wait(got, 7);
			// After ClearBundle, the bundle is loaded again from the database, which still holds
			// the hero bytes, so ReloadAB never wrote to it.
			Assert.True(((AssetBundle)got[6]).Contains("hero"));
		}

		[Fact]
		public void WritesQueuedBehindAReadOfTheSameKeyAreNotParked()
		{
			Boot();
			List<object> got = new List<object>();
			Db.SetDBCtr(DBCtrlType.Type_Updata, "mark", new byte[] { 1 }, d => got.Add("update " + d.bSucces));
			Db.SetDBCtr(DBCtrlType.Type_Get, "mark", null, d => got.Add("get " + d.bSucces + " " + d.ByteData.Length));
			Db.SetDBCtr(DBCtrlType.Type_Del, "mark", null, d => got.Add("del " + d.bSucces));
			Db.SetDBCtr(DBCtrlType.Type_Get, "mark", null, d => got.Add("get " + d.bSucces));
			Wait(got, 4);
			// Jobs on one key run in queue order: the first get sees the one stored byte, and the
			// get after the delete fails.
			Assert.Equal(new object[] { "update True", "get True 1", "del True", "get False" }, got);
		}

		[Fact]
		public void CloseStopsTheQueueUntilTheNextOpen()
		{
			Boot();
			List<object> got = new List<object>();
			Db.SetDBCtr(DBCtrlType.Type_Close, "", null, d => got.Add("close " + d.bSucces));
			Wait(got, 1);
			// This Get arrives while the database is closed. It gets no callback within 30 frames
			// and is not run after the reopen either, so got stays at three entries.
			Db.SetDBCtr(DBCtrlType.Type_Get, "userdata", null, d => got.Add("dropped"));
			EngineLoop.Run(30);
			Db.SetDBCtr(DBCtrlType.Type_Open, Path.Combine(data, "DataFile.db"), null, d => got.Add("open " + d.bSucces));
			Db.SetDBCtr(DBCtrlType.Type_Updata, "after", new byte[] { 1 }, d => got.Add("update " + d.bSucces));
			Wait(got, 3);
			Assert.Equal(new object[] { "close True", "open True", "update True" }, got);
		}

		[Fact]
		public void VersionTablesFromLuaAreSavedAsJson()
		{
			Boot();
			List<object> got = new List<object>();
			// GetTable on game_local_version saves the table as JSON under uy_local_version.
			Lua("game_local_version = { gameversion = '1.2', fileversion = 3, abversion = { ui = 4 } } GetTable('game_local_version')");
			Db.SetDBCtr(DBCtrlType.Type_Get, "uy_local_version", null, d => got.Add(Encoding.UTF8.GetString(d.ByteData)));
			Wait(got, 1);
			Lua("game_server_version = { gameversion = '1.3' } GetTable('game_server_version')");
			Db.SetDBCtr(DBCtrlType.Type_Get, "uy_local_version", null, d => got.Add(Encoding.UTF8.GetString(d.ByteData)));
			Wait(got, 2);
			Assert.Equal("{\"gameversion\":\"1.2\",\"fileversion\":3,\"abversion\":{\"ui\":4}}", got[0]);
			// After game_server_version, the saved record holds 1.3 with fileversion 1, and
			// abversion is no longer present.
			Assert.Equal("{\"gameversion\":\"1.3\",\"fileversion\":1}", got[1]);
		}

		/// <summary>
		/// Record type whose public fields DBUtil maps to table columns.
		/// </summary>
		public class Hero { public int ID; public string Name; public int Level; }

		[Fact]
		public void DBUtilMapsARecordTypeToATable()
		{
			SQLiteDB db = new SQLiteDB();
			db.Open(Path.Combine(Path.GetTempPath(), "game-tests", "dbutil-" + Guid.NewGuid().ToString("N") + ".db"));
			Assert.True(DBUtil<Hero>.CreateTable(ref db, new Hero()));
			Assert.True(DBUtil<Hero>.InsertTable(ref db, new Hero { ID = 1, Name = "Ann", Level = 3 }));
			// UpdateData succeeds both for the existing ID 1 and for ID 2, which was never
			// inserted.
			Assert.True(DBUtil<Hero>.UpdateData(ref db, new Hero { ID = 1, Name = "Ann", Level = 4 }));
			Assert.True(DBUtil<Hero>.UpdateData(ref db, new Hero { ID = 2, Name = "Rex", Level = 1 }));
			SQLiteQuery q = DBUtil<Hero>.SelectData(ref db, new Hero(), "1");
			Assert.True(q.Step());
			// The row for ID 1 shows the level written by the update.
			Assert.Equal("Ann 4", q.GetString("Name") + " " + q.GetInteger("Level"));
			// Release finalizes the statement before q is reused for the next select.
			q.Release();
			q = DBUtil<Hero>.SelectData(ref db, new Hero());
			int rows = 1;
			while (q.Step()) rows++;
			q.Release();
			Assert.Equal(2, rows);
			db.Close();
		}
	}
}
