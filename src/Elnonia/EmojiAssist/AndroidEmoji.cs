/*
 * Turns the first code point of a string into a texture decoded from the colour bitmap of the
 * device's system emoji font. It reads the font once into a static field and caches each decoded
 * texture by code point in a static dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

using Elnonia.EmojiAssist.TTF;

namespace  Elnonia.EmojiAssist
{
	public class AndroidEmoji
	{
        static TTFFont font;
        static Dictionary<int,Texture2D> fontTextures = new Dictionary<int, Texture2D>(); 

        public static Texture2D GetGlyphForChar (string ch, int height = 0)
		{ 
			int charCode = char.ConvertToUtf32 (ch, 0);

            if (fontTextures.ContainsKey(charCode)) { return fontTextures[charCode]; }


            if (font == null) { font = TTFFont.Read("/system/fonts/NotoColorEmoji.ttf"); }
            // If the read fails, a 2x2 white texture is returned without being cached, and the
            // next uncached call tries to read the font again.
            if (font == null)
            {
                Debug.LogError("Error loading Emoji font!!");
                Texture2D tx = new Texture2D(2, 2);
                tx.SetPixels(new Color[] { Color.white, Color.white, Color.white, Color.white });
                tx.Apply();
                return tx;
            }
            int glyphIndex = (int)font.charMap.Lookup(new CodePoint(charCode));
            var gl = font.glyphs[glyphIndex];

            var bytes = font.sbix.GetBytes(font.reader, glyphIndex, true);

            var tex = new Texture2D(2, 2);
            tex.LoadImage(bytes);
            tex.Apply();

            fontTextures.Add(charCode, tex);

            return fontTextures[charCode];
            

        }
    }
}
