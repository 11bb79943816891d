/*
 * Reads the sfnt table directory and locates tables in it: a TableRecord gives each table's tag,
 * checksum, absolute offset and length, and SeekToTable moves the reader to the start of a table
 * by tag. A missing table is an error only when the caller says the table is required.
 */
using System;
using System.IO;

namespace Elnonia.EmojiAssist.TTF {
	public class TableRecord
	{
		public FourCC tag;
		public uint checkSum;
		/// <summary>
		/// Counted from the start of the file, so seeking to it needs no base.
		/// </summary>
		public uint offset;
		public uint length;
	}

	public static class SfntTables
	{
		/// <summary>
		/// Reads the offset table at the reader's position: the sfnt version, numTables and three
		/// search hints, then numTables records of 16 bytes. Only TrueType outlines (0x00010000 or
		/// 'true') and CFF outlines ('OTTO') are accepted; anything else throws.
		/// </summary>
		public static TableRecord[] ReadTableDirectory(BinaryReader reader)
		{
			// The version is read in file order like a tag, so 00 01 00 00 gives the FourCC value
			// 0x00000100.
			uint version = reader.ReadUInt32();
			if (version != 0x00000100u && version != (uint)FourCC.True && version != (uint)FourCC.Otto)
			{
				throw new Exception("not an sfnt font, version tag : " + new FourCC(version));
			}

			ushort numTables = reader.ReadUInt16BE();
			reader.Skip(6); // searchRange, entrySelector, rangeShift

			var tables = new TableRecord[numTables];
			for (int i = 0; i < numTables; i++)
			{
				// Tags are read little-endian, which puts their first character in FourCC's low
				// byte; the numeric fields are big-endian.
				var rec = new TableRecord();
				rec.tag = new FourCC(reader.ReadUInt32());
				rec.checkSum = reader.ReadUInt32BE();
				rec.offset = reader.ReadUInt32BE();
				rec.length = reader.ReadUInt32BE();
				tables[i] = rec;
			}
			return tables;
		}

		public static TableRecord FindTable(TableRecord[] tables, FourCC tag)
		{
			foreach (var rec in tables)
			{
				if ((uint)rec.tag == (uint)tag) return rec;
			}
			return null;
		}

		/// <summary>
		/// Moves the reader to the first byte of the table and returns true. When the font has no
		/// such table it returns false, or throws when required is set.
		/// </summary>
		public static bool SeekToTable(BinaryReader reader, TableRecord[] tables, FourCC tag, bool required)
		{
			var rec = FindTable(tables, tag);
			if (rec == null)
			{
				if (required) throw new Exception("font has no '" + tag + "' table");
				return false;
			}
			reader.Seek(rec.offset);
			return true;
		}
	}
}
