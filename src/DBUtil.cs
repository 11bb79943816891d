/*
 * Generic SQLite helpers that treat each public instance field of a record as a column and use the
 * record's runtime type name as the table name. GetColumnsByType feeds every operation, and the
 * query* builders emit SQL with one ? placeholder per value, so values must be bound in the same
 * order the builders list columns. All builders share the static strBuild buffer and clear it
 * before appending. Each call follows the same order: build SQL, create the query, bind values,
 * step, then release. The exception is SelectData, which hands its open query to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System;

public class DBUtil<T>
{
	public static System.Text.StringBuilder strBuild = new System.Text.StringBuilder ();

	/// <summary>
	/// Builds one Column per public instance field, pairing its name, declared type and current
	/// value. The resulting order drives column order in every statement, and the first entry
	/// serves as the lookup key in UpdateData and the keyed SelectData. A type with no public
	/// fields yields null.
	/// </summary>
	public static Column[] GetColumnsByType (T arg)
	{
		FieldInfo[] fi = arg.GetType ().GetFields (BindingFlags.Instance |
		BindingFlags.Public);
		int temCount = fi.Length;

		if (fi == null || temCount < 1) {
			return null;
		}
		Column[] temRe = new Column[temCount];
		for (int i = 0; i < temCount; i++) {

			string strColumnName = fi [i].Name;//字段名字
			Type ColumnType = fi [i].FieldType;//字段类型
			object CloumnValue = fi [i].GetValue (arg);//字段值

			temRe [i] = new Column (ColumnType, strColumnName, CloumnValue);
		}
		return temRe;
	}

	/// <summary>
	/// The existing table is dropped before the field check, so a type with no public fields still
	/// loses its table and then returns false.
	/// </summary>
	public static bool CreateTable (ref SQLiteDB db, T arg)
	{
		SQLiteQuery query;
		Type type = arg.GetType ();
		string strTableName = type.Name;//表名

		string dropcommond = "DROP TABLE IF EXISTS " + strTableName + ";";
		query = new SQLiteQuery (db, dropcommond);
		query.Step ();
		query.Release ();

		Column[] columns = GetColumnsByType (arg);
		if (columns == null || columns.Length < 1) {
			Debug.Log ("Type is Wrong");
			return false;
		}
		
		string createcommad = queryCreateCommond (strTableName, columns);
		Debug.Log ("NowCreate:" + strTableName);
		strBuild.Length = 0;
		query = new SQLiteQuery (db, createcommad);
		if (query.IsError) {
			query.Release ();
			return false;
		}
		query.Step ();
		query.Release ();
		return true;
	}

	/// <summary>
	/// Indexes Columns[0], so at least one column is required. For table User with columns Id and
	/// Name, the result is "CREATE TABLE IF NOT EXISTS User(Id t1, Name t2);", where each t is that
	/// column's TableType.
	/// </summary>
	public static string queryCreateCommond (string TableName, Column[] Columns)
	{
		strBuild.Length = 0;
		strBuild.Append ("CREATE TABLE IF NOT EXISTS "+TableName+"(" + Columns [0].ColumnName + " " + Columns [0].TableType);
		for (int i=1; i<Columns.Length; i++) {
			strBuild.Append (", " + Columns [i].ColumnName + " " + Columns [i].TableType);

		}
		strBuild.Append (");");
		return strBuild.ToString ();

	}

	/// <summary>
	/// Results of the individual inserts are discarded, so one failed record does not stop the
	/// remaining ones.
	/// </summary>
	public static void ArrayInsertTable (ref SQLiteDB db, T[] Records)
	{
		for (int i=0; i<Records.Length; i++) {
			InsertTable (ref db, Records [i]);
		}
	}
	//直接传实例过来插入
	//如果表存在数据会覆盖更新


	public static bool UpdateData (ref SQLiteDB db, T Record)
	{

		SQLiteQuery query;


		// Acts as an upsert. It first selects rows whose first column equals the record's first
		// field value as text, updates if a row is found, and inserts all columns otherwise. The
		// update's WHERE uses the column flagged IsPrimaryKey, which need not be the first column.
		Type type = Record.GetType ();
		string strTableName = type.Name;//表名

		Column[] columns = GetColumnsByType (Record);

		if (columns == null || columns.Length < 1) {
			Util.LogError ("Type is Wrong", true);
			return false;
		}
		Util.Log ("Now SetDataToTable:" + strTableName + ",Key"+columns[0].ColumnName + "!!!", true, false, "<color=#ffffff>");
		string requestCommand = "SELECT * FROM " + strTableName + " WHERE "+columns[0].ColumnName+"=?;";

		query = new SQLiteQuery (db, requestCommand);
		if (!query.IsError) {
			query.Bind (Convert.ToString (columns[0].ColumnValue));
		}

		if (query.Step ()) {
			//Update
			query.Release ();

			Column primaryColumn=null;
			Column[] normalColumn=null;

			string updateCommand = queryUpdateCommand (strTableName, columns, ref normalColumn, ref primaryColumn);

			// The command string is already copied out, so the shared buffer can be reset here.
			strBuild.Length = 0;

			query = new SQLiteQuery (db, updateCommand);

			if (query.IsError) {
				query.Release ();
				Util.Log ("Update Table:" + strTableName + ",Key"+columns[0].ColumnName + " Fail!!!!!!!!!!!!!", true, false, "<color=#ffffff>");
				return false;
			}

			// Bind order must match queryUpdateCommand: non-key columns in SET order first, then
			// the key value for the WHERE placeholder.
			foreach (Column temcom in normalColumn) {
				BindColumnValue (query, temcom.ColumnValue);
			}
			if (primaryColumn!=null) {
				query.Bind (primaryColumn.ColumnValue.ToString());
			}
			query.Step ();
			query.Release ();
		} else {
			//Insert
			query.Release ();

			string temInsertCommand = queryInsertCommand (strTableName, columns);

			strBuild.Length = 0;

			query = new SQLiteQuery (db, temInsertCommand);

			if (query.IsError) {
				Util.Log ("Update Table:" + strTableName + ",Key"+columns[0].ColumnName + " Fail!!!!!!!!!!!!!", true, false, "<color=#ffffff>");
				query.Release ();
				return false;
			}
			foreach (Column temcom in columns) {
				BindColumnValue (query, temcom.ColumnValue);
			}
			query.Step ();
			query.Release ();
		}
		return true;
	}

	/// <summary>
	/// Binds each value by its declared field type. A null string becomes "", an int is bound as an
	/// int, byte[] as a blob, and any other type as its ToString text.
	/// </summary>
	public static bool InsertTable (ref SQLiteDB db, T Record)
	{
		SQLiteQuery query;
		Type type = Record.GetType ();
		string strTableName = type.Name;//表名

		Column[] columns = GetColumnsByType (Record);

		if (columns == null || columns.Length < 1) {
			Debug.LogError ("Type is Wrong");
			return false;
		}
		Debug.Log ("Now Insert:" + strTableName);
		string insertcommad = queryInsertCommand (strTableName, columns);
		strBuild.Length = 0;
		query = new SQLiteQuery (db, insertcommad);
		if (query.IsError) {
			Util.Log (strTableName+"is INSERT Fail", true, false, "<color=#ffffff>");
			query.Release ();
			return false;
		}
		foreach (Column temcom in columns) {

			if (temcom.ColumnType == typeof(string)) {
				query.Bind ((string)temcom.ColumnValue ?? "");

			} else if (temcom.ColumnType == typeof(int)) {

				query.Bind ((int)temcom.ColumnValue);
			} else if (temcom.ColumnType == typeof(byte[])) {
            
				query.Bind ((byte[])temcom.ColumnValue);
			} else {
              
				query.Bind (temcom.ColumnValue.ToString());
			}
		}
		query.Step ();
		query.Release ();
		return true;
	}

	/// <summary>
	/// One placeholder per column. For Id and Name on table User, the result is "INSERT INTO
	/// User(Id,Name) VALUES (?,?);".
	/// </summary>
	public static string queryInsertCommand (string TableName, Column[] column)
	{
		int columnCount = column.Length;

		strBuild.Length = 0;

		strBuild.Append ("INSERT INTO " + TableName + "(" + column [0].ColumnName);

		for (int i = 1; i < columnCount; i++) {
			strBuild.Append ("," + column [i].ColumnName);
		}
		strBuild.Append (") VALUES (?");

		for (int i = 1; i < columnCount; i++) {
			strBuild.Append (",?");

		}
		strBuild.Append (");");

		return strBuild.ToString ();
	}

	/// <summary>
	/// The query is returned after one Step, positioned on the first row. It is still returned when
	/// the table is empty, and the caller must Release it.
	/// </summary>
	public static SQLiteQuery SelectData (ref SQLiteDB db, T arg)
	{
		SQLiteQuery query;
		Type type = arg.GetType ();
		string strTableName = type.Name;//表名
		string requestCommand = "SELECT * FROM " + strTableName + ";";
		query = new SQLiteQuery (db, requestCommand);
		if (query.IsError) {
			query.Release ();
			return null;
		}
		query.Step ();
		return query;
	}

	/// <summary>
	/// Unlike the overload above, this one binds the key to the first column but does not Step. The
	/// caller must Step to read rows and then Release. A null key is bound as "".
	/// </summary>
	public static SQLiteQuery SelectData (ref SQLiteDB db, T arg, string strKey)
	{
		SQLiteQuery query;
		Type type = arg.GetType ();
		string strTableName = type.Name;//表名
		Column[] columns = GetColumnsByType (arg);
		if (columns == null || columns.Length < 1) {
			TestInfoOut.SetOutInfo ("Type is Wrong", false);
			Debug.LogError ("Type is Wrong");
			return null;
		}
		string requestCommand = "SELECT * FROM " + strTableName + " WHERE "+columns[0].ColumnName+"=?;";
		query = new SQLiteQuery (db, requestCommand);
		if (query.IsError) {
			query.Release ();
			return null;
		}
		query.Bind (strKey ?? "");
		return query;

	}

	/// <summary>
	/// Update only, with no insert fallback: if no row matches the key, nothing changes and it
	/// still returns true. Without a primary-key column the statement has no WHERE, so it applies
	/// to every row.
	/// </summary>
	public static bool UpdateTableAccordingId(ref SQLiteDB db, T arg){
		SQLiteQuery query;
		Type type = arg.GetType ();
		string strTableName = type.Name;//表名
		Column[] columns = GetColumnsByType (arg);
		if (columns == null || columns.Length < 1) {
			Debug.Log ("Type is Wrong");
			return false;
		}
		Column primaryColumn=null;
		Column[] normalColumn=null;
		Debug.Log ("Now Insert:" + strTableName);
		string updateCommand = queryUpdateCommand (strTableName, columns,ref normalColumn, ref primaryColumn);
		strBuild.Length = 0;
		query = new SQLiteQuery (db, updateCommand);
		if (query.IsError) {
			query.Release ();
			return false;
		}
		foreach (Column temcom in normalColumn) {
			BindColumnValue (query, temcom.ColumnValue);
		}
		if (primaryColumn!=null) {
			query.Bind (primaryColumn.ColumnValue.ToString());
		}

		query.Step ();
		query.Release ();
		return true;
	}
		
	//----USER:STRING=?,COUNTRY=?,USERID=? WHERE ID=?
	public static string queryUpdateCommand (string TableName, Column[] Columns,ref Column[] normal,ref Column key)
	{
		 // Indexes normal[0], so at least one non-key column is needed. With Id as key plus Name
		 // and Country, the result is "UPDATE User SET Name = ? ,Country = ? WHERE Id=?;".
		 normal = GetNormalColumn(Columns);
		strBuild.Length = 0;

		strBuild.Append ("UPDATE "+TableName+" SET "+normal[0].ColumnName+" = ? ");
		for (int i = 1; i < normal.Length; i++) {

			strBuild.Append ("," + normal [i].ColumnName+" = ? ");
		}
		key = GetPrimaryColumn (Columns);
		if (key!=null){
			strBuild.Append ("WHERE "+key.ColumnName+"=?;");
		}
		return strBuild.ToString ();
	}

	/// <summary>
	/// Returns the first column flagged as primary key; any later flagged column is ignored.
	/// </summary>
	static Column GetPrimaryColumn(Column[] Columns){
		foreach (var temcolumn in Columns) {
			if (temcolumn.IsPrimaryKey==true){
				return temcolumn;
			}
		}
		return null;
	}
	static Column[] GetNormalColumn(Column[] Columns){
		System.Collections.Generic.List<Column> normalColumn = new System.Collections.Generic.List<Column> ();
		for (int i = 0; i < Columns.Length; i++) {
			if (Columns [i].IsPrimaryKey == false) {
				normalColumn.Add (Columns [i]);
			}
		}
		return normalColumn.ToArray ();
	}

	/// <summary>
	/// Only byte[] is bound as a blob; every other value, ints included, is bound as text, and null
	/// is bound as "".
	/// </summary>
	static void BindColumnValue(SQLiteQuery query, object value){
		if (value is byte[]) {
			query.Bind ((byte[])value);
		} else {
			query.Bind (value == null ? "" : value.ToString());
		}
	}



}
