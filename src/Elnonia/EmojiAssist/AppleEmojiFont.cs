/*
 * Offers a glyph lookup that always throws an exception naming the current platform, so it never
 * returns a texture.
 */
using UnityEngine;
using System;

namespace Elnonia.EmojiAssist 
{
    public class AppleEmojiFont
    {

        public static Texture2D GetGlyphForChar(string ch, int height)
        {
            throw (new System.Exception("Not supported on : " + Application.platform));   	
        }
    }

}
