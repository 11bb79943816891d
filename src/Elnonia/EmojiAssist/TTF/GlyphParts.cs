/*
 * The pieces glyph outlines are made of: a point in font units with its on-curve or off-curve
 * kind, and a composite glyph's reference to another glyph placed at an offset.
 */
namespace Elnonia.EmojiAssist.TTF {
	/// <summary>
	/// An off-curve point is a quadratic control point between its on-curve neighbours.
	/// </summary>
	public enum PointType
	{
		OnCurve,
		OffCurve
	}

	public struct Point
	{
		public int X;
		public int Y;
		public PointType Type;
	}

	public class Subglyph
	{
		public int Index;
		public int OffsetX;
		public int OffsetY;
		public ushort Flags;
	}
}
