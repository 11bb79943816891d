/*
 * Runs DBManager's request queue against a fresh SQLite file that holds an AssertData table of
 * name and blob columns. Each callback appends to order, so the tests check both the results and
 * the order in which replies arrive. The constructor queues the open, so every list starts with
 * "open True". RunUntil steps the engine until enough callbacks have arrived and fails after 5000
 * steps.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using LuaFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// DBManager's queue over a real SQLite file.
	public class DBManagerTests : EngineTest
	{
		readonly DBManager db;
		readonly List<string> order = new List<string>();

		public DBManagerTests()
		{
			string path = Path.Combine(Application.persistentDataPath, "DataFile.db");
			// Deleting the file first gives each test an empty table.
			File.Delete(path);
			SQLiteDB sql = new SQLiteDB();
			sql.Open(path);
			SQLiteQuery q = new SQLiteQuery(sql, "CREATE TABLE AssertData(ABName TEXT, ABData BLOB);");
			q.Step();
			q.Release();
			sql.Close();
			db = new GameObject("GameManager").AddComponent<DBManager>();
			// The open is only queued here; its callback lands in order once the engine runs.
			db.SetDBCtr(DBCtrlType.Type_Open, path, null, d => order.Add("open " + d.bSucces));
		}

		void RunUntil(int count)
		{
			// Steps of 0.001 seconds, at most 5000 of them, until order has count entries.
			Assert.True(EngineLoop.RunUntil(() => order.Count >= count, 5000, 0.001f));
		}

		[Fact]
		public void UpdateThenGetInOrderAndParkedSameKey()
		{
			byte[] first = null;
			db.SetDBCtr(DBCtrlType.Type_Updata, "Hero", Encoding.UTF8.GetBytes("abc"), d => order.Add("update " + d.bSucces));
			RunUntil(2);
			db.SetDBCtr(DBCtrlType.Type_Get, "hero", null, d => { first = d.ByteData; order.Add("get " + d.bSucces + " " + Encoding.UTF8.GetString(d.ByteData)); });
			// The keys differ only in case, yet the second get waits behind the first, then
			// reports bSucces false and receives the very same byte array.
			db.SetDBCtr(DBCtrlType.Type_Get, "HERO", null, d => order.Add("parked " + d.bSucces + " " + ReferenceEquals(first, d.ByteData)));
			RunUntil(4);
			Assert.Equal(new[] { "open True", "update True", "get True abc", "parked False True" }, order);
		}

		[Fact]
		public void DeleteRemovesTheRowAndAMissingKeyFails()
		{
			db.SetDBCtr(DBCtrlType.Type_Updata, "cfg", new byte[] { 1 }, d => order.Add("update " + d.bSucces));
			RunUntil(2);
			db.SetDBCtr(DBCtrlType.Type_Del, "cfg", null, d => order.Add("del " + d.bSucces));
			RunUntil(3);
			// After the delete the row is gone, so a get of the same key reports failure.
			db.SetDBCtr(DBCtrlType.Type_Get, "cfg", null, d => order.Add("get " + d.bSucces));
			RunUntil(4);
			Assert.Equal(new[] { "open True", "update True", "del True", "get False" }, order);
		}
	}
}
