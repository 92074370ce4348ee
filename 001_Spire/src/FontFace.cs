using System.Drawing;

/// <summary>
/// One face of a font file (a TrueType/OpenType font, or one font of a collection): the file it is read from, its
/// names (family, subfamily, full name, PostScript name) and its style, by which a font family (FontFamily2,
/// FontFamilyVariants) files and finds its faces. Written from its callers. Its two readers, FontLoader and
/// CompoundFile, fill it under different hashed names (ek*, aaf*); both wait on their font table readers, and the
/// face's metrics, character map and tables wait on those tables' types, so they are not held here yet.
/// A face whose style is not set is the regular face.
/// </summary>
internal partial class FontFace
{
	private string path;                 // the font file (a collection's faces share one file)
	private string familyName;
	private string subfamilyName;
	private string fullName;             // name id 4, by which a file's faces are told apart
	private string postScriptName;
	private FontStyle style = FontStyle.Regular;   // the key of the face in its family

	// FontLoader's names.
	internal string ekw() { return path; }
	internal void ekx(string value) { path = value; }
	internal void ekq(string value) { familyName = value; }
	internal void eks(string value) { subfamilyName = value; }
	internal void eku(string value) { fullName = value; }
	internal void ekp(string value) { postScriptName = value; }
	internal string ekp() { return fullName; }
	internal FontStyle ekv() { return style; }
	internal void eku(FontStyle value) { style = value; }

	// CompoundFile's names.
	internal string aafq() { return path; }
	internal void aafr(string value) { path = value; }
	internal void aafj(string value) { familyName = value; }
	internal void aafl(string value) { subfamilyName = value; }
	internal void aafn(string value) { fullName = value; }
	internal void aafp(string value) { postScriptName = value; }
	internal string aafi() { return fullName; }
	internal FontStyle aafu() { return style; }
	internal void aaft(FontStyle value) { style = value; }
}
