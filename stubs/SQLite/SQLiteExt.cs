// A small working replacement of the Unity SQLite plug-in's coroutine interface (SQLiteExtension), written from
// the game's caller (DBManager). Each call does its work at once, on the calling (main) thread, and returns a
// routine for `yield return StartCoroutine(...)`; when the caller resumes, the outcome is on the Handle:
// Success, Error and, after SQLiteQuery, the prepared statement in Handle.Query.
using System;
using System.Collections;
using UnityEngine;

namespace SQLiteExtension
{
	public static class SQLiteExt
	{
		/// <summary>What a chain of calls shares: the open database, the current statement and the last outcome.</summary>
		public class Handle
		{
			public SQLiteDB DB;
			public global::SQLiteQuery Query;
			public bool Success;
			public string Error;
		}

		static IEnumerator Finished() { yield break; }

		static IEnumerator Result(Handle h, bool ok, string error)
		{
			h.Success = ok;
			h.Error = ok ? null : error;
			return Finished();
		}

		public static IEnumerator SQLiteOpenDatabase(this MonoBehaviour mono, string filename, Handle handle)
		{
			if (handle.DB != null) handle.DB.Close();
			handle.Query = null;
			handle.DB = new SQLiteDB();
			try { handle.DB.Open(filename); }
			catch (Exception e) { handle.DB = null; return Result(handle, false, e.Message); }
			return Result(handle, true, null);
		}

		public static IEnumerator SQLiteCloseDatabase(this MonoBehaviour mono, Handle handle)
		{
			try
			{
				if (handle.Query != null) handle.Query.Release();
				if (handle.DB != null) handle.DB.Close();
			}
			catch (Exception e) { return Result(handle, false, e.Message); }
			handle.DB = null;
			return Result(handle, true, null);
		}

		/// <summary>Prepares sql on the handle's database (releasing any earlier statement); Success says it compiled.
		/// Handle.Query is set either way, so binds on a failed query are harmless.</summary>
		public static IEnumerator SQLiteQuery(this MonoBehaviour mono, string sql, Handle handle)
		{
			if (handle.Query != null) handle.Query.Release();
			handle.Query = new global::SQLiteQuery(handle.DB, sql);
			return Result(handle, !handle.Query.IsError, handle.Query.Error);
		}

		/// <summary>Steps the current statement: Success when a row is ready to read from Handle.Query, or when a
		/// statement that returns no rows (INSERT, UPDATE, DELETE, CREATE …) ran without error.</summary>
		public static IEnumerator SQLiteStep(this MonoBehaviour mono, Handle handle)
		{
			if (handle.Query == null) return Result(handle, false, "no query");
			handle.Query.Step();
			return Result(handle, handle.Query.StepSucceeded, handle.Query.Error ?? "no row");
		}

		public static IEnumerator SQLiteRelease(this MonoBehaviour mono, Handle handle)
		{
			if (handle.Query != null) handle.Query.Release();
			return Result(handle, true, null);
		}
	}
}
