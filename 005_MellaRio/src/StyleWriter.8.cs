/*
 * Copies a spreadsheet cell's formatting and text into a tree of writer objects, using
 * System.Drawing fonts, colors and images. WriteCell is the entry point: it passes the cell's
 * border to WriteBorder and its background to WriteBackground, then sets font, color, text and
 * runs. WriteBorder hands any brush to WriteBrush, and both WriteBrush and WriteCell reach
 * WriteBackground, which uses WriteRuns for gradient stops and WriteTextProperties for picture
 * fills. The hasPalette field picks between a fuller and a reduced property set in WriteCell and
 * WriteBorder, and the aare field supplies context data for both.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet;

internal partial class StyleWriter : IDisposable
{
	/// <summary>
	/// Border and background go first; font, color and text are set only afterwards.
	/// </summary>
	private void WriteCell(CellModel cell, ElementWriter writer, bool useContext)
	{
		string text;
		bool runsWritten;
		TextRun run;
		Color fontColor;
		Color alphaColor;
		Color opaqueColor;
		Color runColor;
		Color runAlphaColor;
		Color runOpaqueColor;
		this.WriteBorder(cell.ral(), writer.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e());
		this.WriteBackground(cell.ran(), writer.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c());
		// A font is built when rap() is non-null or raq() differs from -1; the color is then
		// copied only when wub.gyd() is false and the color is not Color.Empty.
		if (cell.rap() != null || cell.raq() != -1)
		{
			writer.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(cell.__n4a44dc15364204a80fe80e90()));
			if (!cell.__n4a44dc15364204a80fe80e90().wub.gyd())
			{
				fontColor = cell.__n4a44dc15364204a80fe80e90().wvn();
				if (!fontColor.IsEmpty)
				{
					alphaColor = cell.__n4a44dc15364204a80fe80e90().wvn();
					// A fully transparent color is made opaque by OR-ing 0xFF000000 into its ARGB
					// value, so 0x00336699 becomes 0xFF336699 and keeps its RGB.
					if (alphaColor.A == 0)
					{
						opaqueColor = cell.__n4a44dc15364204a80fe80e90().wvn();
						writer.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Color.FromArgb(opaqueColor.ToArgb() | -16777216));
					}
					else
					{
						writer.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(cell.__n4a44dc15364204a80fe80e90().wvn());
					}
				}
			}
		}
		// With hasPalette, the flag built from raa() or rac() is written even when rat() is true;
		// without it, all three values depend on rat() being false.
		if (hasPalette)
		{
			if (!cell.rat())
			{
				writer.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(cell.rbe());
				writer.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(cell.rbg());
			}
			writer.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(cell.raa() || cell.rac());
		}
		else
		{
			if (!cell.rat())
			{
				writer.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(cell.rbe());
				writer.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(cell.rbg());
				writer.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(cell.raa() || cell.rac());
			}
		}
		writer.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(true);
		writer.__n5feceb66ffc86f38d952786c(cell.acwx());
		// When acxf() is true and useContext is true but hasPalette is false, nothing is written
		// in this block.
		if (cell.acxf())
		{
			if (useContext)
			{
				if (hasPalette)
				{
					// Resolved text goes only when the context has exactly one item or alkd
					// accepts rfm(), and item 0 has a non-null atbv(); a null result falls back to
					// the string from RecordTableEnumerator.b.
					if (aare.rfo().Count == 1 || CharClassifier.alkd(aare.rfm()))
					{
						if (aare.rfo().ajpk(0).atbv() != null)
						{
							text = this.ResolveCellText(aare.rfo().ajpk(0));
							if (text != null)
							{
								outputFactory.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(text);
							}
							else
							{
								writer.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 14));
							}
						}
						else
						{
							writer.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 14));
						}
					}
					else
					{
						writer.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 14));
					}
				}
			}
			else
			{
				// Without context, the fallback string is written only when the cell's acwg field
				// is set.
				if (cell.acwg != null)
				{
					writer.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 14));
				}
			}
		}
		else
		{
			if (writer.__nd4735e3a265e16eee03f5971() != null)
			{
				writer.__n5feceb66ffc86f38d952786c(cell.acxc());
				if (cell.acxa() != null)
				{
					runsWritten = false;
					// The run font is used when the multi-run call returns true or there is
					// exactly one run; with three runs and a false result, or an empty list, run 0
					// is never read.
					if (cell.acxa().Count > 1)
					{
						runsWritten = this.WriteRuns(cell.acxa(), cell.acxc(), writer.__nef2d127de37b942baad06145());
					}
					if (runsWritten || cell.acxa().Count == 1)
					{
						run = (TextRun)cell.acxa()[0];
						writer.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(run.alhw()));
						runColor = run.alhw().wvn();
						if (!runColor.IsEmpty)
						{
							runAlphaColor = run.alhw().wvn();
							if (runAlphaColor.A == 0)
							{
								runOpaqueColor = run.alhw().wvn();
								writer.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Color.FromArgb(runOpaqueColor.ToArgb() | -16777216));
							}
							else
							{
								writer.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(run.alhw().wvn());
							}
						}
					}
				}
			}
			else
			{
				writer.__n5feceb66ffc86f38d952786c("");
			}
		}
		// Both values pass through ValueConverter.kcr before being written.
		writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(cell.acwt()));
		writer.__n6b86b273ff34fce19d6b804e(ValueConverter.kcr(cell.acwv()));
	}
	/// <summary>
	/// Style flags add up from the font's properties: bold and a non-zero underline value give Bold
	/// | Underline, and none of them gives Regular.
	/// </summary>
	private Font CreateFont(FontInfo fontInfo)
	{
		double size;
		string fontName;
		FontStyle style;
		FontMatch match;
		Font font;
		style = FontStyle.Regular;
		if (fontInfo.wuw())
		{
			style |= FontStyle.Bold;
		}
		if (fontInfo.wuu())
		{
			style |= FontStyle.Italic;
		}
		if (fontInfo.wvg() != 0)
		{
			style |= FontStyle.Underline;
		}
		if (fontInfo.wva())
		{
			style |= FontStyle.Strikeout;
		}
		size = fontInfo.wvj();
		fontName = fontInfo.wuv();
		// The Font constructor can throw, for example when the family lacks the requested style;
		// the catch then asks FontResolver2 for a match and keeps the same name and size with the
		// style the match returns, and an exception from that second constructor is not caught.
		try
		{
			font = new Font(fontName, (float)size, style);
		}
		catch
		{
			match = FontResolver2.apsi(fontName, style, false);
			font = new Font(fontInfo.wuv(), (float)size, match.zqg());
		}
		return font;
	}
	/// <summary>
	/// Compares name, size and the four style flags, returning false at the first difference.
	/// </summary>
	private bool FontsEqual(Font first, Font second)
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
		if (first.Underline != second.Underline)
		{
			return false;
		}
		if (first.Strikeout != second.Strikeout)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// A null border writes nothing; when apzk() is false only FillMode.None is written, and when
	/// apzm() is true only FillMode.Automatic, with no line values in either case.
	/// </summary>
	private void WriteBorder(BorderInfo border, BorderWriter writer)
	{
		Color lineColor;
		if (border == null)
		{
			return;
		}
		if (!border.apzk())
		{
			writer.__n5feceb66ffc86f38d952786c(FillMode.None);
			return;
		}
		if (border.apzm())
		{
			writer.__n5feceb66ffc86f38d952786c(FillMode.Automatic);
			return;
		}
		writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apzb()));
		lineColor = border.apys();
		// The boolean written marks whether the line color is empty; a non-empty color is written
		// with apyt() applied as its alpha percentage.
		if (!lineColor.IsEmpty)
		{
			writer.__n5feceb66ffc86f38d952786c(false);
			writer.__n5feceb66ffc86f38d952786c(this.WithAlphaPercent(border.apys(), border.apyt()));
		}
		else
		{
			writer.__n5feceb66ffc86f38d952786c(true);
		}
		if (hasPalette)
		{
			if (border.apzd())
			{
				// The width is scaled by suh() over 72, so a width of 2 with suh() of 96 becomes 2
				// × 96 / 72 ≈ 2.667.
				writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(border.apza() * aare.rfh().suh() / 72d);
			}
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyh()));
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyi()));
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyj()));
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyk()));
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyo()));
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyl()));
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyq()));
			writer.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ValueConverter.kcr(border.apyp()));
			writer.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ValueConverter.kcr(border.apym()));
			writer.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ValueConverter.kcr(border.apyr()));
			if (border.apzn() != null)
			{
				this.WriteBrush(border.apzn(), writer.__n4e07408562bedb8b60ce05c1());
			}
		}
		else
		{
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(border.apyy()));
			writer.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((double)ValueConverter.kcr(border.apyz()));
		}
	}
	/// <summary>
	/// A null node writes nothing; otherwise its kind is written first, and colors are written only
	/// for the Pattern kind.
	/// </summary>
	private void WriteBrush(BaseNode node, ITextStyleHost host)
	{
		Color backColor;
		Color foreColor;
		if (node == null)
		{
			return;
		}
		host.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(node.oid()));
		if (node.oid() == ElementKind2.Pattern)
		{
			backColor = node.ohz();
			// Each pattern color is written only if it is not Color.Empty, and both take oig() as
			// their alpha percentage.
			if (!backColor.IsEmpty)
			{
				host.__n5feceb66ffc86f38d952786c(this.WithAlphaPercent(node.ohz(), node.oig()));
			}
			foreColor = node.oib();
			if (!foreColor.IsEmpty)
			{
				host.__n6b86b273ff34fce19d6b804e(this.WithAlphaPercent(node.oib(), node.oig()));
			}
		}
		// A nested fill is written through WriteBackground only when ohw() is true, and oie() is
		// written on every non-null path.
		if (node.ohw())
		{
			this.WriteBackground(node.oif(), host);
		}
		host.__n5feceb66ffc86f38d952786c(node.oie());
	}
	private void WriteBackground(FillInfo fill, ITextStyleHost host)
	{
		EffectList effects;
		// The effect list is fetched once and shared by the gradient, picture and pattern
		// branches; any other fill kind writes nothing.
		effects = host.__nd4735e3a265e16eee03f5971();
		switch (fill.azuy())
		{
			case DataType.acuf:
				host.__n5feceb66ffc86f38d952786c(FillMode.Gradient);
				this.WriteRuns(fill.azva(), effects.__n5feceb66ffc86f38d952786c());
				break;
			case DataType.acuh:
				host.__n5feceb66ffc86f38d952786c(FillMode.Picture);
				byte[] imageData = fill.azvb().afhb();
				// The MemoryStream is not disposed here, because an Image made by Image.FromStream
				// needs its stream to stay open for its lifetime.
				System.IO.MemoryStream stream = new System.IO.MemoryStream(imageData);
				Image image = Image.FromStream(stream);
				this.WriteTextProperties(fill, fill.azvb(), effects.__n6b86b273ff34fce19d6b804e());
				effects.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(image);
				break;
			case DataType.acud:
				host.__n5feceb66ffc86f38d952786c(FillMode.Pattern);
				// Both pattern colors are passed through ToOpaqueColor before they reach the
				// effect list.
				Color foreColor = this.ToOpaqueColor(fill.azuw().oib());
				Color backColor = this.ToOpaqueColor(fill.azuw().ohz());
				effects.__n5feceb66ffc86f38d952786c(foreColor, backColor, ValueConverter.kcr(fill.azvm()));
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Writes the gradient's three header values, then one color stop per entry in the order the
	/// list holds them.
	/// </summary>
	private void WriteRuns(TextRunList gradient, GraphicsSurface surface)
	{
		surface.__n5feceb66ffc86f38d952786c((float)gradient.tkt());
		surface.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(gradient.tkr()));
		surface.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(gradient.tks()));
		for (int index = 0; index < gradient.tkl().Count; index++)
		{
			RunProperties stop = gradient.tkl().aocr(index);
			Color redSource = stop.mby().Color;
			int red = redSource.R;
			Color greenSource = stop.mby().Color;
			int green = greenSource.G;
			Color blueSource = stop.mby().Color;
			int blue = blueSource.B;
			// The stop's alpha percentage becomes a 0–255 alpha by integer math, so 50 gives 50 ×
			// 255 / 100 = 127; values over 100 give more than 255, which Color.FromArgb rejects
			// with an ArgumentException.
			Color stopColor = Color.FromArgb(stop.mca() * 255 / 100, red, green, blue);
			surface.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(stopColor, (float)stop.mbw());
		}
	}
	/// <summary>
	/// The fill's oig() value is written even when format is null; afhc() then chooses which of two
	/// sets of six values is written.
	/// </summary>
	private void WriteTextProperties(FillInfo fill, CellFormat2 format, TextWriter writer)
	{
		writer.__n5feceb66ffc86f38d952786c(fill.azuw().oig());
		if (format != null)
		{
			writer.__n5feceb66ffc86f38d952786c(format.afhc());
			if (format.afhc())
			{
				writer.__n5feceb66ffc86f38d952786c(format.afhe().aobw());
				writer.__n6b86b273ff34fce19d6b804e(format.afhe().aoby());
				writer.__nd4735e3a265e16eee03f5971(format.afhe().aobz());
				writer.__n4e07408562bedb8b60ce05c1(format.afhe().aobx());
				writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(format.afhe().aocb()));
				writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(format.afhe().aoca()));
			}
			else
			{
				writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(format.afgy().hbd()));
				writer.__n4b227777d4dd1fc61c6f884f(format.afgy().hbf());
				writer.__nef2d127de37b942baad06145(format.afgy().hbk());
				writer.__ne7f6c011776e8db7cd330b54(format.afgy().hbg());
				writer.__n7902699be42c8a8e46fbbb45(format.afgy().hbi());
				writer.__n2c624232cdd221771294dfbb(format.afgy().hbe());
			}
		}
	}
}
