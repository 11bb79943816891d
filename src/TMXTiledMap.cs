/*
 * The staggered tile map under the world map's background: its size in tiles and the size of one
 * tile, and the tile layer that turns tile coordinates into map positions. Odd rows are shifted
 * half a tile to the left of even rows, as ScrollView4Map.StaggeredCoordForPosition reads them; row 0 is the top.
 */
using UnityEngine;

public struct Size
{
	public float width;
	public float height;

	public Size(float width, float height)
	{
		this.width = width;
		this.height = height;
	}
}

public class TMXTiledMap : MonoBehaviour
{
	public Size _mapSize = new Size(512, 512);
	public Size _tileSize = new Size(256, 128);
	TMXLayer layer;

	public TMXLayer getLayer(string name)
	{
		if (layer == null)
			layer = new TMXLayer(name, this);
		return layer.name == name ? layer : null;
	}
}

public class TMXLayer
{
	public string name;
	TMXTiledMap map;

	public TMXLayer(string name, TMXTiledMap map)
	{
		this.name = name;
		this.map = map;
	}

	/// <summary>The bottom-left corner of a tile in map coordinates.</summary>
	public Vector2 getPositionAt(ref Vector2 tileCoord)
	{
		Size tile = map._tileSize;
		float x = tileCoord.x * tile.width - (((int)tileCoord.y & 1) == 1 ? tile.width / 2 : 0);
		float y = (map._mapSize.height - tileCoord.y - 1) * tile.height / 2;
		return new Vector2(x, y);
	}

	/// <summary>Where the ray meets the XY plane of the transform, in its local coordinates.</summary>
	public static Vector2 RayCrossWithPlaneXY(Ray ray, Transform plane)
	{
		Vector3 normal = plane.forward;
		float d = Vector3.Dot(normal, ray.direction);
		if (Mathf.Abs(d) < 1e-6f)
			return Vector2.zero;
		float t = Vector3.Dot(normal, plane.position - ray.origin) / d;
		return plane.InverseTransformPoint(ray.GetPoint(t));
	}
}
