/*
 * Plain vertex records, each holding a position and a texture coordinate, grouped as the four
 * corners of a quad.
 */
using UnityEngine;
internal class V3F_T2F
{
	public Vector3 vertices = new Vector3 ();
	public Vector2 texCoords = new Vector2 ();
}

internal class V3F_T2F_Quad
{
	public V3F_T2F tl = new V3F_T2F ();
	public V3F_T2F bl = new V3F_T2F ();
	public V3F_T2F tr = new V3F_T2F ();
	public V3F_T2F br = new V3F_T2F ();
}
