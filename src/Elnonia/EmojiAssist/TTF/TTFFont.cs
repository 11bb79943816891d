/*
 * An opened sfnt font file: Read parses the table directory, the glyph count from maxp, the
 * cmap and any sbix table, and keeps the file open in reader so bitmap glyphs can be read later.
 * Analyze adds the CBLC bitmap index used by CBDT colour fonts. Glyph outlines are not parsed:
 * glyphs only holds one empty entry per glyph so its length is the font's glyph count.
 */
using System;
using System.IO;
using UnityEngine;

namespace Elnonia.EmojiAssist.TTF {
	public class TTFFont
	{
		public BinaryReader reader;
		public TableRecord[] tables;
		public CharacterMap charMap;
		public BaseGlyph[] glyphs;
		public SbixTable sbix;
		/// <summary>
		/// Stays null until Analyze runs, and after it when the font has no CBLC table.
		/// </summary>
		public CblcTable cblc;

		/// <summary>
		/// Returns null when the file is missing, is not a TrueType/OpenType font, or lacks a
		/// maxp table or a Unicode cmap subtable in format 4 or 12.
		/// </summary>
		public static TTFFont Read(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}
			BinaryReader reader = null;
			try
			{
				reader = new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read));
				var font = new TTFFont();
				font.reader = reader;
				font.tables = SfntTables.ReadTableDirectory(reader);

				// maxp starts with a 32-bit version, then numGlyphs.
				SfntTables.SeekToTable(reader, font.tables, FourCC.Maxp, true);
				reader.ReadUInt32BE();
				int numGlyphs = reader.ReadUInt16BE();
				font.glyphs = new BaseGlyph[numGlyphs];
				for (int i = 0; i < numGlyphs; i++)
				{
					font.glyphs[i] = new SimpleGlyph { Points = new Point[0], ContourEndpoints = new int[0] };
				}

				font.charMap = CharacterMap.Read(reader, font.tables);
				font.sbix = SbixTable.Read(reader, font.tables, font.glyphs);
				return font;
			}
			catch (Exception e)
			{
				Debug.LogError("cannot read font " + path + " : " + e.Message);
				if (reader != null) reader.Close();
				return null;
			}
		}

		/// <summary>
		/// Reads the CBLC table into cblc, replacing what an earlier call read.
		/// </summary>
		public void Analyze()
		{
			cblc = CblcTable.Read(reader, tables);
		}
	}
}
