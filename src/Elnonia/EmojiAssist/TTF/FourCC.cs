/*
 * Packs a four-character font tag into one unsigned 32-bit value, so table and version tags can be
 * stored and compared as numbers and turned back into text. The first character goes into the
 * lowest byte and the fourth into the highest. ToString reads the bytes back in that same order,
 * so a tag survives the round trip. Implicit conversions from string and uint, and back to uint,
 * let tags be written as string literals and passed wherever a raw uint is expected.
 */
namespace Elnonia.EmojiAssist.TTF {
	public struct FourCC
	{
		private uint value;

		public FourCC(uint value)
		{
			this.value = value;
		}

		public FourCC(string str)
		{
			// Tags must be exactly four characters, which is why short ones such as "cvt " carry a
			// trailing space. Every static field below goes through this check, so a literal of
			// the wrong length makes the type's static initialisation fail.
			if (str.Length != 4)
			{
				throw new System.Exception("Invalid FourCC code");
			}

			// For example, with "head" the 'h' lands in bits 0–7 and the 'd' in bits 24–31.
			this.value = str[0] | ((uint)str[1] << 8) | ((uint)str[2] << 16) | ((uint)str[3] << 24);
		}

		public static readonly FourCC CBDT = (FourCC)"CBDT";
		public static readonly FourCC CBLC = (FourCC)"CBLC";

		// Version Tags
		public static readonly FourCC Otto = (FourCC)"OTTO";
		public static readonly FourCC True = (FourCC)"true";
		public static readonly FourCC Ttcf = (FourCC)"ttcf";
		public static readonly FourCC Typ1 = (FourCC)"typ1";

		// Font-table tags
		public static readonly FourCC Head = (FourCC)"head";
		public static readonly FourCC Maxp = (FourCC)"maxp";
		public static readonly FourCC Post = (FourCC)"post";
		public static readonly FourCC OS_2 = (FourCC)"OS/2";
		public static readonly FourCC Hhea = (FourCC)"hhea";
		public static readonly FourCC Hmtx = (FourCC)"hmtx";
		public static readonly FourCC Vhea = (FourCC)"vhea";
		public static readonly FourCC Vmtx = (FourCC)"vmtx";
		public static readonly FourCC Loca = (FourCC)"loca";
		public static readonly FourCC Glyf = (FourCC)"glyf";
		public static readonly FourCC Cmap = (FourCC)"cmap";
		public static readonly FourCC Kern = (FourCC)"kern";
		public static readonly FourCC Name = (FourCC)"name";
		public static readonly FourCC Cvt = (FourCC)"cvt ";
		public static readonly FourCC Fpgm = (FourCC)"fpgm";
		public static readonly FourCC Prep = (FourCC)"prep";

		//bitmap info
		public static readonly FourCC Eblc = (FourCC)"EBLC";
		public static readonly FourCC sbix = (FourCC)"sbix";
		public static readonly FourCC jpg_ = (FourCC)"jpg ";
		public static readonly FourCC pdf_ = (FourCC)"pdf ";
		public static readonly FourCC png_ = (FourCC)"png ";
		public static readonly FourCC tiff = (FourCC)"tiff";

		public override string ToString()
		{
			return new string(new[]
			{
				(char)((this.value >> 0) & 0xff),
				(char)((this.value >> 8) & 0xff),
				(char)((this.value >> 16) & 0xff),
				(char)((this.value >> 24)),
			});
		}

		public static implicit operator FourCC(string value)
		{
			return new FourCC(value);
		}

		public static implicit operator FourCC(uint value)
		{
			return new FourCC(value);
		}

		public static implicit operator uint(FourCC fourCC)
		{
			return fourCC.value;
		}
	};
}
