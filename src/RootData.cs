/*
 * Holds plain public data on a GameObject: position, ID, type, status and level values, a long
 * cooldown, two byte flags, and a serializable list of RectTransform and Image pairs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RootData : MonoBehaviour {

	public int nPos = 0;
	public ushort nBuildID = 0;
	public ushort nBuildType = 0;
	public ushort nBuildStatus = 0;
	public ushort nLv = 0;
	public long CdTime = 0;
	public byte bonus = 0;
	public byte chest = 0;
	public List<NodeData> DataList = new List<NodeData>();
	[System.Serializable]
	public class NodeData
	{
		public RectTransform BuildRect;
		public Image BuildPic;
	}
}
