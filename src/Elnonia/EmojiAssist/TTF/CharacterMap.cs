/*
 * Maps Unicode code points to glyph indices through the font's cmap table. Of the Unicode
 * subtables it keeps the segmented full-range one (format 12) when there is one, else the BMP
 * segment mapping (format 4). A code point the subtable does not cover maps to glyph 0, the
 * missing glyph.
 */
using System;
using System.IO;

namespace Elnonia.EmojiAssist.TTF {
	public struct CodePoint
	{
		public readonly int Value;

		public CodePoint(int value)
		{
			Value = value;
		}
	}

	public class CharacterMap
	{
		int format;

		// format 4: parallel segment arrays sorted by endCode, and the glyph id array after them
		ushort[] endCode;
		ushort[] startCode;
		ushort[] idDelta;
		ushort[] idRangeOffset;
		ushort[] glyphIdArray;

		// format 12: groups sorted by start code
		uint[] groupStart;
		uint[] groupEnd;
		uint[] groupGlyph;

		/// <summary>
		/// Reads the cmap table; throws when the font has none or none of its Unicode subtables
		/// (platform 0, or Windows with encoding 1 or 10) is in format 4 or 12.
		/// </summary>
		public static CharacterMap Read(BinaryReader reader, TableRecord[] tables)
		{
			SfntTables.SeekToTable(reader, tables, FourCC.Cmap, true);
			uint cmapStart = (uint)reader.GetPosition();
			reader.ReadUInt16BE(); // version
			ushort numRecords = reader.ReadUInt16BE();

			uint best = 0;
			int bestFormat = 0;
			for (int i = 0; i < numRecords; i++)
			{
				reader.Seek(cmapStart + 4 + (uint)i * 8);
				ushort platformID = reader.ReadUInt16BE();
				ushort encodingID = reader.ReadUInt16BE();
				uint offset = reader.ReadUInt32BE();
				bool unicode = platformID == 0 || (platformID == 3 && (encodingID == 1 || encodingID == 10));
				if (!unicode) continue;

				reader.Seek(cmapStart + offset);
				ushort subFormat = reader.ReadUInt16BE();
				if ((subFormat == 12 && bestFormat != 12) || (subFormat == 4 && bestFormat == 0))
				{
					best = cmapStart + offset;
					bestFormat = subFormat;
				}
			}
			if (bestFormat == 0)
			{
				throw new Exception("cmap has no Unicode subtable in format 4 or 12");
			}

			var map = new CharacterMap();
			map.format = bestFormat;
			reader.Seek(best);
			if (bestFormat == 4)
			{
				reader.ReadUInt16BE(); // format
				ushort length = reader.ReadUInt16BE();
				reader.ReadUInt16BE(); // language
				int segCount = reader.ReadUInt16BE() / 2;
				reader.Skip(6); // searchRange, entrySelector, rangeShift
				map.endCode = ReadArray(reader, segCount);
				reader.ReadUInt16BE(); // reservedPad
				map.startCode = ReadArray(reader, segCount);
				map.idDelta = ReadArray(reader, segCount);
				map.idRangeOffset = ReadArray(reader, segCount);
				// The glyph id array fills the rest of the subtable: 16 header bytes and four
				// arrays of segCount entries come before it.
				int rest = (length - 16 - segCount * 8) / 2;
				map.glyphIdArray = ReadArray(reader, Math.Max(rest, 0));
			}
			else
			{
				reader.Skip(12); // format, reserved, length, language
				uint numGroups = reader.ReadUInt32BE();
				map.groupStart = new uint[numGroups];
				map.groupEnd = new uint[numGroups];
				map.groupGlyph = new uint[numGroups];
				for (uint i = 0; i < numGroups; i++)
				{
					map.groupStart[i] = reader.ReadUInt32BE();
					map.groupEnd[i] = reader.ReadUInt32BE();
					map.groupGlyph[i] = reader.ReadUInt32BE();
				}
			}
			return map;
		}

		static ushort[] ReadArray(BinaryReader reader, int count)
		{
			var arr = new ushort[count];
			for (int i = 0; i < count; i++)
			{
				arr[i] = reader.ReadUInt16BE();
			}
			return arr;
		}

		public int Lookup(CodePoint codePoint)
		{
			int c = codePoint.Value;
			if (c < 0) return 0;
			return format == 4 ? LookupFormat4(c) : LookupFormat12((uint)c);
		}

		int LookupFormat4(int c)
		{
			if (c > 0xFFFF) return 0;
			// The first segment whose endCode is at or above c is the only one that can hold it.
			int lo = 0, hi = endCode.Length - 1, seg = -1;
			while (lo <= hi)
			{
				int mid = (lo + hi) / 2;
				if (endCode[mid] >= c) { seg = mid; hi = mid - 1; }
				else lo = mid + 1;
			}
			if (seg < 0 || startCode[seg] > c) return 0;

			if (idRangeOffset[seg] == 0)
			{
				return (c + idDelta[seg]) & 0xFFFF;
			}
			// idRangeOffset is a byte distance from its own entry into the glyph id array, which
			// directly follows the idRangeOffset array; so entry seg plus offset/2 words, minus
			// the segCount - seg entries left in idRangeOffset, indexes glyphIdArray.
			int idx = idRangeOffset[seg] / 2 + (c - startCode[seg]) - (endCode.Length - seg);
			if (idx < 0 || idx >= glyphIdArray.Length) return 0;
			int glyph = glyphIdArray[idx];
			return glyph == 0 ? 0 : (glyph + idDelta[seg]) & 0xFFFF;
		}

		int LookupFormat12(uint c)
		{
			int lo = 0, hi = groupStart.Length - 1;
			while (lo <= hi)
			{
				int mid = (lo + hi) / 2;
				if (c < groupStart[mid]) hi = mid - 1;
				else if (c > groupEnd[mid]) lo = mid + 1;
				else return (int)(groupGlyph[mid] + (c - groupStart[mid]));
			}
			return 0;
		}
	}
}
