// A small working replacement of the Unity SQLite plug-in (SQLiteDB, SQLiteQuery), written from the game's
// callers (DBUtil, DBManager) over Microsoft.Data.Sqlite: SqliteConnection opens the file and SQLitePCLRaw's
// statement calls give the plug-in's step model (prepare, bind ? in order, step row by row, read by name).
using System;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using SQLitePCL;

/// <summary>One database file. Open creates the file when missing; Close finalizes the statements still alive.</summary>
public class SQLiteDB
{
	SqliteConnection conn;
	internal readonly List<SQLiteQuery> queries = new List<SQLiteQuery>();

	public bool IsOpen { get { return conn != null; } }
	public string Error { get; private set; }
	internal sqlite3 Handle { get { return conn == null ? null : conn.Handle; } }

	/// <summary>Opens (creating if needed) the file; an empty name is SQLite's private temporary database. Throws on failure.</summary>
	public void Open(string filename)
	{
		Close();
		var cs = new SqliteConnectionStringBuilder { DataSource = filename ?? "", Mode = SqliteOpenMode.ReadWriteCreate, Pooling = false };
		var c = new SqliteConnection(cs.ToString());
		try { c.Open(); }
		catch (Exception e) { Error = e.Message; c.Dispose(); throw; }
		conn = c;
		Error = null;
	}

	public void Close()
	{
		foreach (var q in queries.ToArray()) q.Release();
		if (conn != null) { conn.Close(); conn.Dispose(); conn = null; }
	}
}

/// <summary>
/// One prepared statement. ? parameters are bound in order by the Bind calls; Step runs it and returns true
/// while a row is available; the Get* readers read that row's columns by name. Errors never throw here:
/// IsError and Error tell them, and Step then returns false.
/// </summary>
public class SQLiteQuery
{
	SQLiteDB db;
	sqlite3_stmt stmt;
	int bindIndex;
	bool hasRow, done;
	string[] names;

	public string Error { get; private set; }
	public bool IsError { get { return Error != null; } }
	/// <summary>True after a Step that gave a row, or that finished without error a statement returning no columns.</summary>
	public bool StepSucceeded { get; private set; }

	public SQLiteQuery(SQLiteDB db, string sql)
	{
		this.db = db;
		if (db == null || !db.IsOpen) { Error = "database is not open"; return; }
		if (raw.sqlite3_prepare_v2(db.Handle, sql ?? "", out stmt) != raw.SQLITE_OK) { Fail(); stmt = null; return; }
		if (stmt == null || stmt.IsInvalid) { Error = "empty statement"; stmt = null; return; }
		db.queries.Add(this);
		names = new string[raw.sqlite3_column_count(stmt)];
		for (int i = 0; i < names.Length; i++) names[i] = raw.sqlite3_column_name(stmt, i).utf8_to_string();
	}

	void Fail() { Error = db.Handle == null ? "database is closed" : raw.sqlite3_errmsg(db.Handle).utf8_to_string(); }
	void Check(int rc) { if (rc != raw.SQLITE_OK) Fail(); }
	int Next() { return ++bindIndex; }

	public void Bind(string value) { if (stmt == null) return; Check(value == null ? raw.sqlite3_bind_null(stmt, Next()) : raw.sqlite3_bind_text(stmt, Next(), value)); }
	public void Bind(int value) { if (stmt != null) Check(raw.sqlite3_bind_int(stmt, Next(), value)); }
	public void Bind(long value) { if (stmt != null) Check(raw.sqlite3_bind_int64(stmt, Next(), value)); }
	public void Bind(double value) { if (stmt != null) Check(raw.sqlite3_bind_double(stmt, Next(), value)); }
	public void Bind(byte[] value)
	{
		if (stmt == null) return;
		int i = Next();
		Check(value == null ? raw.sqlite3_bind_null(stmt, i) : value.Length == 0 ? raw.sqlite3_bind_zeroblob(stmt, i, 0) : raw.sqlite3_bind_blob(stmt, i, value));
	}
	public void BindNull() { if (stmt != null) Check(raw.sqlite3_bind_null(stmt, Next())); }

	public bool Step()
	{
		hasRow = false;
		StepSucceeded = false;
		if (stmt == null || done) return false;
		int rc = raw.sqlite3_step(stmt);
		if (rc == raw.SQLITE_ROW) { hasRow = true; StepSucceeded = true; return true; }
		done = true;
		if (rc == raw.SQLITE_DONE) StepSucceeded = names.Length == 0;
		else Fail();
		return false;
	}

	/// <summary>Rewinds the statement and clears its bindings, to run it again.</summary>
	public void Reset()
	{
		if (stmt == null) return;
		raw.sqlite3_reset(stmt);
		raw.sqlite3_clear_bindings(stmt);
		bindIndex = 0; hasRow = done = false;
	}

	/// <summary>Finalizes the statement; the object stays usable as an empty query (binds ignored, Step false).</summary>
	public void Release()
	{
		if (stmt == null) return;
		stmt.Dispose();
		stmt = null;
		hasRow = false;
		db.queries.Remove(this);
	}

	public string[] Names { get { return names ?? new string[0]; } }

	int Column(string name)
	{
		if (!hasRow) throw new InvalidOperationException("SQLiteQuery: no current row");
		for (int i = 0; i < names.Length; i++)
			if (string.Equals(names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
		throw new ArgumentException("SQLiteQuery: no column " + name);
	}

	public bool IsNULL(string name) { return raw.sqlite3_column_type(stmt, Column(name)) == raw.SQLITE_NULL; }
	public string GetString(string name) { int i = Column(name); return raw.sqlite3_column_type(stmt, i) == raw.SQLITE_NULL ? null : raw.sqlite3_column_text(stmt, i).utf8_to_string(); }
	public int GetInteger(string name) { return raw.sqlite3_column_int(stmt, Column(name)); }
	public long GetLong(string name) { return raw.sqlite3_column_int64(stmt, Column(name)); }
	public double GetDouble(string name) { return raw.sqlite3_column_double(stmt, Column(name)); }
	public byte[] GetBlob(string name) { int i = Column(name); return raw.sqlite3_column_type(stmt, i) == raw.SQLITE_NULL ? null : raw.sqlite3_column_blob(stmt, i).ToArray(); }
}
