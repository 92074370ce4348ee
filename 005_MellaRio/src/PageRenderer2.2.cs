/*
 * Copies layout, text and formatting from an item read out of the document onto the writers that a
 * RenderContext2 exposes. The first RenderPage sends a page either through the plot-area path or
 * through the report-item path, and each path follows the same order. It reads the object with a
 * fresh ItemReader, sets the bounds on reg() and on the canvas, writes the four writers rei, rej,
 * rek and rel and the text element, and in a finally block calls __ne629fa… on the object that
 * __n5feceb… returns. The second RenderPage runs the fill and border pass, which matches rows to
 * series or cells through the binary-search helpers findSeries and findCell. Most positions are
 * converted by multiplying by 4000 and dividing by a horizontal or vertical divisor.
 */
using System;
using System.Drawing;

partial class PageRenderer2
{
	/// <summary>
	/// Exactly one path runs: it is renderPlotAreaPage when document.rdu().sqt().aemx() is true,
	/// and renderItemPage otherwise.
	/// </summary>
	internal void RenderPage(RenderContext2 document, bool content)
	{
		if (document.rdu().sqt().aemx())
		{
			renderPlotAreaPage(document, content);
			return;
		}
		renderItemPage(document, content);
	}

	private void renderItemPage(RenderContext2 document, bool content)
	{
		using (ItemReader reader = new ItemReader(null))
		{
			// The item is declared outside the try so that the finally block can see it; it stays
			// null if aaqg throws or returns nothing, and the finally block then skips its call.
			ReportItem item = null;
			try
			{
				item = reader.aaqg(document);
				if (item == null)
				{
					return;
				}
				Rectangle itemBounds = item.__n2c624232cdd221771294dfbb();
				Rectangle childBounds = item.agad().afxt();
				// When agaj() is true, the item's child rectangle also becomes the qzg bounds;
				// otherwise the item's own rectangle is used. aads always receives the child
				// rectangle.
				if (item.agaj())
				{
					document.reg().qzg(childBounds.X, childBounds.Y, childBounds.Width, childBounds.Height);
				}
				else
				{
					document.reg().qzg(itemBounds.X, itemBounds.Y, itemBounds.Width, itemBounds.Height);
				}
				document.reg().aads(childBounds.X, childBounds.Y, childBounds.Width, childBounds.Height);
				Rectangle canvasBounds = item.agab().atub().afxt();
				Canvas canvas = document.reo();
				canvas.qzg(canvasBounds.X, canvasBounds.Y, canvasBounds.Width, canvasBounds.Height);
				// The page-definition pass runs first, so the StyleProperties writes that follow
				// reach the same writers after it. Only rei and rel get the three-argument style
				// overload with its extra flag.
				write(document, item);
				write(document.rej(), (StyleProperties)item.agae());
				write(document.rei(), item.__n4e07408562bedb8b60ce05c1(), item.__n7a61b53701befdae0eeeffae());
				write(document.rek(), (StyleProperties)item.agaf());
				write(document.rel(), item.__n2fca346db656187102ce806a(), item.__n7a61b53701befdae0eeeffae());
				// The text element is optional. It is renamed only when acvq() is true and the
				// source string differs from "". Its bounds are set only when acvn() returns a
				// non-empty value.
				TextElement psObj = document.red();
				if (psObj != null)
				{
					if (psObj.acvq() && item.__n4fc82b26aecb47d2868c4efb().__nd4735e3a265e16eee03f5971() != "")
					{
						psObj.acvh(item.__n4fc82b26aecb47d2868c4efb().__nd4735e3a265e16eee03f5971());
					}
					if (psObj.acvn() != null && psObj.acvn() != "")
					{
						Rectangle textBoxBounds = item.agah().kas().__nef2d127de37b942baad06145();
						psObj.__n4e07408562bedb8b60ce05c1(textBoxBounds.X, textBoxBounds.Y, textBoxBounds.Width, textBoxBounds.Height);
						Rectangle boundsRect = item.agah().kas().afxt();
						psObj.qzg(boundsRect.X, boundsRect.Y, boundsRect.Width, boundsRect.Height);
						((ElementBase)psObj).__n4e07408562bedb8b60ce05c1(boundsRect.X);
						psObj.qzg(boundsRect.Y);
					}
				}
				// Each row of reb() is matched to its CellDefinition entry by findCell.
				write(document.reb(), item.agac());
			}
			finally
			{
				if (item != null && item.__n5feceb66ffc86f38d952786c() != null)
				{
					item.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
				}
			}
		}
	}

	/// <summary>
	/// Pairs each writer with its page definition: afzx goes to rei, afzy to rel, agae to rej and
	/// agaf to rek.
	/// </summary>
	private void write(RenderContext2 header, ReportItem document)
	{
		write(header.rei(), document.afzx());
		write(header.rel(), document.afzy());
		write(header.rej(), document.agae());
		write(header.rek(), document.agaf());
	}

	private void write(ElementWriter header, PageDefinition border)
	{
		// This write happens before the text-element check, so tlr receives the converted opb()
		// value even when tnf() is null.
		header.tlr(UnitConverter.kbh(border.opb()));
		TextElement psObj = header.tnf();
		if (psObj == null)
		{
			return;
		}
		if (psObj.acvq() && border.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
		{
			psObj.acvh(border.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());
		}
		if (psObj.acvn() == null || psObj.acvn() == "")
		{
			return;
		}
		// Rectangle is a struct, so lineRect is a copy, and rescaling it leaves the source
		// rectangle unchanged.
		Rectangle lineRect = border.opd().kas().afww;
		// This is integer arithmetic, so the result truncates. An X of 1234 with a divisor of 8000
		// gives 4,936,000 / 8000 = 617. A divisor of 0 throws DivideByZeroException. The product
		// fits in int only while the coordinate's magnitude stays at or below 536,870.
		lineRect.X = lineRect.X * 4000 / border.ooz().__nd4735e3a265e16eee03f5971();
		lineRect.Y = lineRect.Y * 4000 / border.ooz().__n4e07408562bedb8b60ce05c1();
		lineRect.Width = lineRect.Width * 4000 / border.ooz().__nd4735e3a265e16eee03f5971();
		lineRect.Height = lineRect.Height * 4000 / border.ooz().__n4e07408562bedb8b60ce05c1();
		psObj.__n4e07408562bedb8b60ce05c1(lineRect.X, lineRect.Y, lineRect.Width, lineRect.Height);
		Rectangle boundRect = border.opd().kas().afxt();
		psObj.qzg(boundRect.X, boundRect.Y, boundRect.Width, boundRect.Height);
		((ElementBase)psObj).__n4e07408562bedb8b60ce05c1(boundRect.X);
		psObj.qzg(boundRect.Y);
	}

	/// <summary>
	/// This mirrors renderItemPage for a PlotArea2. It adds writeTransform and the writeAnchor
	/// calls, and it ends with the fill and border pass.
	/// </summary>
	private void renderPlotAreaPage(RenderContext2 document, bool content)
	{
		using (ItemReader reader = new ItemReader(null))
		{
			PlotArea2 shape = null;
			try
			{
				shape = reader.aaqh(document);
				if (shape == null)
				{
					return;
				}
				Rectangle shapeBounds = shape.__n4a44dc15364204a80fe80e90();
				Rectangle childBounds = shape.akac().hho();
				if (shape.akal())
				{
					document.reg().qzg(childBounds.X, childBounds.Y, childBounds.Width, childBounds.Height);
				}
				else
				{
					document.reg().qzg(shapeBounds.X, shapeBounds.Y, shapeBounds.Width, shapeBounds.Height);
				}
				document.reg().aads(childBounds.X, childBounds.Y, childBounds.Width, childBounds.Height);
				Rectangle canvasBounds = shape.akaa().rmk().hho();
				Canvas canvas = document.reo();
				canvas.qzg(canvasBounds.X, canvasBounds.Y, canvasBounds.Width, canvasBounds.Height);
				write(document.rej(), (StyleProperties)shape.akad());
				write(document.rei(), shape.__ne7f6c011776e8db7cd330b54(), shape.__n7a61b53701befdae0eeeffae());
				write(document.rek(), (StyleProperties)shape.akae());
				write(document.rel(), shape.__n7902699be42c8a8e46fbbb45(), shape.__n7a61b53701befdae0eeeffae());
				// writeTransform does nothing unless akal() is true, which is the same flag that
				// chose the child rectangle above.
				writeTransform(document, shape);
				TextElement psObj = document.red();
				if (psObj != null)
				{
					if (psObj.acvq() && shape.__n4fc82b26aecb47d2868c4efb().__nd4735e3a265e16eee03f5971() != "")
					{
						psObj.acvh(shape.__n4fc82b26aecb47d2868c4efb().__nd4735e3a265e16eee03f5971());
					}
					if (psObj.acvn() != null && psObj.acvn() != "")
					{
						Rectangle textBoxBounds = shape.akag().ajwp().hhp();
						psObj.__n4e07408562bedb8b60ce05c1(textBoxBounds.X, textBoxBounds.Y, textBoxBounds.Width, textBoxBounds.Height);
						Rectangle boundsRect = shape.akag().ajwp().hho();
						psObj.qzg(boundsRect.X, boundsRect.Y, boundsRect.Width, boundsRect.Height);
					}
				}
				// The anchors are written after the style writes, so each writer's text element
				// gets its bounds last in this path.
				writeAnchor(document.rei(), shape.ajzw());
				writeAnchor(document.rel(), shape.ajzx());
				writeAnchor(document.rej(), shape.akad());
				writeAnchor(document.rek(), shape.akae());
				write(document, shape);
			}
			finally
			{
				if (shape != null && shape.__n5feceb66ffc86f38d952786c() != null)
				{
					shape.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
				}
			}
		}
	}

	/// <summary>
	/// This does the same text-element work as the PageDefinition overload of write. It has no
	/// leading tlr call and no trailing one-value X and Y writes. It returns early when there is no
	/// text element or when acvn() is empty.
	/// </summary>
	private void writeAnchor(ElementWriter header, ChartCanvas borders)
	{
		TextElement psObj = header.tnf();
		if (psObj == null)
		{
			return;
		}
		if (psObj.acvq() && borders.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971() != "")
		{
			psObj.acvh(borders.__n5f9c4ab08cac7457e9111a30().__nd4735e3a265e16eee03f5971());
		}
		if (psObj.acvn() == null || psObj.acvn() == "")
		{
			return;
		}
		// hgq is copied into a local struct and then truncated by integer division. For example, a
		// Y of 500 with a vertical divisor of 3000 gives 2,000,000 / 3000 = 666.
		Rectangle psRect = borders.aqmh().ajwp().hgq;
		psRect.X = psRect.X * 4000 / borders.aqmc().__nd4735e3a265e16eee03f5971();
		psRect.Y = psRect.Y * 4000 / borders.aqmc().__n4e07408562bedb8b60ce05c1();
		psRect.Width = psRect.Width * 4000 / borders.aqmc().__nd4735e3a265e16eee03f5971();
		psRect.Height = psRect.Height * 4000 / borders.aqmc().__n4e07408562bedb8b60ce05c1();
		psObj.__n4e07408562bedb8b60ce05c1(psRect.X, psRect.Y, psRect.Width, psRect.Height);
		Rectangle textBoundsRect = borders.aqmh().ajwp().hho();
		psObj.qzg(textBoundsRect.X, textBoundsRect.Y, textBoundsRect.Width, textBoundsRect.Height);
	}

	private void write(ElementWriter header, StyleProperties psbean, bool flag)
	{
		// The extra value __n535fa… is written only when the writer reports tnb(), and only if the
		// writer's tnh() is 0 or the style's kind is DateField 1.
		if ((int)header.tnh() == 0 || psbean.__n4e07408562bedb8b60ce05c1() == (DateField)1)
		{
			if (header.tnb())
			{
				header.tlr(psbean.__n535fa30d7e25dd8a49f15367());
			}
		}
		header.tlr(psbean.__n8527a891e224136950ff32ca());
		// Both branches write the same __nb17… object. A non-zero kind also sets the two converted
		// modes through tlz and tme. A kind of 0 writes only the plain values.
		if ((int)psbean.__n4e07408562bedb8b60ce05c1() != 0)
		{
			header.tlr((object)psbean.__nb17ef6d19c7a5b1ee83b907c());
			header.tlz(toConvertMode(psbean.__ne629fa6598d732768f7c726b()));
			header.tme(toConvertMode(psbean.__nd4735e3a265e16eee03f5971()));
		}
		else
		{
			header.tlr((object)psbean.__nb17ef6d19c7a5b1ee83b907c());
		}
		header.tlz(psbean.__n4ec9599fc203d176a301536c());
		if ((int)psbean.__n4e07408562bedb8b60ce05c1() == 0)
		{
			header.tma((object)psbean.__nf5ca38f748a1d6eaf726b8a4());
			return;
		}
		// This point is reached only for a non-zero kind, which additionally gets the converted
		// __n9400… mode.
		header.tma((object)psbean.__nf5ca38f748a1d6eaf726b8a4());
		header.tlr(toConvertMode(psbean.__n9400f1b21cb527d7fa3d3eab()));
	}

	private void write(ElementWriter header, StyleProperties psbean)
	{
		// tmi is always written. Each of the other four values is copied only when the writer's
		// matching flag is true, so a writer with every flag false receives only tmi.
		header.tmi(psbean.__n19581e27de7ced00ff1ce50b());
		if (header.tmf())
		{
			header.tlr(psbean.__n8527a891e224136950ff32ca());
		}
		if (header.tmd())
		{
			header.tlr((object)psbean.__nb17ef6d19c7a5b1ee83b907c());
		}
		if (header.tmk())
		{
			header.tlz(psbean.__n4ec9599fc203d176a301536c());
		}
		if (header.tlv())
		{
			header.tma((object)psbean.__nf5ca38f748a1d6eaf726b8a4());
		}
	}

	/// <summary>
	/// Indices at or past Count return null. The fast path trusts position A_1 when that entry's
	/// __n5feceb… equals A_1. Otherwise it falls back to a search of the whole set by afvh().
	/// </summary>
	private ChartSeries findSeries(ChartSeriesSet A_0, int A_1)
	{
		if (A_1 >= A_0.Count)
		{
			return null;
		}
		ChartSeries txBox = A_0.olo(A_1);
		if (txBox.__n5feceb66ffc86f38d952786c() != A_1)
		{
			return findSeries(A_0, A_1, 0, A_0.Count - 1);
		}
		return txBox;
	}

	/// <summary>
	/// A binary search over A_2..A_3 inclusive. It relies on the entries being in ascending afvh()
	/// order. Ranges of one or two entries are compared directly. Larger ranges check the last
	/// entry, then the midpoint when the key lies strictly between the end keys, and otherwise only
	/// the first entry can match.
	/// </summary>
	private ChartSeries findSeries(ChartSeriesSet A_0, int A_1, int A_2, int A_3)
	{
		int condition = A_3 - A_2;
		if (condition == 0)
		{
			ChartSeries textbox = A_0.olo(A_2);
			if (A_1 != textbox.afvh())
			{
				return null;
			}
			return textbox;
		}
		if (condition == 1)
		{
			ChartSeries textbox1 = A_0.olo(A_2);
			ChartSeries textbox2 = A_0.olo(A_3);
			if (A_1 == textbox1.afvh())
			{
				return textbox1;
			}
			if (A_1 == textbox2.afvh())
			{
				return textbox2;
			}
			return null;
		}
		ChartSeries textbox3 = A_0.olo(A_2);
		ChartSeries textbox4 = A_0.olo(A_3);
		if (A_1 > textbox4.afvh())
		{
			return null;
		}
		if (A_1 == textbox4.afvh())
		{
			return textbox4;
		}
		// Example with keys [2,5,7,9,12] at 0..4, looking for 9. The midpoint is 2 with key 7, and
		// 9 > 7, so the search recurses on 3..3 and finds 9 there. Both ends are excluded from the
		// recursion because they were already compared.
		if (A_1 > textbox3.afvh() && A_1 < textbox4.afvh())
		{
			int subSec = (A_3 + A_2) / 2;
			ChartSeries textbox5 = A_0.olo(subSec);
			if (A_1 > textbox5.afvh())
			{
				// When A_3 is the midpoint plus one, no unchecked index remains above the
				// midpoint, because A_3 was already compared; the search then returns null.
				if (A_3 - subSec != 1)
				{
					return findSeries(A_0, A_1, subSec + 1, A_3 - 1);
				}
				return null;
			}
			if (A_1 == textbox5.afvh())
			{
				return textbox5;
			}
			if (subSec - A_2 != 1)
			{
				return findSeries(A_0, A_1, A_2 + 1, subSec - 1);
			}
			return null;
		}
		if (A_1 != textbox3.afvh())
		{
			return null;
		}
		return textbox3;
	}

	/// <summary>
	/// Float math plus 0.5 rounds to nearest for non-negative results. For example, an X of 1001
	/// with a divisor of 3000 gives 1334.67 + 0.5, which casts to 1335. This differs from the
	/// truncating integer division used in the anchor writes.
	/// </summary>
	private System.Drawing.Rectangle scaleRectangle(System.Drawing.Rectangle rectSrc, ZoomScale shape)
	{
		System.Drawing.Rectangle destRect = System.Drawing.Rectangle.Empty;
		destRect.X = (int)(rectSrc.X * 4000F / shape.__nd4735e3a265e16eee03f5971() + 0.5);
		destRect.Y = (int)(rectSrc.Y * 4000F / shape.__n4e07408562bedb8b60ce05c1() + 0.5);
		destRect.Width = (int)(rectSrc.Width * 4000F / shape.__nd4735e3a265e16eee03f5971() + 0.5);
		destRect.Height = (int)(rectSrc.Height * 4000F / shape.__n4e07408562bedb8b60ce05c1() + 0.5);
		return destRect;
	}

	/// <summary>
	/// Horizontal values are divided by __nd4735…, vertical ones by __n4e0740…, and each is rounded
	/// as in scaleRectangle.
	/// </summary>
	private void writeTransform(RenderContext2 document, PlotArea2 psbean)
	{
		if (!psbean.akal())
		{
			return;
		}
		ShapeWriter psTransform = document.rff();
		ChartAxis transform = psbean.akah();
		psTransform.ohk((int)(transform.afsi() * 4000F / psbean.__nd4735e3a265e16eee03f5971() + 0.5));
		// Half of afsg() is subtracted before scaling. For example, afsd 1000, afsg 400 and a
		// divisor of 2000 give (1000 − 200) × 4000 / 2000 = 1600.
		psTransform.ohm((int)((transform.afsd() - transform.afsg() / 2F) * 4000F / psbean.__n4e07408562bedb8b60ce05c1() + 0.5));
		psTransform.ohn((int)(transform.afse() * 4000F / psbean.__nd4735e3a265e16eee03f5971() + 0.5));
		psTransform.ohj((int)(transform.afsg() * 4000F / psbean.__n4e07408562bedb8b60ce05c1() + 0.5));
		psTransform.ohl((int)(transform.afsf() * 4000F / psbean.__nd4735e3a265e16eee03f5971() + 0.5));
	}

	/// <summary>
	/// Maps DateUnit 2 to ConvertMode 1 and DateUnit 3 to ConvertMode 2; every other value maps to
	/// ConvertMode 0.
	/// </summary>
	private ConvertMode toConvertMode(DateUnit lineEndModel)
	{
		DateUnit type = lineEndModel;
		switch (type)
		{
			case (DateUnit)2:
				return (ConvertMode)1;
			case (DateUnit)3:
				return (ConvertMode)2;
		}
		return (ConvertMode)0;
	}

	internal void RenderPage(RenderContext2 document)
	{
		// Only RenderState 1 writes anything. Any other state goes to renderEmptyPage, whose body
		// is empty.
		if (document.rgf() == (RenderState)1)
		{
			renderPlotArea(document);
		}
		else
		{
			renderEmptyPage(document);
		}
	}

	private void renderPlotArea(RenderContext2 document)
	{
		using (ItemReader wm = new ItemReader(null))
		{
			// aapx is set before aaqh reads, so the flag is in effect for that read.
			wm.aapx = true;
			PlotArea2 shape = null;
			try
			{
				shape = wm.aaqh(document);
				if (shape == null)
				{
					return;
				}
				write(document, shape);
				// When the child's __n4fc82… is false and the shape's __n535fa… is true, the text
				// is cleared to "" with zero bounds. The reg() bounds are then reset from the
				// shape and child rectangles, after the formatting pass.
				if (!shape.akac().__n4fc82b26aecb47d2868c4efb() && shape.__n535fa30d7e25dd8a49f15367())
				{
					document.rec().acvh("");
					document.rec().qzg(0, 0, 0, 0);
					Rectangle rect = shape.__n4a44dc15364204a80fe80e90();
					document.reg().qzg(rect.X, rect.Y, rect.Width, rect.Height);
					rect = shape.akac().hho();
					document.reg().aads(rect.X, rect.Y, rect.Width, rect.Height);
				}
			}
			finally
			{
				if (shape != null && shape.__n5feceb66ffc86f38d952786c() != null)
				{
					shape.__n5feceb66ffc86f38d952786c().__ne629fa6598d732768f7c726b();
				}
			}
		}
	}

	private void write(RenderContext2 shapeDoc, PlotArea2 psbean)
	{
		if (psbean == null)
		{
			return;
		}
		// zfs is computed before any write and gates the final block, which handles the reg()
		// shape kind and the rff() and rfd() formats.
		bool zfs = ValueChecks.alin(shapeDoc.rdz());
		write((ElementBase)shapeDoc.reh(), psbean.ajzy(), shapeDoc);
		write((ElementBase)shapeDoc.reg(), psbean.akac(), shapeDoc);
		write((ElementBase)shapeDoc.reo(), psbean.akaa().rmk(), shapeDoc);
		// The rec() element is formatted only when red() returns a text element.
		if (shapeDoc.red() != null)
		{
			write((ElementBase)shapeDoc.rec(), psbean.akag().ajwp(), shapeDoc);
		}
		write(shapeDoc.rei(), psbean.ajzw());
		write(shapeDoc.rel(), psbean.ajzx());
		write(shapeDoc.rej(), psbean.akad());
		write(shapeDoc.rek(), psbean.akae());
		write(shapeDoc.reb(), psbean.akab(), psbean);
		if (!zfs)
		{
			return;
		}
		// A shape kind of 0 is replaced with ShapeKind 1; any other kind is kept.
		if ((int)shapeDoc.reg().qzb().ogr() == 0)
		{
			shapeDoc.reg().qzb().ogq((ShapeKind)1);
		}
		write((TextFormat)shapeDoc.rff(), psbean.akai().afsb());
		write(shapeDoc.rff().ohb(), psbean.akai().afsa(), shapeDoc);
		write((TextFormat)shapeDoc.rfd(), psbean.ajzz().azwu());
		write(shapeDoc.rfd().ohb(), psbean.ajzz().azwt(), shapeDoc);
	}

	/// <summary>
	/// Writes the fill through qzb() and the border through qyz() from the row definition's hhf and
	/// hhg.
	/// </summary>
	private void write(ElementBase shapeFillFormat, RowDefinition psbean, RenderContext2 shapeDoc)
	{
		write(shapeFillFormat.qzb(), psbean.hhf());
		write(shapeFillFormat.qyz(), psbean.hhg(), shapeDoc);
	}

	private void write(TextFormat header, TextSource psbean)
	{
		// A format whose ogr() is non-zero is left untouched.
		if ((int)header.ogr() != 0)
		{
			return;
		}
		TextDecoration presetType = psbean.ajxm();
		switch (presetType)
		{
			// For these decoration values, the source, not the format, is marked Visibility 0, and
			// no color is copied.
			case (TextDecoration)8:
			case (TextDecoration)9:
			case (TextDecoration)10:
			case (TextDecoration)12:
			case (TextDecoration)13:
				psbean.__n5feceb66ffc86f38d952786c((Visibility)0);
				return;
		}
		Color innerFill = psbean.__n4e07408562bedb8b60ce05c1();
		// Color.IsEmpty is true only for an uninitialized Color. An empty color hides the source
		// instead of being written.
		if (!innerFill.IsEmpty)
		{
			header.ogq(psbean.__n4e07408562bedb8b60ce05c1());
		}
		else
		{
			psbean.__n5feceb66ffc86f38d952786c((Visibility)0);
		}
	}

	private void write(BorderFormat header, BorderSource psbean, RenderContext2 document)
	{
		// Borders whose apxm() is non-zero are left as they are. An empty color writes Orientation
		// 2 and stops.
		if ((int)header.apxm() != 0)
		{
			return;
		}
		Color fillColor = psbean.__n5feceb66ffc86f38d952786c();
		if (fillColor.IsEmpty)
		{
			header.apwp((Orientation)2);
			return;
		}
		header.apwp(psbean.__n5feceb66ffc86f38d952786c());
		if (header.apxo())
		{
			return;
		}
		if (psbean.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() == 0.0)
		{
			return;
		}
		// The width is written only when apxo() is false and the width is non-zero. It is scaled
		// by 72 over document.rdu().ssu(), so a width of 4 with an ssu of 96 gives 3.0.
		header.apxf(psbean.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c() * 72.0 / document.rdu().ssu());
	}

	private void write(TextRunWriter header, TextRunDefinition psbean)
	{
		// The converted value is written only while afgf() is 0. The fill and the border are
		// written every time.
		if ((int)header.afgf() == 0)
		{
			header.afgd(UnitConverter.kbh(psbean.__n4e07408562bedb8b60ce05c1()));
		}
		write(header.afge(), psbean.adui());
		write(header.afgd(), psbean.aduj(), header.afgo());
	}

	private void write(ElementWriter lineStyle, ChartCanvas psbean)
	{
		// Nothing is written unless the canvas's __n19581… flag is true.
		if (!psbean.__n19581e27de7ced00ff1ce50b())
		{
			return;
		}
		if (lineStyle.tnf() != null)
		{
			// The text element gets the fill and border, and its shape kind is forced from 0 to 1,
			// as happens in the zfs block.
			write((ElementBase)lineStyle.tng(), psbean.aqmh().ajwp(), lineStyle.tlp());
			if ((int)lineStyle.tng().qzb().ogr() == 0)
			{
				lineStyle.tng().qzb().ogq((ShapeKind)1);
			}
		}
		if (lineStyle.tlx() != null)
		{
			write((ElementBase)lineStyle.tmw(), psbean.__n4b227777d4dd1fc61c6f884f().aqhw(), lineStyle.tlp());
			if ((int)lineStyle.tmw().qzb().ogr() == 0)
			{
				lineStyle.tmw().qzb().ogq((ShapeKind)1);
			}
		}
		write(lineStyle.tmm(), psbean.aqme(), lineStyle.tlp());
		write(lineStyle.tnn(), psbean.aqlw(), lineStyle.tlp());
		write(lineStyle.tnp(), psbean.aqlw(), lineStyle.tlp());
	}

	private void write(RowCollection header, ChartSeriesSet psbean, PlotArea2 document)
	{
		// Rows whose aszm() index has no matching series are skipped.
		for (int rowIndex = 0; rowIndex < header.Count; rowIndex++)
		{
			ItemRow txbx = header.ajnv(rowIndex);
			ChartSeries rect = findSeries(psbean, txbx.aszm());
			if (rect == null)
			{
				continue;
			}
			txbx.atah(rect.__n19581e27de7ced00ff1ce50b());
			// The row-level formats are written only when alio(atbc()) is false. When it is true,
			// each cell's formats are written instead, regardless of its three slots.
			if (!ValueChecks.alio(txbx.atbc()))
			{
				write(txbx.aszt(), rect.afuq());
				write(txbx.aszw(), rect.afup(), header.ajny());
				write(txbx.atbg(), rect.afur());
			}
			for (int index = 0; index < rect.__n4fc82b26aecb47d2868c4efb().Count; index++)
			{
				CellItem paragraph = rect.afut().hgd(index);
				CellStyle psontextbox = txbx.aszn().jxi(index);
				if (psontextbox == null || paragraph == null)
				{
					continue;
				}
				psontextbox.aagd(paragraph.__n4fc82b26aecb47d2868c4efb());
				psontextbox.aagf(paragraph.__nb17ef6d19c7a5b1ee83b907c());
				RectangleF psRect = paragraph.__n2c624232cdd221771294dfbb();
				// These positions use float division and are truncated by the int casts below,
				// without the +0.5 rounding of scaleRectangle. For example, 300 × 4000 / 1200 =
				// 1000.
				float x = psRect.X * 4000F / rect.aful().__nd4735e3a265e16eee03f5971();
				RectangleF psRect1 = paragraph.__n2c624232cdd221771294dfbb();
				float y = psRect1.Y * 4000F / rect.aful().__n4e07408562bedb8b60ce05c1();
				RectangleF psRect2 = paragraph.__n2c624232cdd221771294dfbb();
				float width = psRect2.Width * 4000F / rect.aful().__nd4735e3a265e16eee03f5971();
				RectangleF psRect3 = paragraph.__n2c624232cdd221771294dfbb();
				float height = psRect3.Height * 4000F / rect.aful().__n4e07408562bedb8b60ce05c1();
				psontextbox.aagd((int)x, (int)y);
				psontextbox.aagf((int)width, (int)height);
				if (psontextbox.aagl() != null || psontextbox.aagj() != null || psontextbox.aagn() != null || ValueChecks.alio(txbx.atbc()))
				{
					write(psontextbox.aagk(), paragraph.aqji());
					write(psontextbox.aagi(), paragraph.aqjj(), header.ajny());
					write(psontextbox.aagm(), paragraph.__n4b227777d4dd1fc61c6f884f());
				}
				if (!paragraph.aqjk().atrc())
				{
					continue;
				}
				// hgq is padded by TextFormatter.xex on each side: vertically always, and
				// horizontally only when __n8527… is true. With an xex of 3, a Y of 10 and a
				// Height of 20 become 7 and 26.
				Rectangle psspbBounds = paragraph.aqjk().atrb().hgq;
				if (paragraph.aqjk().__n8527a891e224136950ff32ca())
				{
					psspbBounds.X -= TextFormatter.xex;
					psspbBounds.Width += 2 * TextFormatter.xex;
				}
				psspbBounds.Y -= TextFormatter.xex;
				psspbBounds.Height += 2 * TextFormatter.xex;
				// The PlotArea2 is used as the ZoomScale that supplies both divisors.
				Rectangle TxtRects = scaleRectangle(psspbBounds, (ZoomScale)document);
				psontextbox.aagv().__n4e07408562bedb8b60ce05c1(TxtRects.X, TxtRects.Y, TxtRects.Width, TxtRects.Height);
				Rectangle TextAreaRect = paragraph.aqjk().atrb().hgp;
				Rectangle TxtBounds = scaleRectangle(TextAreaRect, (ZoomScale)document);
				psontextbox.aagv().qzg(TxtBounds.X, TxtBounds.Y, TxtBounds.Width, TxtBounds.Height);
			}
			// Border segments pair with row items by position, and a missing row item leaves its
			// segment unwritten.
			for (int i = 0; i < txbx.atar().Count; i++)
			{
				RowSegment border = txbx.atar().gzg(i);
				RowItem textRegion = rect.afuu().__n6b86b273ff34fce19d6b804e(i);
				if (textRegion != null)
				{
					write((BorderFormat)border, textRegion.aalt(), header.ajny());
				}
			}
		}
	}

	private void renderEmptyPage(RenderContext2 doc)
	{
	}

	/// <summary>
	/// Same pattern as the RowDefinition overload, using afxk for the fill and afxl for the border.
	/// </summary>
	private void write(ElementBase header, RowSource psbean, RenderContext2 document)
	{
		write(header.qzb(), psbean.afxk());
		write(header.qyz(), psbean.afxl(), document);
	}

	/// <summary>
	/// Like the TextSource overload, but with no decoration check: a non-empty color is copied, and
	/// an empty one hides the source through hkc.
	/// </summary>
	private void write(TextFormat fillProperties, TextValue psbean)
	{
		if ((int)fillProperties.ogr() != 0)
		{
			return;
		}
		Color fillColor = psbean.__n4e07408562bedb8b60ce05c1();
		if (!fillColor.IsEmpty)
		{
			fillProperties.ogq(psbean.__n4e07408562bedb8b60ce05c1());
			return;
		}
		psbean.hkc((Visibility)0);
	}

	/// <summary>
	/// Same steps as the BorderSource overload. The width here is read through a second __n5feceb…
	/// call.
	/// </summary>
	private void write(BorderFormat header, BorderValue psbean, RenderContext2 mgDocument)
	{
		if ((int)header.apxm() != 0)
		{
			return;
		}
		Color fillColor = psbean.__n5feceb66ffc86f38d952786c();
		if (fillColor.IsEmpty)
		{
			header.apwp((Orientation)2);
			return;
		}
		header.apwp(psbean.__n5feceb66ffc86f38d952786c());
		if (header.apxo())
		{
			return;
		}
		if (psbean.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() == 0.0)
		{
			return;
		}
		header.apxf(psbean.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c() * 72.0 / mgDocument.rdu().ssu());
	}

	/// <summary>
	/// Same order as the TextRunDefinition overload, using kbe for the fill and kbf for the border.
	/// </summary>
	private void write(TextRunWriter header, TextRunSource psbean)
	{
		if ((int)header.afgf() == 0)
		{
			header.afgd(UnitConverter.kbh(psbean.__n4e07408562bedb8b60ce05c1()));
		}
		write(header.afge(), psbean.kbe());
		write(header.afgd(), psbean.kbf(), header.afgo());
	}

	/// <summary>
	/// The item-path counterpart of the series version. Row formats are always written, each cell's
	/// formats are written only when one of its three slots is non-null, and there is no padding or
	/// segment pass.
	/// </summary>
	private void write(RowCollection header, CellDefinition psbean)
	{
		for (int rowIndex = 0; rowIndex < header.Count; rowIndex++)
		{
			ItemRow txbx = header.ajnv(rowIndex);
			CellEntry rect = findCell(psbean, txbx.aszm());
			if (rect == null)
			{
				continue;
			}
			txbx.atah(rect.__n19581e27de7ced00ff1ce50b());
			write(txbx.aszt(), rect.mmd());
			write(txbx.aszw(), rect.mmc(), header.ajny());
			write(txbx.atbg(), rect.mme());
			for (int index = 0; index < rect.mmg().Count; index++)
			{
				CellSource paragraph = rect.mmg().omj(index);
				CellStyle psontextbox = txbx.aszn().jxi(index);
				if (psontextbox == null || paragraph == null)
				{
					continue;
				}
				psontextbox.aagd(paragraph.__n4fc82b26aecb47d2868c4efb());
				psontextbox.aagf(paragraph.__nb17ef6d19c7a5b1ee83b907c());
				RectangleF psRect = paragraph.__n2c624232cdd221771294dfbb();
				float x = psRect.X * 4000F / rect.mly().__nd4735e3a265e16eee03f5971();
				RectangleF psRect1 = paragraph.__n2c624232cdd221771294dfbb();
				float y = psRect1.Y * 4000F / rect.mly().__n4e07408562bedb8b60ce05c1();
				RectangleF psRect2 = paragraph.__n2c624232cdd221771294dfbb();
				float width = psRect2.Width * 4000F / rect.mly().__nd4735e3a265e16eee03f5971();
				RectangleF psRect3 = paragraph.__n2c624232cdd221771294dfbb();
				float height = psRect3.Height * 4000F / rect.mly().__n4e07408562bedb8b60ce05c1();
				psontextbox.aagd((int)x, (int)y);
				psontextbox.aagf((int)width, (int)height);
				if (psontextbox.aagl() != null || psontextbox.aagj() != null || psontextbox.aagn() != null)
				{
					write(psontextbox.aagk(), paragraph.xhf());
					write(psontextbox.aagi(), paragraph.xhg(), header.ajny());
					write(psontextbox.aagm(), paragraph.__n4b227777d4dd1fc61c6f884f());
				}
			}
		}
	}

	/// <summary>
	/// Same lookup as findSeries: the fast path compares __n71ee45… with A_1, and the fallback
	/// searches the whole set by mmu().
	/// </summary>
	private CellEntry findCell(CellDefinition A_0, int A_1)
	{
		if (A_1 >= A_0.Count)
		{
			return null;
		}
		CellEntry txBox = A_0.aqpk(A_1);
		if (txBox.__n71ee45a3c0db9a9865f7313d() != A_1)
		{
			return findCell(A_0, A_1, 0, A_0.Count - 1);
		}
		return txBox;
	}

	/// <summary>
	/// The same binary search as the four-argument findSeries, run on mmu() keys in ascending
	/// order, with the same single-entry and two-entry cases.
	/// </summary>
	private CellEntry findCell(CellDefinition A_0, int A_1, int A_2, int A_3)
	{
		int condition = A_3 - A_2;
		if (condition == 0)
		{
			CellEntry textbox = A_0.aqpk(A_2);
			if (A_1 != textbox.mmu())
			{
				return null;
			}
			return textbox;
		}
		if (condition == 1)
		{
			CellEntry textbox1 = A_0.aqpk(A_2);
			CellEntry textbox2 = A_0.aqpk(A_3);
			if (A_1 == textbox1.mmu())
			{
				return textbox1;
			}
			if (A_1 == textbox2.mmu())
			{
				return textbox2;
			}
			return null;
		}
		CellEntry textbox3 = A_0.aqpk(A_2);
		CellEntry textbox4 = A_0.aqpk(A_3);
		if (A_1 > textbox4.mmu())
		{
			return null;
		}
		if (A_1 == textbox4.mmu())
		{
			return textbox4;
		}
		if (A_1 > textbox3.mmu() && A_1 < textbox4.mmu())
		{
			int subSec = (A_3 + A_2) / 2;
			CellEntry textbox5 = A_0.aqpk(subSec);
			if (A_1 > textbox5.mmu())
			{
				if (A_3 - subSec != 1)
				{
					return findCell(A_0, A_1, subSec + 1, A_3 - 1);
				}
				return null;
			}
			if (A_1 == textbox5.mmu())
			{
				return textbox5;
			}
			if (subSec - A_2 != 1)
			{
				return findCell(A_0, A_1, A_2 + 1, subSec - 1);
			}
			return null;
		}
		if (A_1 != textbox3.mmu())
		{
			return null;
		}
		return textbox3;
	}
}
