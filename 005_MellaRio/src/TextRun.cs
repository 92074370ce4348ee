/// <summary>
/// Wraps one styled run of text. The constructor measures the run and stores its height and width
/// in inherited fields, and Render draws it at the given point. Measuring and drawing both build a
/// font from the run's style flags through GetFont and make a TextElement from the run's text.
/// Drawing then adds that element to the content layer.
/// </summary>
internal class TextRun : um
{
	private FontInfo3 source;

	public TextRun(FontInfo3 text)
	{
		System.Drawing.SizeF size;
		int num = 14;
		source = text;
		// For this one special text the height is still measured, but the text is then cleared and
		// the width set to zero. The run therefore takes no width, and DrawRun later returns
		// without drawing.
		if (source.jjd == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num))
		{
			source.jjd = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
			size = MeasureText(source);
			source.jjd = "";
			size.Width = 0f;
		}
		else
		{
			size = MeasureText(text);
		}
		ihm = size.Height;
		base.ᜁ = size.Width;
	}

	public override void Render(ref ContentLayer layer, System.Drawing.PointF position)
	{
		float x = position.X;
		float y = position.Y;
		DrawRun(ref layer, source, new System.Drawing.PointF(x, y));
	}

	private System.Drawing.SizeF MeasureText(FontInfo3 text)
	{
		FontInfo font = GetFont(text);
		TextElement element = new TextElement(font.ᜈ(), System.Drawing.Color.Black, new System.Drawing.PointF(0f, 0f), text.jjd, text.ᜁ.ᜄ(), text.ᜁ.ᜠ());
		System.Drawing.SizeF sizeF = element.__n6235e2d6b703075f237d6e78();
		float width = sizeF.Width;
		// The height comes from a separate FontDescriptor measurement of a fixed sample string, so
		// it does not depend on the run's own text.
		System.Drawing.Size size = FontDescriptor.ᜀ(font.ᜌ(), (int)font.ᜉ(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), font.ᜃ());
		return new System.Drawing.SizeF(width, size.Height);
	}

	private void DrawRun(ref ContentLayer layer, FontInfo3 text, System.Drawing.PointF position)
	{
		FontInfo font = GetFont(text);
		if (text.jjd.Length <= 0)
		{
			return;
		}
		// Alpha is forced to 255, so only the red, green and blue of the run colour are kept.
		int alpha = 255;
		System.Drawing.Color color2 = text.ᜁ.ljm();
		byte red = color2.R;
		System.Drawing.Color color3 = text.ᜁ.ljm();
		byte green = color3.G;
		System.Drawing.Color color4 = text.ᜁ.ljm();
		System.Drawing.Color color = System.Drawing.Color.FromArgb(alpha, red, green, color4.B);
		// Carriage returns become spaces, and this changes the stored run text itself.
		text.jjd = text.jjd.Replace('\r', ' ');
		TextElement element = new TextElement(font.ᜈ(), color, new System.Drawing.PointF(position.X, position.Y - font.ᜇ()), text.jjd, text.ᜁ.ᜄ(), text.ᜁ.ᜠ());
		((EmfRecordBase)layer).ᜁ((EmfImage)element);
	}

	private FontInfo GetFont(FontInfo3 text)
	{
		// The size is clamped to at least 1, and any nonzero underline value turns on Underline.
		float size = System.Math.Max(1f, (float)text.ᜁ.ljj());
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if (text.ᜁ.ᜁ())
		{
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if (text.ᜁ.ᜈ())
		{
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		if (text.ᜁ.ᜏ())
		{
			fontStyle |= System.Drawing.FontStyle.Strikeout;
		}
		if ((int)text.ᜁ.ᜋ() != 0)
		{
			fontStyle |= System.Drawing.FontStyle.Underline;
		}
		return FontInfo.ᜁ(text.ᜁ.ᜃ(), size, fontStyle);
	}
}
