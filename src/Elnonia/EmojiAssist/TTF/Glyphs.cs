/*
 * Holds parsed glyph data: a shared base with instruction bytes and a bounding box, a simple glyph
 * with outline points and contour endpoints, a composite glyph made of subglyphs, and a positioned
 * point type.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Elnonia.EmojiAssist.TTF {
	// --------------------------------
	// Glyphs

	public abstract class BaseGlyph
	{
		public byte[] Instructions;

		public int MinX;
		public int MinY;
		public int MaxX;
		public int MaxY;
	}

	public class SimpleGlyph : BaseGlyph
	{
		public Point[] Points;
		public int[] ContourEndpoints;
	}

	public struct PointF {
		public Vector2 P;
		public PointType Type;

		public PointF(Vector2 position, PointType type) {
			P = position;
			Type = type;
		}

		/// <summary>
		/// Returns a moved copy that keeps Type; the receiver, being a struct, stays unchanged.
		/// </summary>
		public PointF Offset(Vector2 offset) {
			return new PointF(P + offset, Type);
		}

		public override string ToString() {
			return "{" + P + "} ({" + Type + "})";
		}

		/// <summary>
		/// The conversion keeps only the position and drops Type.
		/// </summary>
		public static implicit operator Vector2(PointF p) {
			return p.P;
		}
	}

	internal class CompositeGlyph : BaseGlyph
	{
		public Subglyph[] Subglyphs;
	}
}
