/*
 * Parses a colour bitmap location table (CBLC, laid out like EBLC) into one BitmapSizeTable per
 * strike. Each strike lists index subtables; each covers an inclusive glyph range and says where
 * in the CBDT table that range's images start. Only index format 1 (32-bit offsets) is read into
 * offsets; other formats keep their header with no EBLC_IndexSubElem.
 */
using System.Collections.Generic;
using System.IO;

namespace Elnonia.EmojiAssist.TTF {
	/// <summary>
	/// Base of the per-format offset holders that follow an index subtable's header.
	/// </summary>
	public abstract class EBLC_IndexSubElem
	{
	}

	public class BitmapSizeTable
	{
		public EBLC_IndexSubTableArrayElement[] indexSubtableArray;
	}

	public class CblcTable
	{
		public ushort majorVersion;
		public ushort minorVersion;
		public List<BitmapSizeTable> bmstList = new List<BitmapSizeTable>();

		/// <summary>
		/// Returns null when the font has no CBLC table.
		/// </summary>
		public static CblcTable Read(BinaryReader reader, TableRecord[] tables)
		{
			if (!SfntTables.SeekToTable(reader, tables, FourCC.CBLC, false))
			{
				return null;
			}
			// Every offset in the size records is counted from the start of the table.
			uint tableStart = (uint)reader.GetPosition();

			var tbl = new CblcTable();
			tbl.majorVersion = reader.ReadUInt16BE();
			tbl.minorVersion = reader.ReadUInt16BE();
			uint numSizes = reader.ReadUInt32BE();

			// Each BitmapSize record is 48 bytes: four 32-bit fields, two 12-byte line metrics,
			// then the glyph range and ppem/bit depth/flags bytes, which the caller does not use.
			var arrayOffsets = new uint[numSizes];
			var arrayCounts = new uint[numSizes];
			for (uint i = 0; i < numSizes; i++)
			{
				reader.Seek(tableStart + 8 + i * 48);
				arrayOffsets[i] = reader.ReadUInt32BE();
				reader.ReadUInt32BE(); // indexTablesSize
				arrayCounts[i] = reader.ReadUInt32BE();
			}

			for (uint i = 0; i < numSizes; i++)
			{
				uint arrayStart = tableStart + arrayOffsets[i];
				var bmst = new BitmapSizeTable();
				bmst.indexSubtableArray = new EBLC_IndexSubTableArrayElement[arrayCounts[i]];
				for (uint j = 0; j < arrayCounts[i]; j++)
				{
					reader.Seek(arrayStart + j * 8);
					var elem = new EBLC_IndexSubTableArrayElement();
					elem.firstGlyphIndex = reader.ReadUInt16BE();
					elem.lastGlyphIndex = reader.ReadUInt16BE();
					elem.additionalOffset = reader.ReadUInt32BE();

					// The subtable itself sits at the array start plus additionalOffset.
					reader.Seek(arrayStart + elem.additionalOffset);
					var hdr = new EBLC_IndexSubHeader();
					hdr.indexFormat = reader.ReadUInt16BE();
					hdr.imageFormat = reader.ReadUInt16BE();
					hdr.imageDataOffset = reader.ReadUInt32BE();
					elem.indexSubHeader = hdr;

					if (hdr.indexFormat == 1)
					{
						var f1 = new EBLC_IndexSubElem_Format1();
						f1.offsetArray = new uint[elem.lastGlyphIndex - elem.firstGlyphIndex + 2];
						for (int k = 0; k < f1.offsetArray.Length; k++)
						{
							f1.offsetArray[k] = reader.ReadUInt32BE();
						}
						elem.indexSubElem = f1;
					}
					bmst.indexSubtableArray[j] = elem;
				}
				tbl.bmstList.Add(bmst);
			}
			return tbl;
		}
	}
}
