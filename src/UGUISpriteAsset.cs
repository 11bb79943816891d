/*
 * Serialized sprite-atlas data: one texture and, for each sprite, its ID, name, texture rect,
 * pivot and Sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class SpriteAssetInfor
{
	//序号
	public int ID;
	//名字
	public string name;
	//纹理位置
	public Rect rect;
	//锚点
	public Vector2 pivot;
	public Sprite sprite;
}

public class UGUISpriteAsset : ScriptableObject
{
	//纹理文件
	public Texture texSource;
	//信息列表
	public List<SpriteAssetInfor> listSpriteAssetInfor;
}
