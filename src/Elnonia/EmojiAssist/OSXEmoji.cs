/*
 * Reads the system Apple Color Emoji font on macOS and turns a character's bitmap glyph into a
 * Unity texture. The font is parsed once on first use and kept in a static field. Each texture is
 * cached by code point, so later calls for the same character return the same Texture2D.
 */
using UnityEngine;
using System.IO;
using Elnonia.EmojiAssist.TTF;

namespace Elnonia.EmojiAssist
{
    /// <summary>
    /// Apple emoji font loader for OSX editor and OSX builds
    /// </summary>
    public class OSXEmoji
    {
        static TTFFont font;

        // cache key/value of a unicode character to a unity texture
        static System.Collections.Generic.Dictionary<int, Texture2D> fontTextures = new System.Collections.Generic.Dictionary<int, Texture2D>();

        /// <summary>
        /// Gets the glyph for a character from the system Apple Color Emoji font.
        /// </summary>
        /// <param name="ch">Ch.</param>
        /// <param name="height">Height.</param>
        public static Texture2D GetGlyphForChar(string ch, int height = 0) {
            // Only the first code point of ch is used. For example, the surrogate pair for U+1F600
            // gives the key 128512, and any modifiers after it are ignored.
            int key = char.ConvertToUtf32(ch, 0);
            if (fontTextures.ContainsKey(key)) {
                return fontTextures[key];
            }

            if (font == null) {
                string path = "/System/Library/Fonts/Apple Color Emoji.ttf";
                if (!File.Exists(path)) {
                    Debug.LogError("Error cannot find OSX Emoji font at path : " + path);
                }
                font = TTFFont.Read(path);
            }
            // The code point maps to a glyph index, and that glyph's sbix entry holds the embedded
            // PNG bitmap.
            int glyphIndex = font.charMap.Lookup(new CodePoint(key));
            BaseGlyph baseGlyph = font.glyphs[glyphIndex];
            byte[] png = font.sbix.GetBytes(font.reader, glyphIndex, true);

            // LoadImage resizes the texture to the PNG's own dimensions, so the 2x2 size is only a
            // placeholder.
            var tex = new Texture2D(2, 2);
            tex.LoadImage(png);
            tex.Apply();

            fontTextures.Add(key, tex);
            return fontTextures[key];
        }
    }
}
