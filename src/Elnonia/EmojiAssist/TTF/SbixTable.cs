/*
 * Parses a font's sbix table into a list of strikes, each holding per-glyph offsets, and reads one
 * glyph's embedded image bytes from the reader. Read must run first to fill the strikes; GetBytes
 * then asks them in turn until one returns data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

namespace Elnonia.EmojiAssist.TTF
{
	public class SbixTable
	{
		public ushort version;
		public ushort flags;
		public uint numStrikes;
		public uint[] strikesOffsets;
        
        public List<Strike> strikes = new List<Strike>();

		public class Strike
		{
			public ushort ppem;
			public ushort resolution;
			public uint[] glyphDataOffset;
            public int strike_dataOff;
			
			/// <summary>
			/// The offset array holds one more entry than there are glyphs, so a glyph's length is
			/// the next offset minus its own, e.g. 100 and 1300 give 1200 bytes.
			/// </summary>
			public int GetGlyphDataLen(int glyphID)
			{
				uint len = glyphDataOffset[glyphID + 1] - glyphDataOffset[glyphID];
				return (int)len;
			}
            public byte[] Read(BinaryReader reader, int glyph_id)
            {

                if(this.glyphDataOffset.Length <= glyph_id) { Debug.LogError("glyphid doesn't exist"); }
                uint offs = this.glyphDataOffset[glyph_id];
                int size = this.GetGlyphDataLen(glyph_id);
                if (size == 0)
                    return new byte[0];


                
                if (offs <= 0)
                    throw new Exception("invalid offset");
                
                // Glyph offsets are relative to the strike start. Each glyph record opens with two
                // 16-bit origin values and a four-byte graphic type before the image.
                long data_offset = this.strike_dataOff + offs;
                reader.Seek((uint)data_offset);
                short originOffsetX = reader.ReadInt16BE();
                short originOffsetY = reader.ReadInt16BE();
                uint t = reader.ReadUInt32();
                if (t != (uint)FourCC.png_)
                    throw new Exception("unknown graphics type :" + new FourCC(t).ToString());
                
                // Those 8 header bytes are dropped from the length, so 1200 becomes 1192 image
                // bytes.
                size -= 8;
                var bytes = reader.ReadBytes(size);

                return bytes;
            }
        }
        
		public static SbixTable Read(BinaryReader reader, TableRecord[] tables, BaseGlyph[] glyphs)
		{
			if(!SfntTables.SeekToTable(reader, tables, FourCC.sbix, false))
			{
				return null;
			}
			int numGlyphs = glyphs.Length;

			// Strike offsets are relative to this position, the start of the sbix table.
			int sbix_tableStartOffset = reader.GetPosition();

			SbixTable tbl = new SbixTable();

			tbl.version = reader.ReadUInt16BE();
			
			tbl.flags = reader.ReadUInt16BE();

			tbl.numStrikes = reader.ReadUInt32BE();

            tbl.strikesOffsets = new uint[tbl.numStrikes];
            for (int i = 0; i < (long)tbl.numStrikes; i++)
            {
                uint startofs = reader.ReadUInt32BE();
                tbl.strikesOffsets[i] = startofs;
            }

			for (int i = 0; i < (long)tbl.numStrikes; i++)
			{
				uint startofs = tbl.strikesOffsets[i];
				long pos = sbix_tableStartOffset + startofs;
                
				reader.Seek((uint)pos);


				Strike strike = new Strike();

				strike.ppem = reader.ReadUInt16BE();
                strike.resolution = reader.ReadUInt16BE();
                strike.strike_dataOff = (int)pos;

				// numGlyphs + 1 offsets are read so that the final glyph also has an end bound for
				// GetGlyphDataLen.
				strike.glyphDataOffset = new uint[numGlyphs + 1];
				for (int j = 0; j <= numGlyphs; j++)
				{
					uint ofs = reader.ReadUInt32BE();

					strike.glyphDataOffset[j] = ofs;

				}
				tbl.strikes.Add(strike);
				
			}

            return tbl;
		}

        public byte[] GetBytes(BinaryReader reader, int glyph_id, bool highrez = false)
        {
            if (highrez)
            {
                // Tries strikes from last to first; if none yields data, the forward loop below
                // reads them all again. Exceptions thrown by Strike.Read are not caught, so only a
                // null or empty result moves the search on to another strike.
                for(var i = strikes.Count - 1; i >= 0; i--)
                {
                    var strike = strikes[i];
                    var bytes = strike.Read(reader, glyph_id);
                    if (bytes != null && bytes.Length > 0) return bytes;
                }
                
            }

            foreach (var strike in strikes)
            {
                var bytes = strike.Read(reader, glyph_id);
                if (bytes != null && bytes.Length > 0) return bytes;
            }
            Debug.LogError("could not determine the bytes of a glyph : " + glyph_id);
            return null;
        }

    }
}
