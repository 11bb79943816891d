/*
 * One public field of a record as DBUtil maps it to a table column: its name, C# type and value,
 * the SQLite type it is stored as, and whether it is the ID key that updates select by.
 */
using System;

public class Column
{
	public Type ColumnType;
	public string ColumnName;
	public object ColumnValue;

	public Column(Type type, string name, object value)
	{
		ColumnType = type;
		ColumnName = name;
		ColumnValue = value;
	}

	public string TableType
	{
		get
		{
			if (ColumnType == typeof(int) || ColumnType == typeof(long) || ColumnType == typeof(short) || ColumnType == typeof(bool))
				return "INTEGER";
			if (ColumnType == typeof(float) || ColumnType == typeof(double))
				return "REAL";
			if (ColumnType == typeof(byte[]))
				return "BLOB";
			return "TEXT";
		}
	}

	public bool IsPrimaryKey
	{
		get { return string.Equals(ColumnName, "ID", StringComparison.OrdinalIgnoreCase); }
	}
}
