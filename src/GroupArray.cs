/*
 * A group of objects shown together when its flag is chosen, with the Lua callback to call then
 * (on the panel's module when panel is set, else global).
 */
using UnityEngine;

[System.Serializable]
public class GroupArray
{
	public string group_flag;
	public GameObject[] group_obj;
	public string call_back;
	public Transform panel;
}

/// <summary>Labels the elements of an array field in the editor.</summary>
public class NamedArrayAttribute : PropertyAttribute
{
	public readonly string[] labels;

	public NamedArrayAttribute(string[] labels)
	{
		this.labels = labels;
	}
}

/// <summary>A list row prefab chosen by its key.</summary>
[System.Serializable]
public class default_prefab
{
	public string key;
	public Transform prefab;
}
