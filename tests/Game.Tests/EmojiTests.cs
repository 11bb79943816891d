/*
 * Emoji: shortcodes, and colour glyph images read from tiny sfnt fonts built here (sbix and
 * CBLC/CBDT) into textures through EmojiResources.Load's custom pack path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Elnonia.EmojiAssist;
using Elnonia.EmojiAssist.TTF;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh instance that xUnit disposes afterwards, so every font written through
/// TempFile is deleted when the test ends; the static CustomEmojiPack state shared by tests is
/// reset in LoadThroughCustomPack instead.
/// </summary>
public class EmojiTests : System.IDisposable
{
    readonly List<string> files = new List<string>();

    public void Dispose() => files.ForEach(File.Delete);

    string TempFile(byte[] bytes)
    {
        string path = Path.GetTempFileName();
        File.WriteAllBytes(path, bytes);
        files.Add(path);
        return path;
    }

    /// <summary>
    /// Big-endian encoder: each value becomes size bytes, most significant first, keeping only the
    /// low bytes, so Be(2, 0x2764) gives 27 64 and Be(4, 12) gives 00 00 00 0C; a negative value
    /// keeps its two's-complement low bytes.
    /// </summary>
    static byte[] Be(int size, params long[] values) =>
        values.SelectMany(v => Enumerable.Range(0, size).Select(i => (byte)(v >> (8 * (size - 1 - i))))).ToArray();

    static byte[] Cat(params byte[][] parts) => parts.SelectMany(p => p).ToArray();

    static byte[] Ascii(string s) => Encoding.ASCII.GetBytes(s);

    // Offset table, table records, then each table padded to 4 bytes.
    string Font(params (string Tag, byte[] Data)[] tables)
    {
        var records = new List<byte>();
        var body = new List<byte>();
        foreach (var (tag, data) in tables)
        {
            // Each record is tag, zero checksum, offset and length; the offset skips the 12-byte
            // offset table, every 16-byte record and the padded body so far, so with two tables
            // the first starts at 44 and a 6-byte first table, padded to 8, puts the second at 52.
            records.AddRange(Cat(Ascii(tag), Be(4, 0, 12 + 16 * tables.Length + body.Count, data.Length)));
            body.AddRange(data);
            while (body.Count % 4 != 0) body.Add(0);
        }
        return TempFile(Cat(Be(4, 0x00010000), Be(2, tables.Length, 0, 0, 0), records.ToArray(), body.ToArray()));
    }

    /// <summary>
    /// A version 0.5 maxp carries only numGlyphs, which sets the length of the parsed glyphs array.
    /// </summary>
    static (string, byte[]) Maxp(int numGlyphs) => ("maxp", Cat(Be(4, 0x00005000), Be(2, numGlyphs)));

    // Windows/UCS-4 record, format 12, one group start..end -> glyph.
    static (string, byte[]) Cmap12(long start, long end, long glyph) =>
        ("cmap", Cat(Be(2, 0, 1, 3, 10), Be(4, 12), Be(2, 12, 0), Be(4, 28, 0, 1, start, end, glyph)));

    // Windows/BMP record, format 4: U+2600..2601 through glyphIdArray {2, 0}; U+2764 by delta to
    // glyph 1; the closing 0xFFFF segment.
    static (string, byte[]) Cmap4() =>
        ("cmap", Cat(Be(2, 0, 1, 3, 1), Be(4, 12), Be(2, 4, 44, 0, 6, 0, 0, 0),
            Be(2, 0x2601, 0x2764, 0xFFFF, 0), Be(2, 0x2600, 0x2764, 0xFFFF),
            Be(2, 0, (1 - 0x2764) & 0xFFFF, 1), Be(2, 6, 0, 0), Be(2, 2, 0)));

    // A PNG signature and IHDR chunk: enough for LoadImage to take the size.
    static byte[] Png(int w, int h) =>
        Cat(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, Be(4, 13), Ascii("IHDR"), Be(4, w, h),
            new byte[] { 8, 6, 0, 0, 0 }, Be(4, 0));

    /// <summary>
    /// Clears the static font and texture cache so this test's font is parsed afresh, then points a
    /// new component at the file with the custom pack on; ConvertToUtf32 joins a surrogate pair, so
    /// "\U0001F601" passes 0x1F601.
    /// </summary>
    static Texture2D LoadThroughCustomPack(string fontPath, string ch)
    {
        CustomEmojiPack.font = null;
        CustomEmojiPack.fontTextures.Clear();
        var res = new GameObject("emoji").AddComponent<EmojiResources>();
        res.useCustomEmojiPack = true;
        res.customPackTTFFile = fontPath;
        return EmojiResources.Load(ch, char.ConvertToUtf32(ch, 0));
    }

    [Fact]
    public void ShortcodesRoundTrip()
    {
        string text = "hi :smile: :heart: :nosuch:";
        string emojified = Shortcodes.Emojify(text);
        // Known shortcodes become their characters and an unknown one like :nosuch: stays as
        // written, so Unemojify gives back the original text.
        Assert.Equal("hi \U0001F604 \u2764 :nosuch:", emojified);
        Assert.Equal(text, Shortcodes.Unemojify(emojified));
    }

    [Fact]
    public void SbixGlyphBecomesTexture()
    {
        // One strike at offset 12; glyph 0 empty, glyph 1 a 'png ' record (origin, type, image).
        byte[] png = Png(20, 24);
        // The 12-byte header holds version, flags, one strike and its offset 12; the strike's
        // 4-byte head and three offsets (numGlyphs + 1) put glyph data at 16, so glyph 0 spans
        // 16..16 and is empty, and glyph 1 is an 8-byte head plus the PNG.
        var sbix = Cat(Be(2, 1, 1), Be(4, 1, 12), Be(2, 72, 72), Be(4, 16, 16, 16 + 8 + png.Length),
            Be(2, 0, 0), Ascii("png "), png);
        string path = Font(Maxp(2), Cmap12(0x1F601, 0x1F604, 1), ("sbix", sbix));

        var tex = LoadThroughCustomPack(path, "\U0001F601");

        Assert.NotNull(CustomEmojiPack.font.sbix);
        Assert.Equal((20, 24), (tex.width, tex.height));
        Assert.Equal(png, tex.imageBytes);
    }

    [Fact]
    public void CbdtGlyphBecomesTexture()
    {
        byte[] png = Png(136, 128);
        // Header, one 48-byte BitmapSize (array at 56, one subtable, glyphs 1..1), the array
        // element (subtable 8 bytes on), the format 1 subtable: imageFormat 17, data at CBDT+4.
        var cblc = Cat(Be(2, 3, 0), Be(4, 1), Be(4, 56, 24, 1, 0), new byte[24], Be(2, 1, 1), new byte[] { 109, 109, 32, 1 },
            Be(2, 1, 1), Be(4, 8), Be(2, 1, 17), Be(4, 4), Be(4, 0, 9 + png.Length));
        // Five metric bytes and a four-byte length precede the PNG at CBDT offset 4, which is why
        // the CBLC subtable ends glyph 1 at 9 + png.Length.
        var cbdt = Cat(Be(2, 3, 0), new byte[] { 128, 136, 0, 0, 136 }, Be(4, png.Length), png);
        string path = Font(Maxp(3), Cmap4(), ("CBLC", cblc), ("CBDT", cbdt));

        var tex = LoadThroughCustomPack(path, "\u2764");

        // With no sbix table the image can only have come through CBLC/CBDT.
        Assert.Null(CustomEmojiPack.font.sbix);
        Assert.Equal((136, 128), (tex.width, tex.height));
        Assert.Equal(png, tex.imageBytes);
        // A second Load of the same character returns the same texture object rather than building
        // a new one.
        Assert.Same(tex, EmojiResources.Load("\u2764", 0x2764));
    }

    [Fact]
    public void ReadFailsOnMissingGarbageOrIncompleteFont()
    {
        string garbage = TempFile(Ascii("this is not a font file at all"));

        // Read gives null for a missing path, for bytes that are not a font, and for a font with
        // maxp but no cmap.
        Assert.Null(TTFFont.Read(Path.Combine(Path.GetTempPath(), "no-such-font.ttf")));
        Assert.Null(TTFFont.Read(garbage));
        Assert.Null(TTFFont.Read(Font(Maxp(2))));
    }

    [Fact]
    public void CmapMapsUncoveredCodePointsToGlyphZero()
    {
        var f4 = TTFFont.Read(Font(Maxp(3), Cmap4()));
        var f12 = TTFFont.Read(Font(Maxp(5), Cmap12(0x1F601, 0x1F604, 1)));

        Assert.Equal(3, f4.glyphs.Length);
        // Format 4 gives U+2600 and U+2601 glyphIdArray entries 2 and 0; U+2602 falls between
        // segments and U+1F604 lies beyond the BMP, both 0; U+2764 is (0x2764 + delta) mod 65536 =
        // 1. Format 12 gives U+1F604 as 1 + (0x1F604 - 0x1F601) = 4, and code points outside the
        // group 0.
        Assert.Equal(new[] { 2, 0, 0, 1, 0 },
            new[] { 0x2600, 0x2601, 0x2602, 0x2764, 0x1F604 }.Select(c => f4.charMap.Lookup(new CodePoint(c))));
        Assert.Equal(new[] { 0, 4, 0 },
            new[] { 0x1F600, 0x1F604, 0x1F605 }.Select(c => f12.charMap.Lookup(new CodePoint(c))));
    }
}
