// Stand-in for the Unity engine's UI: graphics that hold their colour, sprite, texture, material and text;
// a graphic made dirty (enabled, text set) has its mesh rebuilt after LateUpdate by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		Material mat;
		public virtual Material material { get { return mat ?? (mat = new Material((Shader)null)); } set { mat = value; } }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
		internal static readonly List<Graphic> dirty = new List<Graphic>();
		static readonly VertexHelper s_VertexHelper = new VertexHelper();

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		public virtual void SetVerticesDirty() { if (!dirty.Contains(this)) dirty.Add(this); }
		/// <summary>
		/// Layout and material dirtying do nothing in this stub, unlike Unity, which queues the
		/// graphic for layout and material rebuilds.
		/// </summary>
		public virtual void SetLayoutDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		/// <summary>
		/// This stub returns the point unchanged, unlike Unity, which snaps it to pixels on a
		/// pixel-perfect canvas.
		/// </summary>
		public Vector2 PixelAdjustPoint(Vector2 point) { return point; }
		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

		/// <summary>The canvas update: OnPopulateMesh on each dirty graphic that is active and enabled.</summary>
		internal static void RebuildDirty()
		{
			foreach (Graphic g in dirty.ToArray())
			{
				dirty.Remove(g);
				if (g == null || !g.IsActive()) continue;
				try { g.OnPopulateMesh(s_VertexHelper); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
		/// <summary>
		/// This stub sets color at once and ignores duration. Unity instead tweens the canvas
		/// renderer's colour and leaves color as it was.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
		public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1f;
		public bool fillClockwise = true;
		public int fillOrigin;
		public bool preserveAspect;
		public override Texture mainTexture { get { return sprite != null ? sprite.texture : null; } }
		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
		public override Texture mainTexture { get { return texture; } }
	}

	/// <summary>Holds the quads a graphic's OnPopulateMesh adds.</summary>
	public class VertexHelper
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		public int currentVertCount { get { return verts.Count; } }
		public void Clear() { verts.Clear(); }
		public void AddUIVertexQuad(UIVertex[] quad) { verts.AddRange(quad); }
	}
}
