/*
 * Copies formatting from source objects onto export targets: cell text style, fonts, line and fill
 * formats, gradient stops and picture-fill settings. WriteCellStyle is the entry point here; it
 * calls WriteCharacterProperties twice, and BuildFont for the cell font and for a lone hyperlink
 * run. WriteCharacterProperties and WriteCellStyle both branch on the shared hasCustomPalette
 * field. WriteLineFormat hands off to WriteFillFormat, which dispatches by fill kind to
 * WriteGradientStops or, for pictures, decodes image bytes and calls WriteRunProperties.
 */
using System;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetExporter : IDisposable
{
	/// <summary>
	/// Writes target in a fixed sequence: two character-property blocks, then the font and its
	/// color, then palette-dependent flags, then the text, then two converted values at the end.
	/// </summary>
	private void WriteCellStyle(BoundsSource source, StyleTarget target, bool useCellText)
	{
		WriteCharacterProperties(source.qzy(), target.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e());
		WriteCharacterProperties(source.raa(), target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c());
		// The font is rebuilt only when rac() is non-null or rad() is not -1; otherwise the target
		// keeps whatever font it had.
		if (source.rac() != null || source.rad() != -1)
		{
			target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(BuildFont(source.__n4a44dc15364204a80fe80e90()));
			if (!source.__n4a44dc15364204a80fe80e90().wto.gxs())
			{
				Color fontColor = source.__n4a44dc15364204a80fe80e90().wva();
				if (!fontColor.IsEmpty)
				{
					// A zero alpha would make the text transparent, so the else branch ORs in
					// 0xFF000000 and keeps the RGB channels, e.g. ARGB 0x00336699 becomes
					// 0xFF336699.
					if (fontColor.A != 0)
					{
						target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(fontColor);
					}
					else
					{
						target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Color.FromArgb(fontColor.ToArgb() | -16777216));
					}
				}
			}
		}
		// With a custom palette, the qzn()/qzp() flag is written even when rag() is true; without
		// one, all three setters are skipped when rag() is true.
		if (hasCustomPalette)
		{
			if (!source.rag())
			{
				target.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(source.raq());
				target.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(source.ras());
			}
			target.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(source.qzn() || source.qzp());
		}
		else if (!source.rag())
		{
			target.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(source.raq());
			target.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(source.ras());
			target.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(source.qzn() || source.qzp());
		}
		target.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(true);
		target.__n5feceb66ffc86f38d952786c(source.acwk());
		if (source.acws())
		{
			if (useCellText)
			{
				// Cell text is read only when there is exactly one cell or the shape kind passes
				// FlagChecker.aljr, and the first cell's atbl() is non-null.
				if ((context.get_CellCollection().Count == 1 || FlagChecker.aljr(context.get_ShapeKind())) && context.get_CellCollection().ajoy(0).atbl() != null)
				{
					string text = ReadCellText(context.get_CellCollection().ajoy(0));
					if (text != null)
					{
						factory.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(text);
					}
					else
					{
						// A null text and a failed cell check fall back to the same
						// RecordTableEnumerator.b value.
						target.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 8));
					}
				}
				else
				{
					target.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 8));
				}
			}
			else if (source.acvt != null)
			{
				// When useCellText is false, that fallback is written only if acvt is set;
				// otherwise the target text is left as it was.
				target.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 8));
			}
		}
		else if (target.__nd4735e3a265e16eee03f5971() != null)
		{
			// Reached only when acws() is false and the target already returns a non-null value
			// here.
			target.__n5feceb66ffc86f38d952786c(source.acwp());
			if (source.acwn() != null)
			{
				bool flag = false;
				if (source.acwn().Count > 1)
				{
					flag = WriteRuns(source.acwn(), source.acwp(), target.__nef2d127de37b942baad06145());
				}
				// WriteRuns is tried only when there are two or more runs; if it returns true, or
				// there is exactly one run, the first run's font and color replace the cell font,
				// with the same zero-alpha handling as above.
				if (flag || source.acwn().Count == 1)
				{
					HyperlinkRecord link = (HyperlinkRecord)source.acwn()[0];
					target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(BuildFont(link.alhk()));
					Color color = link.alhk().wva();
					if (!color.IsEmpty)
					{
						if (color.A != 0)
						{
							target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(color);
						}
						else
						{
							target.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Color.FromArgb(color.ToArgb() | -16777216));
						}
					}
				}
			}
		}
		else
		{
			// When acws() is false and the target value is null, the text becomes an empty string.
			target.__n5feceb66ffc86f38d952786c("");
		}
		target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(source.acwg()));
		target.__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(source.acwi()));
	}

	/// <summary>
	/// Builds a FontStyle bitmask from four flags, e.g. bold plus underline gives Bold|Underline
	/// (1|4 = 5). If the Font constructor throws, as System.Drawing does when a family lacks the
	/// style, FontResolver supplies another style and the font is built again with the same name
	/// and size; a second failure propagates.
	/// </summary>
	private Font BuildFont(Canvas source)
	{
		FontStyle style = FontStyle.Regular;
		if (source.wuj())
		{
			style |= FontStyle.Bold;
		}
		if (source.wuh())
		{
			style |= FontStyle.Italic;
		}
		if (source.wun())
		{
			style |= FontStyle.Strikeout;
		}
		// Any nonzero underline kind counts as underlined, because System.Drawing has only one
		// underline style.
		if ((int)source.wut() != 0)
		{
			style |= FontStyle.Underline;
		}
		double size = source.wuw();
		string name = source.wui();
		Font font;
		try
		{
			font = new Font(name, (float)size, style);
		}
		catch
		{
			FontEntry entry = FontResolver.aprw(name, style, false);
			font = new Font(source.wui(), (float)size, entry.zpt());
		}
		return font;
	}

	/// <summary>
	/// Compares name (ordinal, case-sensitive), size and four style flags, returning false at the
	/// first difference; other Font properties such as Unit are not compared.
	/// </summary>
	private bool AreFontsEqual(Font first, Font second)
	{
		if (first.Name != second.Name)
		{
			return false;
		}
		if (first.Size != second.Size)
		{
			return false;
		}
		if (first.Bold != second.Bold)
		{
			return false;
		}
		if (first.Italic != second.Italic)
		{
			return false;
		}
		if (first.Strikeout != second.Strikeout)
		{
			return false;
		}
		return first.Underline == second.Underline;
	}

	/// <summary>
	/// A null format writes nothing. A missing direction writes None and an explicit none direction
	/// writes Solid; both return before any color or line setting is written.
	/// </summary>
	private void WriteCharacterProperties(CellFormat5 format, TextFormatTarget target)
	{
		if (format == null)
		{
			return;
		}
		if (!format.HasDirection())
		{
			target.__n5feceb66ffc86f38d952786c(DrawingElement2.None);
			return;
		}
		if (format.IsDirectionNone())
		{
			target.__n5feceb66ffc86f38d952786c(DrawingElement2.Solid);
			return;
		}
		target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.Direction()));
		Color color = format.ForeColor();
		// An empty ForeColor sets the flag to true and writes no color; otherwise the flag is
		// false and the color is shaded by Scale().
		if (!color.IsEmpty)
		{
			target.__n5feceb66ffc86f38d952786c(false);
			target.__n5feceb66ffc86f38d952786c(ShadeColor(format.ForeColor(), format.Scale()));
		}
		else
		{
			target.__n5feceb66ffc86f38d952786c(true);
		}
		// Without a custom palette only Style and LineWeight are written; with one, an optional
		// width and ten further converted properties follow.
		if (!hasCustomPalette)
		{
			target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.Style()));
			target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((double)ValueConverter2.kce(format.LineWeight()));
			return;
		}
		if (format.IsWidthSet())
		{
			// Width is multiplied by stu() and divided by 72, e.g. width 36 with stu() 96 gives
			// 48.
			target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(format.Width() * context.get_FormulaContext().stu() / 72.0);
		}
		target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.FillStyle()));
		target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.Alignment()));
		target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.BorderStyle()));
		target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.Protection()));
		target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.Pattern()));
		target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.Font()));
		target.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter2.kce(format.Gradient()));
		target.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(format.Indent()));
		target.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(format.Shadow()));
		target.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(format.Texture()));
		// Recursion applies the same rules to a nested target and stops when Cache() returns null.
		if (format.Cache() != null)
		{
			WriteCharacterProperties(format.Cache(), target.__n4e07408562bedb8b60ce05c1());
		}
	}

	/// <summary>
	/// Fore and back colors are written only in Gradient mode, each shaded by oht() and each
	/// skipped when empty; the fill is written only when ohj() is true, before the final ohr()
	/// value.
	/// </summary>
	private void WriteLineFormat(BaseShape shape, ShapeTarget target)
	{
		if (shape == null)
		{
			return;
		}
		target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(shape.ohq()));
		if (shape.ohq() == FillMode2.Gradient)
		{
			Color foreColor = shape.ohm();
			if (!foreColor.IsEmpty)
			{
				target.__n5feceb66ffc86f38d952786c(ShadeColor(shape.ohm(), shape.oht()));
			}
			Color backColor = shape.oho();
			if (!backColor.IsEmpty)
			{
				target.__n6b86b273ff34fce19d6b804e(ShadeColor(shape.oho(), shape.oht()));
			}
		}
		if (shape.ohj())
		{
			WriteFillFormat(shape.ohs(), target);
		}
		target.__n5feceb66ffc86f38d952786c(shape.ohr());
	}

	private void WriteFillFormat(FillSource fill, ShapeTarget target)
	{
		FillTarget2 fillTarget = target.__nd4735e3a265e16eee03f5971();
		switch (fill.azup())
		{
		case FillKind.Pattern:
		{
			target.__n5feceb66ffc86f38d952786c(DrawingElement2.Pattern);
			// Here oho() is taken as the fore color and ohm() as the back color, the reverse of
			// the mapping in WriteLineFormat.
			Color foreColor = ToOpaque(fill.azun().oho());
			Color backColor = ToOpaque(fill.azun().ohm());
			fillTarget.__n5feceb66ffc86f38d952786c(foreColor, backColor, ValueConverter2.kce(fill.azvd()));
			return;
		}
		case FillKind.Gradient:
			target.__n5feceb66ffc86f38d952786c(DrawingElement2.Gradient);
			WriteGradientStops(fill.azur(), fillTarget.__n5feceb66ffc86f38d952786c());
			return;
		case FillKind.Picture:
		{
			target.__n5feceb66ffc86f38d952786c(DrawingElement2.Picture);
			// System.Drawing needs a stream-backed Image to keep its stream open, so disposing
			// this MemoryStream while the image is in use would break it.
			byte[] data = fill.azus().afgo();
			MemoryStream stream = new MemoryStream(data);
			Image image = Image.FromStream(stream);
			WriteRunProperties(fill, fill.azus(), fillTarget.__n6b86b273ff34fce19d6b804e());
			fillTarget.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(image);
			return;
		}
		default:
			return;
		}
	}

	private void WriteGradientStops(Descriptor gradient, FillTarget target)
	{
		target.__n5feceb66ffc86f38d952786c((float)gradient.tkg());
		target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(gradient.tke()));
		target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(gradient.tkf()));
		for (int i = 0; i < gradient.tjy().Count; i++)
		{
			GradientStop stop = gradient.tjy().aocf(i);
			Color color3 = stop.mbl().Color;
			int red = color3.R;
			Color color4 = stop.mbl().Color;
			int green = color4.G;
			Color color5 = stop.mbl().Color;
			int blue = color5.B;
			// Stop opacity is a percentage scaled to 0-255 with integer division, e.g. 50 gives
			// 50*255/100 = 127; the stop color's own alpha is dropped, and values outside 0-100
			// make FromArgb throw.
			Color stopColor = Color.FromArgb(stop.mbn() * 255 / 100, red, green, blue);
			target.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(stopColor, (float)stop.mbj());
		}
	}

	/// <summary>
	/// oht() is written even when brush is null; afgp() then selects either six values from afgr()
	/// or six from afgl().
	/// </summary>
	private void WriteRunProperties(FillSource fill, Brush2 brush, RunTarget target)
	{
		target.__n5feceb66ffc86f38d952786c(fill.azun().oht());
		if (brush == null)
		{
			return;
		}
		target.__n5feceb66ffc86f38d952786c(brush.afgp());
		if (brush.afgp())
		{
			target.__n5feceb66ffc86f38d952786c(brush.afgr().aobk());
			target.__n6b86b273ff34fce19d6b804e(brush.afgr().aobm());
			target.__nd4735e3a265e16eee03f5971(brush.afgr().aobn());
			target.__n4e07408562bedb8b60ce05c1(brush.afgr().aobl());
			target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(brush.afgr().aobp()));
			target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(brush.afgr().aobo()));
			return;
		}
		target.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(brush.afgl().has()));
		target.__n4b227777d4dd1fc61c6f884f(brush.afgl().hau());
		target.__nef2d127de37b942baad06145(brush.afgl().haz());
		target.__ne7f6c011776e8db7cd330b54(brush.afgl().hav());
		target.__n7902699be42c8a8e46fbbb45(brush.afgl().hax());
		target.__n2c624232cdd221771294dfbb(brush.afgl().hat());
	}
}
