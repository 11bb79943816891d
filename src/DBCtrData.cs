/*
 * Plain data holders with no behavior of their own: a request record carrying query strings, a
 * key, raw bytes, flags and two callbacks, plus a name-and-bytes pair and version tables keyed by
 * string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class DBCtrData
{
	public bool bSucces;
	public bool bNeedDeCompress;
	public DBCtrlType nCtrType;
	public string strQuery1;
	public string strQuery2;
	public string strQuery3;
	public string strKey;
	public byte [] ByteData ;
	public Action<DBCtrData> act1;
	public Action<AssetBundle> act2;

}

public class AssertData{
	public string ABName;
	public byte[] ABData;
}
public class VersionData
{
	public int nFileVerSion;
	public List<List<string>> FileGroup;
	public Dictionary<string,int> FileVersion;
}

public class LocalVerSionData
{
	public byte[] FileVersion;
}
