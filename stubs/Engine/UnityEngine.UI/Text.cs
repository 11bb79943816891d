// Stand-in for the Unity engine's UI Text: holds its text and settings; sizes and the generator's layout come
// from one fixed-width glyph model.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public struct UICharInfo
	{
		public Vector2 cursorPos;
		public float charWidth;
	}

	public struct TextGenerationSettings
	{
		public Font font;
		public Color color;
		public int fontSize;
		public float lineSpacing;
		public float scaleFactor;
		public TextAnchor textAnchor;
		public Vector2 generationExtents;
		public Vector2 pivot;
	}

	/// <summary>
	/// Lays text out in pixels (units times scaleFactor): every char is a glyph half the font size wide and a
	/// line (fontSize * lineSpacing) high, lines split at '\n' and never wrapped, placed in the extents around
	/// the pivot by the anchor. Each char, '\n' included (zero wide), gets one quad (top-left, top-right,
	/// bottom-right, bottom-left) and one UICharInfo, and one more zero-wide quad ends the text, as in the engine.
	/// </summary>
	public class TextGenerator
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<UICharInfo> m_Chars = new List<UICharInfo>();
		public IList<UIVertex> verts { get { return m_Verts; } }
		public IList<UICharInfo> characters { get { return m_Chars; } }
		public int characterCount { get { return m_Chars.Count; } }

		public bool Populate(string str, TextGenerationSettings s)
		{
			m_Verts.Clear();
			m_Chars.Clear();
			float k = s.scaleFactor > 0 ? s.scaleFactor : 1f, w = s.fontSize * 0.5f * k, h = s.fontSize * s.lineSpacing * k;
			Vector2 ext = s.generationExtents * k;
			string[] lines = (str ?? "").Split('\n');
			int col = (int)s.textAnchor % 3, row = (int)s.textAnchor / 3;
			float top = (1 - s.pivot.y) * ext.y - (ext.y - lines.Length * h) * row * 0.5f;
			for (int l = 0; l < lines.Length; l++)
			{
				float x = -s.pivot.x * ext.x + (ext.x - lines[l].Length * w) * col * 0.5f, y = top - l * h;
				for (int c = 0; c <= lines[l].Length; c++)
				{
					float cw = c < lines[l].Length ? w : 0f;
					m_Chars.Add(new UICharInfo { cursorPos = new Vector2(x, y), charWidth = cw });
					m_Verts.Add(new UIVertex { position = new Vector3(x, y), color = s.color });
					m_Verts.Add(new UIVertex { position = new Vector3(x + cw, y), color = s.color });
					m_Verts.Add(new UIVertex { position = new Vector3(x + cw, y - h), color = s.color });
					m_Verts.Add(new UIVertex { position = new Vector3(x, y - h), color = s.color });
					x += cw;
				}
			}
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
		public bool resizeTextForBestFit;
		public TextAnchor alignment;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		protected bool m_DisableFontTextureRebuiltCallback;
		[NotCopied] TextGenerator m_TextCache;
		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; SetVerticesDirty(); } }
		// Every character is taken as half the font size wide, one line as the font size high.
		public virtual float preferredWidth { get { float w = 0; foreach (string l in m_Text.Split('\n')) w = Mathf.Max(w, l.Length * fontSize * 0.5f); return w; } }
		public virtual float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing; } }

		/// <summary>The layout of the last mesh rebuild (see TextGenerator).</summary>
		public TextGenerator cachedTextGenerator { get { return m_TextCache ?? (m_TextCache = new TextGenerator()); } }
		public float pixelsPerUnit { get { Canvas c = canvas; return c != null ? c.scaleFactor : 1f; } }
		public TextGenerationSettings GetGenerationSettings(Vector2 extents)
		{
			RectTransform rt = rectTransform;
			return new TextGenerationSettings
			{
				font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, scaleFactor = pixelsPerUnit,
				textAnchor = alignment, generationExtents = extents, pivot = rt != null ? rt.pivot : new Vector2(0.5f, 0.5f)
			};
		}
		public static Vector2 GetTextAnchorPivot(TextAnchor anchor) { int i = (int)anchor; return new Vector2(i % 3 * 0.5f, 1f - i / 3 * 0.5f); }

		/// <summary>Like the engine: nothing without a font; else the text's layout, less the end quad, in units.</summary>
		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			if (font == null) return;
			RectTransform rt = rectTransform;
			cachedTextGenerator.Populate(text, GetGenerationSettings(rt != null ? rt.rect.size : Vector2.zero));
			IList<UIVertex> verts = cachedTextGenerator.verts;
			float unitsPerPixel = 1 / pixelsPerUnit;
			var quad = new UIVertex[4];
			toFill.Clear();
			for (int i = 0; i < verts.Count - 4; i++)
			{
				quad[i & 3] = verts[i];
				quad[i & 3].position *= unitsPerPixel;
				if ((i & 3) == 3) toFill.AddUIVertexQuad(quad);
			}
		}
	}
}
