/*
 * Holds a set of font metrics and flags that the constructor fills from a BinaryDataReader, and
 * maps the FsSelection bits to a System.Drawing.FontStyle. The constructor reads the fields in
 * their declaration order. The last seven reads sit in a catch-all block, so a read that throws
 * there leaves the remaining fields at zero without failing construction.
 */
using System.Drawing;

internal class Os2Table
{
	internal ushort Version;

	internal short AvgCharWidth;

	internal ushort WeightClass;

	internal ushort WidthClass;

	internal ushort FsType;

	internal short SubscriptXSize;

	internal short SubscriptYSize;

	internal short SubscriptXOffset;

	internal short SubscriptYOffset;

	internal short SuperscriptXSize;

	internal short SuperscriptYSize;

	internal short SuperscriptXOffset;

	internal short SuperscriptYOffset;

	internal short StrikeoutSize;

	internal short StrikeoutPosition;

	internal short FamilyClass;

	internal byte[] Panose;

	internal uint UnicodeRange1;

	internal uint UnicodeRange2;

	internal uint UnicodeRange3;

	internal uint UnicodeRange4;

	internal byte[] VendorId;

	/// <summary>
	/// DeriveFontStyle reads only the bits with values 1, 2, 16 and 32.
	/// </summary>
	internal ushort FsSelection;

	internal ushort FirstCharIndex;

	internal ushort LastCharIndex;

	internal short TypoAscender;

	internal short TypoDescender;

	internal short TypoLineGap;

	internal ushort WinAscent;

	internal ushort WinDescent;

	internal uint CodePageRange1;

	internal uint CodePageRange2;

	internal short XHeight;

	internal short CapHeight;

	internal ushort DefaultChar;

	internal ushort BreakChar;

	internal ushort MaxContext;

	/// <summary>
	/// ORs in one FontStyle flag for each tested bit that is set. Regular is zero, so a clear bit
	/// adds nothing. For example, FsSelection 33 sets bits 1 and 32 and gives Italic | Bold; all
	/// other bits are ignored.
	/// </summary>
	internal FontStyle DeriveFontStyle()
	{
		FontStyle fontStyle = FontStyle.Regular;
		fontStyle |= (((this.FsSelection & 1) != 0) ? FontStyle.Italic : FontStyle.Regular);
		fontStyle |= (((this.FsSelection & 2) != 0) ? FontStyle.Underline : FontStyle.Regular);
		fontStyle |= (((this.FsSelection & 16) != 0) ? FontStyle.Strikeout : FontStyle.Regular);
		fontStyle |= (((this.FsSelection & 32) != 0) ? FontStyle.Bold : FontStyle.Regular);
		return fontStyle;
	}

	/// <summary>
	/// Fields are assigned from successive reader calls in declaration order. Signed short fields
	/// use aknb, ushort fields use aknc, uint fields use akna, and the byte arrays use the aknb
	/// overload with a count.
	/// </summary>
	internal Os2Table(BinaryDataReader reader)
	{
		this.Version = reader.aknc();
		this.AvgCharWidth = reader.aknb();
		this.WeightClass = reader.aknc();
		this.WidthClass = reader.aknc();
		this.FsType = reader.aknc();
		this.SubscriptXSize = reader.aknb();
		this.SubscriptYSize = reader.aknb();
		this.SubscriptXOffset = reader.aknb();
		this.SubscriptYOffset = reader.aknb();
		this.SuperscriptXSize = reader.aknb();
		this.SuperscriptYSize = reader.aknb();
		this.SuperscriptXOffset = reader.aknb();
		this.SuperscriptYOffset = reader.aknb();
		this.StrikeoutSize = reader.aknb();
		this.StrikeoutPosition = reader.aknb();
		this.FamilyClass = reader.aknb();
		this.Panose = reader.aknb(10);
		this.UnicodeRange1 = reader.akna();
		this.UnicodeRange2 = reader.akna();
		this.UnicodeRange3 = reader.akna();
		this.UnicodeRange4 = reader.akna();
		this.VendorId = reader.aknb(4);
		this.FsSelection = reader.aknc();
		this.FirstCharIndex = reader.aknc();
		this.LastCharIndex = reader.aknc();
		this.TypoAscender = reader.aknb();
		this.TypoDescender = reader.aknb();
		this.TypoLineGap = reader.aknb();
		this.WinAscent = reader.aknc();
		this.WinDescent = reader.aknc();
		// Any exception from these seven reads is swallowed. Fields assigned before the failing
		// read keep their values, and the rest stay zero.
		try
		{
			this.CodePageRange1 = reader.akna();
			this.CodePageRange2 = reader.akna();
			this.XHeight = reader.aknb();
			this.CapHeight = reader.aknb();
			this.DefaultChar = reader.aknc();
			this.BreakChar = reader.aknc();
			this.MaxContext = reader.aknc();
		}
		catch
		{
		}
	}
}
