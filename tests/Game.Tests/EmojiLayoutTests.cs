/*
 * Checks the order in which EmojiResources.Load tries sources for a glyph texture: a custom pack,
 * either from Resources or from a TrueType file, then the platform font. Each platform returns a
 * texture, null or an exception, and some cases also log. It also checks how TextWithEmoji
 * replaces each :name: with a placeholder glyph plus an Emoji child. The constructor registers
 * both textures and clears the custom pack's static font state. Dispose resets the faked platform,
 * the editor flag and EmojiResources.instance, which would otherwise carry over into the next
 * test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Elnonia.EmojiAssist;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Where EmojiResources.Load takes a glyph from, sbix strikes, and TextWithEmoji's Emoji children.
	public class EmojiLayoutTests : EngineTest, IDisposable
	{
		readonly Texture2D smile = new Texture2D(72, 72), heart = new Texture2D(64, 64);
		string fontFile;

		public EmojiLayoutTests()
		{
			Resources.Register("Emoji/1f604", smile);
			Resources.Register("Emoji/2764", heart);
			CustomEmojiPack.font = null;
			CustomEmojiPack.fontTextures.Clear();
		}

		public void Dispose()
		{
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.isEditor = false;
			EmojiResources.instance = null;
			if (fontFile != null)
				File.Delete(fontFile);
		}

		static void Pack(bool custom, string ttf = "")
		{
			// Adding the component makes it EmojiResources.instance, which Load then uses with
			// these settings.
			EmojiResources res = new GameObject("emoji").AddComponent<EmojiResources>();
			res.useCustomEmojiPack = custom;
			res.customPackTTFFile = ttf;
		}

		static Texture2D Smile() { return EmojiResources.Load("\U0001F604", 0x1F604); }

		static bool Logged(string text) { lock (Debug.lines) return Debug.lines.Any(l => l.Contains(text)); }

		/// <summary>
		/// Writes each value big-endian in size bytes, as TrueType tables store numbers; for
		/// example, Be(2, 1, 0x1F) gives 00 01 00 1F.
		/// </summary>
		static byte[] Be(int size, params long[] values) =>
			values.SelectMany(v => Enumerable.Range(0, size).Select(i => (byte)(v >> (8 * (size - 1 - i))))).ToArray();

		static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

		[Fact]
		public void StrikeWithoutTheGlyphLeavesItToAnotherStrike()
		{
			// A PNG header whose IHDR chunk declares 20 by 24, the size the loaded texture must
			// report.
			byte[] png = Cat(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, Be(4, 13), Encoding.ASCII.GetBytes("IHDR"), Be(4, 20, 24, 0));
			// Two glyphs; each strike: ppem, resolution, 3 offsets, then glyph 1's record (origin, 'png ', image).
			// The last strike, tried first, holds the record with no image.
			byte[] first = Cat(Be(2, 72, 72), Be(4, 16, 16, 24 + png.Length), Be(2, 0, 0), Encoding.ASCII.GetBytes("png "), png);
			// Offsets 16, 16, 24 leave glyph 0 empty and give glyph 1 eight bytes, just origin and
			// tag with no image; in the first strike glyph 1 also carries the PNG.
			byte[] last = Cat(Be(2, 144, 72), Be(4, 16, 16, 24), Be(2, 0, 0), Encoding.ASCII.GetBytes("png "));
			// maxp declares two glyphs. cmap is one format 12 group that maps 0x1F604 alone to
			// glyph 1. sbix has version 1, flags 1 and two strikes, at 16 and 16 plus the first
			// strike's length.
			var tables = new[] {
				("maxp", Cat(Be(4, 0x5000), Be(2, 2))),
				("cmap", Cat(Be(2, 0, 1, 3, 10), Be(4, 12), Be(2, 12, 0), Be(4, 28, 0, 1, 0x1F604, 0x1F604, 1))),
				("sbix", Cat(Be(2, 1, 1), Be(4, 2, 16, 16 + first.Length), first, last)) };
			byte[] body = new byte[0], records = new byte[0];
			// Each record is tag, checksum 0, offset and length. The offset counts the 12-byte
			// header, 16 bytes per record and the bodies already written, and each body is padded
			// to a multiple of four.
			foreach (var (tag, data) in tables)
			{
				records = Cat(records, Encoding.ASCII.GetBytes(tag), Be(4, 0, 12 + 16 * tables.Length + body.Length, data.Length));
				body = Cat(body, data, new byte[(4 - data.Length % 4) % 4]);
			}
			fontFile = Path.GetTempFileName();
			File.WriteAllBytes(fontFile, Cat(Be(4, 0x10000), Be(2, tables.Length, 0, 0, 0), records, body));
			Pack(true, fontFile);

			Texture2D tex = Smile();

			// Both strikes are parsed, and the image comes from the first strike once the last one
			// has none.
			Assert.Equal(2, CustomEmojiPack.font.sbix.strikes.Count);
			Assert.Equal((20, 24), (tex.width, tex.height));
			Assert.Equal(png, tex.imageBytes);
		}

		[Fact]
		public void CustomPackComesBeforeThePlatformFont()
		{
			Application.platform = RuntimePlatform.Android;
			Pack(true);
			// On Android with a custom pack, Load returns the registered Resources texture itself.
			Assert.Same(smile, Smile());
			Pack(false);
			// Android's system font is not on this machine: a white 2x2 stand-in each time, never cached.
			Texture2D white = Smile();
			Assert.Equal((2, 2), (white.width, white.height));
			Assert.All(white.GetPixels(), c => Assert.Equal(Color.white, c));
			Assert.True(Logged("Error loading Emoji font!!"));
			Assert.NotSame(white, Smile());
			// In the editor, the same platform with no custom pack returns null.
			Application.isEditor = true;
			Assert.Null(Smile());
		}

		[Fact]
		public void PlatformFontsWithoutACustomPack()
		{
			Application.platform = RuntimePlatform.IPhonePlayer;
			// With no EmojiResources instance, the iPhone path throws with the platform named in
			// the message.
			Assert.Equal("Not supported on : IPhonePlayer", Assert.Throws<Exception>(() => Smile()).Message);
			Pack(false);
			// With useIOSEmojis off, iPhone gives null; Windows also gives null and logs that it
			// cannot resolve the emoji, and Linux gives null.
			EmojiResources.instance.useIOSEmojis = false;
			Assert.Null(Smile());
			Application.platform = RuntimePlatform.WindowsPlayer;
			Assert.Null(Smile());
			Assert.True(Logged("cannot resolve emoji for this platform"));
			Application.platform = RuntimePlatform.LinuxPlayer;
			Assert.Null(Smile());
			// The OSX editor reads Apple's font; missing here, it is logged and the glyph lookup fails.
			Application.platform = RuntimePlatform.OSXEditor;
			Application.isEditor = true;
			Assert.Throws<NullReferenceException>(() => Smile());
			Assert.True(Logged("Error cannot find OSX Emoji font at path : /System/Library/Fonts/Apple Color Emoji.ttf"));
		}

		[Fact]
		public void TextWithEmojiPlacesOneEmojiPerEmoji()
		{
			Pack(true);
			GameObject go = new GameObject("label");
			go.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 40);
			TextWithEmoji text = go.AddComponent<TextWithEmoji>();
			text.font = new Font("x");
			text.fontSize = 20;
			text.alignment = TextAnchor.UpperLeft;
			text.text = "a:smile:b:heart:";
			// Two frames let the text rebuild and place its Emoji children.
			EngineLoop.Run(2);

			// Laid out as "a?b?" (one placeholder glyph per emoji, 10 wide) and the end quad; emoji quads see-through.
			TextGenerator gen = text.cachedTextGenerator;
			Assert.Equal(5, gen.characterCount);
			// Alpha of the first vertex of each of the first four glyph quads, which are four
			// vertices apart.
			Assert.Equal(new byte[] { 255, 0, 255, 0 }, Enumerable.Range(0, 4).Select(i => gen.verts[i * 4].color.a));
			Emoji[] emojis = text.EmojiContainer.GetComponentsInChildren<Emoji>();
			Assert.Equal(new[] { 0x1F604, 0x2764 }, emojis.Select(e => e.codePoint));
			// The box's left edge is at -100 and each glyph is 10 wide, so glyph 1's centre is
			// -100 + 10 + 5 = -85 and glyph 3's is -100 + 30 + 5 = -65.
			Assert.Equal(new[] { new Vector3(-85, 10, 0), new Vector3(-65, 10, 0) }, emojis.Select(e => e.transform.localPosition));
			Assert.All(emojis, e => Assert.Equal((true, new Vector2(10, 10)), (e.gameObject.activeSelf, e.GetComponent<RectTransform>().sizeDelta)));
			Assert.Equal(new Texture[] { smile, heart }, emojis.Select(e => e.GetComponent<RawImage>().texture));

			// After the text changes to a single emoji, exactly one active Emoji child remains,
			// and it carries the smile's code point.
			text.text = "c:smile:";
			EngineLoop.Run(2);
			emojis = text.EmojiContainer.GetComponentsInChildren<Emoji>();
			Assert.Equal((1, 0x1F604), (emojis.Length, emojis[0].codePoint));
		}
	}
}
