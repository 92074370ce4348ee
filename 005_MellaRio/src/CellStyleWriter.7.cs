/*
 * Copies a spreadsheet cell's style, its borders, area fills and colour stops onto sink objects,
 * reading each value from the source model and writing it through the matching sink setter.
 * ApplyCellFormat is the main path: it sets the font and colour, then flags, then text or
 * rich-text runs, then two trailing values, using CreateFont and WriteRuns along the way.
 * WriteAreaFill hands off to WriteFill, and WriteFill's picture case hands off to WriteFillImage.
 * The shared aaqv flag changes which flag and border values are written.
 */
using System;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleWriter : IDisposable
{
	private void ApplyCellFormat(CellData cell, StyleSink sink, bool useCellText)
	{
		// The same key goes with every RecordTableEnumerator.b lookup in this method.
		int stringKey = 18;
		this.aara(cell.qzw(), sink.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e());
		this.aara(cell.qzy(), sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c());
		// A font is built only when raa is set or rab differs from -1, so a cell with neither
		// keeps whatever font the sink already has.
		if (cell.raa() != null || cell.rab() != -1)
		{
			sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(cell.__n4a44dc15364204a80fe80e90()));
			// The font colour is written only when wtl.gxn is false and the colour is not empty.
			if (!cell.__n4a44dc15364204a80fe80e90().wtl.gxn())
			{
				Color color = cell.__n4a44dc15364204a80fe80e90().wux();
				if (!color.IsEmpty)
				{
					Color color2 = cell.__n4a44dc15364204a80fe80e90().wux();
					if (color2.A != 0)
					{
						sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(cell.__n4a44dc15364204a80fe80e90().wux());
					}
					else
					{
						Color color3 = cell.__n4a44dc15364204a80fe80e90().wux();
						sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Color.FromArgb(color3.ToArgb() | unchecked((int)0xFF000000)));
					}
				}
			}
		}
		// When aaqv is set, the combined qzl/qzn flag is written even if rae is true; otherwise
		// all three values depend on rae being false.
		if (this.aaqv)
		{
			if (!cell.rae())
			{
				sink.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(cell.rao());
				sink.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(cell.raq());
			}
			sink.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(cell.qzl() || cell.qzn());
		}
		else if (!cell.rae())
		{
			sink.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(cell.rao());
			sink.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(cell.raq());
			sink.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(cell.qzl() || cell.qzn());
		}
		sink.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(true);
		sink.__n5feceb66ffc86f38d952786c(cell.acwh());
		if (cell.acwp())
		{
			// Without useCellText, a string is written only when acvq is non-null.
			if (!useCellText)
			{
				if (cell.acvq != null)
				{
					sink.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", stringKey));
				}
			}
			else if (this.ExportSettings.Cells().Count == 1 || ColorGroup.aljm(this.ExportSettings.ColorModeValue()))
			{
				if (this.ExportSettings.Cells().ajot(0).atbg() != null)
				{
					string text = this.aara(this.ExportSettings.Cells().ajot(0));
					if (text != null)
					{
						// A non-null text goes to the export timer's object, not to the sink.
						this.ExportTimer.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(text);
					}
					else
					{
						sink.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", stringKey));
					}
				}
				else
				{
					sink.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", stringKey));
				}
			}
			else
			{
				sink.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", stringKey));
			}
		}
		else if (sink.__nd4735e3a265e16eee03f5971() != null)
		{
			sink.__n5feceb66ffc86f38d952786c(cell.acwm());
			if (cell.acwk() != null)
			{
				bool runsWritten = false;
				if (cell.acwk().Count > 1)
				{
					runsWritten = this.WriteRuns(cell.acwk(), cell.acwm(), sink.__nef2d127de37b942baad06145());
				}
				// The first run's font is applied when WriteRuns returns true or there is exactly
				// one run; for example, three runs with WriteRuns returning false leave the font
				// unchanged.
				if (runsWritten || cell.acwk().Count == 1)
				{
					RichTextRun run = (RichTextRun)cell.acwk()[0];
					sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.CreateFont(run.alhf()));
					Color runColor = run.alhf().wux();
					if (!runColor.IsEmpty)
					{
						Color color4 = run.alhf().wux();
						if (color4.A != 0)
						{
							sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(run.alhf().wux());
						}
						else
						{
							Color color5 = run.alhf().wux();
							sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Color.FromArgb(color5.ToArgb() | unchecked((int)0xFF000000)));
						}
					}
				}
			}
		}
		else
		{
			sink.__n5feceb66ffc86f38d952786c("");
		}
		// These two values are written on every path, after the text.
		sink.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(cell.acwd()));
		sink.__n6b86b273ff34fce19d6b804e(ItemKeyFactory.kcd(cell.acwf()));
	}

	/// <summary>
	/// Combines bold, italic, strikeout and underline into one style, where any nonzero wuq counts
	/// as underline. If the Font constructor throws, FontFactory.aprr is asked for a family, and
	/// the second construction uses the style the family returns in place of the one requested.
	/// </summary>
	private Font CreateFont(FontInfo2 fontInfo)
	{
		FontStyle style = FontStyle.Regular;
		if (fontInfo.wug())
		{
			style |= FontStyle.Bold;
		}
		if (fontInfo.wue())
		{
			style |= FontStyle.Italic;
		}
		if (fontInfo.wuk())
		{
			style |= FontStyle.Strikeout;
		}
		if (fontInfo.wuq() != 0)
		{
			style |= FontStyle.Underline;
		}
		double size = fontInfo.wut();
		string name = fontInfo.wuf();
		try
		{
			return new Font(name, (float)size, style);
		}
		catch
		{
			FontFamilyInfo family = FontFactory.aprr(name, style, false);
			return new Font(fontInfo.wuf(), (float)size, family.zpq());
		}
	}

	/// <summary>
	/// Treats two fonts as equal when name, size and the four style flags match; other Font
	/// properties are not compared.
	/// </summary>
	private bool FontsEqual(Font first, Font second)
	{
		if (first.Name != second.Name || first.Size != second.Size)
		{
			return false;
		}
		if (second.Bold != first.Bold || second.Italic != first.Italic || second.Strikeout != first.Strikeout)
		{
			return false;
		}
		if (second.Underline != first.Underline)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A null border writes nothing, and a border with apyt false writes only FillMode.None. When
	/// apyv is true, only FillMode.Automatic is written.
	/// </summary>
	private void WriteBorderInfo(BorderInfo border, BorderSink sink)
	{
		if (border == null)
		{
			return;
		}
		if (!border.apyt())
		{
			sink.__n5feceb66ffc86f38d952786c(FillMode.None);
			return;
		}
		if (border.apyv())
		{
			sink.__n5feceb66ffc86f38d952786c(FillMode.Automatic);
			return;
		}
		sink.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apyk()));
		Color color = border.apyb();
		// An empty colour is marked with the flag true and no colour; any other colour writes
		// false, then the colour converted together with apyc.
		if (color.IsEmpty)
		{
			sink.__n5feceb66ffc86f38d952786c(true);
		}
		else
		{
			sink.__n5feceb66ffc86f38d952786c(false);
			sink.__n5feceb66ffc86f38d952786c(this.aara(border.apyb(), border.apyc()));
		}
		// Without aaqv, only two values go to the sub-sink and the method returns before the
		// remaining writes.
		if (!this.aaqv)
		{
			sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apyh()));
			sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c((double)ItemKeyFactory.kcd(border.apyi()));
			return;
		}
		// The value is scaled by stq and divided by 72.0: apyj 2 with stq 96 gives about 2.667.
		if (border.apym())
		{
			sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(border.apyj() * this.ExportSettings.WorkbookInfoValue().stq() / 72.0);
		}
		sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apxq()));
		sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apxr()));
		sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apxs()));
		sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apxt()));
		sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apxx()));
		sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apxu()));
		sink.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(border.apxz()));
		sink.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ItemKeyFactory.kcd(border.apxy()));
		sink.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ItemKeyFactory.kcd(border.apxv()));
		sink.__n6b86b273ff34fce19d6b804e().__n6b86b273ff34fce19d6b804e(ItemKeyFactory.kcd(border.apya()));
		if (border.apyw() != null)
		{
			this.aara(border.apyw(), sink.__n4e07408562bedb8b60ce05c1());
		}
	}

	/// <summary>
	/// A null area writes nothing. The kind is always written first, and the fore and back colours
	/// only for Minor and only when each is non-empty, both converted with ohr.
	/// </summary>
	private void WriteAreaFill(AreaFill area, ContentRendererRoot target)
	{
		if (area == null)
		{
			return;
		}
		target.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(area.oho()));
		if (area.oho() == AlignmentKind2.Minor)
		{
			Color foreColor = area.ohk();
			if (!foreColor.IsEmpty)
			{
				target.__n5feceb66ffc86f38d952786c(this.aara(area.ohk(), area.ohr()));
			}
			Color backColor = area.ohm();
			if (!backColor.IsEmpty)
			{
				target.__n6b86b273ff34fce19d6b804e(this.aara(area.ohm(), area.ohr()));
			}
		}
		if (area.ohh())
		{
			this.WriteFill(area.ohq(), target);
		}
		target.__n5feceb66ffc86f38d952786c(area.ohp());
	}

	private void WriteFill(FillInfo fill, ContentRendererRoot target)
	{
		GradientSink gradient = target.__nd4735e3a265e16eee03f5971();
		// Kinds other than Gradient, Solid and Picture write nothing here, not even a fill mode.
		switch (fill.azuh())
		{
			case FillKind3.Gradient:
			{
				target.__n5feceb66ffc86f38d952786c(FillMode.Gradient);
				Color startColor = this.aara(fill.azuf().ohm());
				Color endColor = this.aara(fill.azuf().ohk());
				gradient.__n5feceb66ffc86f38d952786c(startColor, endColor, ItemKeyFactory.kcd(fill.azuv()));
				break;
			}
			case FillKind3.Solid:
			{
				target.__n5feceb66ffc86f38d952786c(FillMode.Solid);
				this.aara(fill.azuj(), gradient.__n5feceb66ffc86f38d952786c());
				break;
			}
			case FillKind3.Picture:
			{
				target.__n5feceb66ffc86f38d952786c(FillMode.Picture);
				byte[] imageData = fill.azuk().afgl();
				// Image.FromStream throws on bytes that are not a readable image. The stream is
				// left open, which GDI+ needs for as long as the image is in use.
				MemoryStream stream = new MemoryStream(imageData);
				Image image = Image.FromStream(stream);
				// Image settings are written before the decoded image is set on the same sub-sink.
				this.WriteFillImage(fill, fill.azuk(), gradient.__n6b86b273ff34fce19d6b804e());
				gradient.__n6b86b273ff34fce19d6b804e().__n5feceb66ffc86f38d952786c(image);
				break;
			}
		}
	}

	private void WriteColorStops(ColorStopList stops, PaletteSink sink)
	{
		// Three header values come first, then one entry per stop, in list order.
		sink.__n5feceb66ffc86f38d952786c((float)stops.tkd());
		sink.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(stops.tkb()));
		sink.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(stops.tkc()));
		for (int index = 0; index < stops.tjv().Count; index++)
		{
			FillStyle2 stop = stops.tjv().aoca(index);
			Color red = stop.GetColor().Color;
			Color green = stop.GetColor().Color;
			Color blue = stop.GetColor().Color;
			// Alpha comes from the stop's percent with integer division: 50 percent gives
			// 50*255/100 = 127. RGB comes from the stop colour and the position from GetScale.
			Color stopColor = Color.FromArgb(stop.GetPercent() * 255 / 100, red.R, green.G, blue.B);
			sink.__nd4735e3a265e16eee03f5971().__n5feceb66ffc86f38d952786c(stopColor, (float)stop.GetScale());
		}
	}

	/// <summary>
	/// The ohr value is written whether or not imageRef is null. A null imageRef stops there, and
	/// afgm then picks which group of six values follows.
	/// </summary>
	private void WriteFillImage(FillInfo fill, FillImageRef imageRef, ImageSink sink)
	{
		sink.__n5feceb66ffc86f38d952786c(fill.azuf().ohr());
		if (imageRef != null)
		{
			sink.__n5feceb66ffc86f38d952786c(imageRef.afgm());
			if (!imageRef.afgm())
			{
				sink.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(imageRef.afgi().han()));
				sink.__n4b227777d4dd1fc61c6f884f(imageRef.afgi().hap());
				sink.__nef2d127de37b942baad06145(imageRef.afgi().hau());
				sink.__ne7f6c011776e8db7cd330b54(imageRef.afgi().haq());
				sink.__n7902699be42c8a8e46fbbb45(imageRef.afgi().has());
				sink.__n2c624232cdd221771294dfbb(imageRef.afgi().hao());
			}
			else
			{
				sink.__n5feceb66ffc86f38d952786c(imageRef.afgo().aobf());
				sink.__n6b86b273ff34fce19d6b804e(imageRef.afgo().aobh());
				sink.__nd4735e3a265e16eee03f5971(imageRef.afgo().aobi());
				sink.__n4e07408562bedb8b60ce05c1(imageRef.afgo().aobg());
				sink.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(imageRef.afgo().aobk()));
				sink.__n5feceb66ffc86f38d952786c(ItemKeyFactory.kcd(imageRef.afgo().aobj()));
			}
		}
	}
}
