// Plain stand-in support: the one recorder every SDK stand-in in this project writes to.
// Each call becomes "Type.Method arg1, arg2 …"; tests read SdkCalls.Log and may Clear it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class SdkCalls
{
	public static readonly List<string> Log = new List<string>();

	public static void Record(string typeAndMethod, params object[] args)
	{
		string line = args == null || args.Length == 0 ? typeAndMethod : typeAndMethod + " " + string.Join(", ", args.Select(Format));
		lock (Log) Log.Add(line);
	}

	public static void Clear() { lock (Log) Log.Clear(); }

	static string Format(object a)
	{
		if (a == null) return "null";
		if (a is string s) return s;
		if (a is IDictionary d)
		{
			var parts = new List<string>();
			for (IDictionaryEnumerator it = d.GetEnumerator(); it.MoveNext();) parts.Add(Format(it.Key) + "=" + Format(it.Value));
			return "{" + string.Join(", ", parts) + "}";
		}
		if (a is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
		if (a is double x && (double)(float)x == x) a = (float)x; // a float widened to double prints as the float
		return a is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : a.ToString();
	}
}
