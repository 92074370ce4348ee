/*
 * Lays out one combining mark as a scaled glyph outline. BuildGlyphPath fetches the outline, and
 * LayoutWords hands it to the container and stretches it according to the kind picked by
 * GetCombiningKind. It then moves the outline to the origin and sets the element's bounds.
 * SetMarkWidth has to be called before LayoutWords for the stretch target float_7 to be in effect.
 */
using System.Drawing;

internal partial class CombiningMarkElement : TextElement
{
	internal CombiningMarkElement(Document2 document, char mark, CharacterFormat format) : base(document, mark.ToString(), format)
	{
		char_0 = mark;
		// The kind is fixed once, at construction, from the mark character.
		enum301_0 = GetCombiningKind(char_0);
	}

	protected override void LayoutWords()
	{
		spr䟞 path = BuildGlyphPath();
		((spr䟑)method_14()).ᜀ(path);
		// Marks of kind const_0 fall through this switch, so they keep their natural width.
		switch (enum301_0)
		{
		case CombiningKind.const_1:
			StretchToWidth(float_7, path);
			break;
		case CombiningKind.const_2:
			StretchToWidth(float_7 / 2f, path);
			break;
		case CombiningKind.const_3:
			GlyphTransform.smethod_0(path, float_7);
			break;
		}
		// Translating by the negated bounds origin puts the outline's top-left corner at (0, 0).
		// For example, bounds at (3, -8) give a shift of (-3, 8), and the box becomes (0, 0,
		// width, height).
		RectangleF bounds = new spr䟌().ᜀ(path);
		spr䎮 transform = new spr䎮();
		transform.ᜁ(-bounds.X, -bounds.Y);
		path.ᜁ(transform);
		method_27(new RectangleF(0f, 0f, bounds.Width, bounds.Height));
	}

	private void StretchToWidth(float width, spr䟞 path)
	{
		RectangleF bounds = new spr䟌().ᜀ(path);
		// Only widens, never narrows, and only horizontally. Bounds width 4 with target 10 gives a
		// scale of 2.5 on x and 1 on y.
		if (bounds.Width >= width)
		{
			return;
		}
		float scale = width / bounds.Width;
		spr䎮 transform = new spr䎮();
		transform.ᜀ(scale, 1f);
		path.ᜁ(transform);
	}

	private spr䟞 BuildGlyphPath()
	{
		spr䣘 font = method_18().ᜀ().ᜌ(false);
		int glyphIndex = font.ᜁ((int)char_0);
		spr䟞 path = ((spr䣴)font.ᜇ()[glyphIndex]).ᜂ();
		ScaleToFontSize(path, method_18().ᜍ());
		path.ᜀ(new spr䎲(method_19()));
		return path;
	}

	private static void ScaleToFontSize(spr䟞 path, float fontSize)
	{
		spr䎮 transform = new spr䎮();
		// For example, fontSize 12 gives a uniform factor of 12 / 20480 on both axes.
		transform.ᜀ(fontSize / 20480f, fontSize / 20480f);
		path.ᜁ(transform);
	}

	internal void SetMarkWidth(float width)
	{
		float_7 = width;
	}

	private static CombiningKind GetCombiningKind(char mark)
	{
		// Each character listed below maps to an explicit kind, and any other character gets
		// const_1.
		switch (mark)
		{
		case '\u0300':
		case '\u0301':
		case '\u0307':
		case '\u0308':
		case '\u20DB':
		case '\u20DC':
			return CombiningKind.const_0;
		case '\u0302':
		case '\u0303':
		case '\u0306':
		case '\u030C':
			return CombiningKind.const_2;
		case '\u20D0':
		case '\u20D1':
		case '\u20D6':
		case '\u20D7':
		case '\u20E1':
			return CombiningKind.const_3;
		default:
			return CombiningKind.const_1;
		}
	}
}
