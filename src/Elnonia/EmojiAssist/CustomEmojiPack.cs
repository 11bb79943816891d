/*
 * Turns an emoji character into a texture, taken either from a colour font file or, when no file
 * is given, from images loaded as resources. The font path goes into a static field that is read
 * only while no font has been parsed, so the first file used serves every later call. Font bitmaps
 * come from the sbix table if there is one, otherwise from the CBLC index and CBDT data. Decoded
 * textures are cached by code point.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Elnonia.EmojiAssist.TTF;

namespace Elnonia.EmojiAssist
{
    public class CustomEmojiPack
    {
        public static TTFFont font;
        /// <summary>
        /// Keyed only by code point, not by font file, so entries from one font are still returned
        /// after the path changes.
        /// </summary>
        public static Dictionary<int, Texture2D> fontTextures = new Dictionary<int, Texture2D>();
        static string filePath;

        static Texture2D _GetGlyphForChar_TTF(string ch)
        {
            int charCode = char.ConvertToUtf32(ch, 0);

            if (fontTextures.ContainsKey(charCode)) { return fontTextures[charCode]; }


            if (font == null)
            {
                font = TTFFont.Read(filePath);
                font.Analyze();
            }

            
            int glyphIndex = (int)font.charMap.Lookup(new CodePoint(charCode));
            byte[] bytes = null;
            
            // When the font has sbix, its strikes are searched from last to first for this glyph.
            // A null or empty result is only logged here and still reaches the texture step below.
            if (font.sbix != null)
            {
                var gl = font.glyphs[glyphIndex];
                bytes = font.sbix.GetBytes(font.reader, glyphIndex, true);
                if(bytes == null || bytes.Length == 0)  Debug.Log("bytes is null");
            }
            else if (font.cblc != null)
            {
                if(font.cblc.bmstList.Count != 0)
                {
                    // Only the first bitmap size table is consulted. Each of its index subtables
                    // covers an inclusive glyph range, and gidx is this glyph's position within
                    // the matching range.
                    BitmapSizeTable bmst = font.cblc.bmstList[0];
                    foreach(var ist in bmst.indexSubtableArray)
                    {
                        if(glyphIndex >= ist.firstGlyphIndex && glyphIndex <= ist.lastGlyphIndex)
                        {
                            int gidx = glyphIndex - ist.firstGlyphIndex;
                            var hdr = ist.indexSubHeader;
                            var fmt1 = ist.indexSubElem as EBLC_IndexSubElem_Format1;
                            if (fmt1 == null) { Debug.LogError("unsupported index format"); break; }
                            var offs = fmt1.offsetArray[gidx];
                            uint base_offs = hdr.imageDataOffset;
                            BinaryReader reader = font.reader;
                            if (hdr.imageFormat == 17)
                            {
                                
                                SfntTables.SeekToTable(reader, font.tables, FourCC.CBDT, true);
                                int start_pos = reader.GetPosition();
                                // Image offsets are relative to the CBDT table start plus the
                                // subtable's image data offset; for example, a table at 5000, an
                                // imageDataOffset of 200 and offs 40 give 5240.
                                long pos = start_pos + base_offs + offs;
                                Debug.Log("Seeking to final position : " + pos);
                                reader.Seek((uint)pos);

                                // The format-17 branch reads small metrics, then a big-endian
                                // 32-bit length, then that many image bytes; the metrics are only
                                // logged.
                                SmallGlyphMetrics gm = new SmallGlyphMetrics()
                                {
                                    height = reader.ReadByte(),
                                    width = reader.ReadByte(),
                                    BearingX = (char)reader.ReadSByte(),
                                    BearingY = (char)reader.ReadSByte(),
                                    Advance = reader.ReadByte()
                                };
                                Debug.Log("height / width = " + gm.height + " , " + gm.width);
                                Debug.Log("bearx / beary = " + (int)gm.BearingX + " , " + (int)gm.BearingY);
                                Debug.Log("Advance = " + gm.Advance);
                                uint dataLen = reader.ReadUInt32BE();
                                Debug.Log("dataLen = " + dataLen);
                                bytes = reader.ReadBytes((int)dataLen);
                            }
                            else
                            {
                                Debug.LogError("unsupported dataformat : " + hdr.imageFormat);
                            }
                            // The loop stops at the first subtable whose range holds the glyph,
                            // even when that subtable's format is not supported.
                            break;
                        }
                    }
                }
            }

            var tex = new Texture2D(2, 2);
            if (bytes != null && bytes.Length != 0) tex.LoadImage(bytes);
            tex.Apply();

            // Failed reads are not cached, so the next call for this character reads the font
            // again.
            if(bytes == null || bytes.Length == 0) return tex;
            fontTextures.Add(charCode, tex);

            return fontTextures[charCode];
        }
		
        static Texture2D _GetGlyphForChar_IMG(string ch)
        {
            var codepoints = ch.AsCodePoints().ToArray();
            if(codepoints.Length == 0)
            {
                Debug.LogError("Error getting codepoint in character string");
                return null;
            }
            // Resource names are the lowercase hex of up to two code points joined by a dash, e.g.
            // 0x1F1EF and 0x1F1F5 give Emoji/1f1ef-1f1f5. Any further code points are ignored.
            string path = "Emoji/" + codepoints[0].ToString("X").ToLower();
            if(codepoints.Length > 1) path += "-" + codepoints[1].ToString("X").ToLower();

            var tex = Resources.Load(path, typeof(Texture2D)) as Texture2D;
            if(tex == null)
            {
                Debug.LogError("tex is null when loading from path = " + path);
            }
            return tex;
        }

        public static Texture2D GetGlyphForChar (string ch, string ttfFile)
		{
            if (!string.IsNullOrEmpty(ttfFile))
            {
                // An Assets/ prefix is rewritten into the absolute data path. A missing file is
                // only logged, and the read still goes ahead.
                string path = ttfFile.StartsWith("Assets/") ? Application.dataPath + "/" + ttfFile.Substring("Assets/".Length) : ttfFile;
                filePath = path;
                if (!File.Exists(filePath)) { Debug.LogError("filePath = " + filePath + " doesnt exist"); }
                return _GetGlyphForChar_TTF(ch);
            }
            else
            {
                return _GetGlyphForChar_IMG(ch);
            }
            
        }
    }
}
