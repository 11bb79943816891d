/*
 * Plain containers for font header fields and for the tables that locate embedded bitmaps, with no
 * reading logic of their own. An array element covers a range of glyph indices; its sub-header's
 * index format decides which EBLC_IndexSubElem subtype holds that range's offsets.
 */
namespace Elnonia.EmojiAssist.TTF {
	public class OffsetTable {
		ulong ident;
		ulong checkSum;
		ulong offset;
		ulong length;
	}

	public class TCCHeader {
		string tag;
		int version;
		ulong numFonts;
		ulong[] OffsetTable;
	}

	public class SbitLineMetrics {
		public char ascender;
		public char descender;
		public byte widthMax;
		public char caretSlopeNumerator;
		public char caretSlopeDenominator;
		public char caretOffset;
		public char minOriginSB;
		public char minAdvanceSB;
		public char maxBeforeBL;
		public char minAfterBL;
		public char pad1;
		public char pad2;
	}

	public class EBLC_IndexSubTableArrayElement{
		//the sub table is for these glyphs
		public ushort firstGlyphIndex;
		/// <summary>
		/// The range is inclusive, so equal first and last indices cover a single glyph.
		/// </summary>
		public ushort lastGlyphIndex;
		public uint additionalOffset;
		
		public EBLC_IndexSubHeader indexSubHeader;
		public EBLC_IndexSubElem indexSubElem;
	}
	public class EBLC_IndexSubElem_Format1 : EBLC_IndexSubElem {
		/// <summary>
		/// In the EBLC/CBLC format a glyph's image runs from its entry to the next one, so this
		/// array holds one more entry than the glyph range has glyphs.
		/// </summary>
		public uint[] offsetArray;
	}
	public class EBLC_IndexSubHeader{
		public ushort indexFormat;//depending on indexFormat, different EBLC_IndexSubElem_FormatX structures
		public ushort imageFormat;//how the bitmaps are stored
		public uint imageDataOffset;//in effect to all offsets in the subtable
	}

	public class SmallGlyphMetrics{
		public byte height;
		public byte width;
		public char BearingX;
		public char BearingY;
		public byte Advance;
	}
	/// <summary>
	/// Unlike SmallGlyphMetrics, carries bearings and advance for both horizontal and vertical
	/// layout.
	/// </summary>
	public class BigGlyphMetrics{
		public byte height;
		public byte width;
		//horizontal
		public char horiBearingX;
		public char horiBearingY;
		public byte horiAdvance;
		//vertical
		public char vertBearingX;
		public char vertBearingY;
		public byte vertAdvance;
	}
}
