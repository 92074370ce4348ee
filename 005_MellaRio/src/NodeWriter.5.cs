/*
 * Turns a document model into writer output: cell styles and fonts, the comment and border format,
 * shape styles and bounds, and record trees. WriteShapeBounds maps shape positions from a 0–4000
 * space into the chart area inside a margin. BuildRecordGroups turns a range's values into a flat
 * list or a parent/child node tree. WriteRecords calls it once per side, primary and secondary.
 * GetCellText joins a record's formatted values into one string.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class NodeWriter : IDisposable
{
	#region Methods:private

	/// <summary>
	/// For each entry in the document's layout, fetches the matching style from the page setup and
	/// copies the entry's font, colour and last setting onto it.
	/// </summary>
	private void WriteCells()
	{
		ChartLayoutInfo layout = this.document.rpe();
		Decoration decoration = this.writer.PageSetup(); FieldRecord field; spr3363 style;
		for (int i = 0; i < layout.GetEntries().Count; i++)
		{
			field = layout.GetEntries().rhp(i);
			style = decoration.__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(field.tuq());
			style.__n5feceb66ffc86f38d952786c(this.CreateFont(field.tum()));
			Color _color = field.tum().xrj();
			// An empty colour leaves the style's colour as it is.
			if (!_color.IsEmpty)
			{
				Color subcolor = field.tum().xrj();
				// A colour with zero alpha is kept but made opaque by setting its alpha byte, so
				// ARGB 0x00336699 becomes 0xFF336699.
				if (subcolor.A != 0)
				{
					style.__n5feceb66ffc86f38d952786c(field.tum().xrj());
				}
				else
				{
					Color opaque = field.tum().xrj();
					style.__n5feceb66ffc86f38d952786c(Color.FromArgb(opaque.ToArgb() | unchecked((int)0xff000000)));
				}
			}
			style.__n5feceb66ffc86f38d952786c(field.tuk());
		}
	}

	private void WriteCellFormats()
	{
		// The writer receives the flag before the early return, so it is written even when nothing
		// else is.
		writer.__n4e07408562bedb8b60ce05c1(document.rqq());
		if (!document.rqq())
		{
			return;
		}

		BorderStyle4 border = document.rql();
		CellComment comment = writer.Comment();
		this.WriteBorder(border.xxi(), comment.__nd4735e3a265e16eee03f5971());

		// The font and colour are written only when xxc() is non-null or xxd() is not -1; the
		// other settings below are always written.
		if (border.xxc() != null || border.xxd() != -1)
		{
			comment.__n5feceb66ffc86f38d952786c(this.CreateFont(border.xxb()));
			Color _color = border.xxb().xrj();
			if (!_color.IsEmpty)
			{
				comment.__n5feceb66ffc86f38d952786c(this.abob(border.xxb().xrj()));
			}
		}

		comment.__nd4735e3a265e16eee03f5971(border.xxj());
		comment.__n5feceb66ffc86f38d952786c(border.xxm());
		comment.__n4e07408562bedb8b60ce05c1(border.xxl());
		comment.__n6b86b273ff34fce19d6b804e(border.xxk());
	}

	private void WriteCellStyle(WorkbookContext2 context, ChartModel chart)
	{
		// Both checks run on rpv(), but the shapes are enumerated from rpu().
		if (context.rpv() != null)
		{
			if (context.rpv().Count != 0)
			{
				ShapeStyle5 _styleType;
				foreach (DrawingShape item in context.rpu())
				{
					// Shapes flagged by ftx() and group shapes get no style of their own.
					if (item.ftx())
					{
						continue;
					}
					if (item.GetAlignment() == NodeKind.Group)
					{
						continue;
					}
					_styleType = chart.alfm().aegk(GroupRecordStore.akwy(item.GetAlignment()));
					GroupRecordStore.akwz(item, _styleType);
				}
			}
		}
	}

	private void WriteShapeBounds(WorkbookContext2 context, ChartModel4 chart)
	{
		if (context.rpv() == null)
		{
			return;
		}
		if (context.rpv().Count == 0)
		{
			return;
		}

		// PageSize is used as a margin on every side of the chart; the usable area is the chart
		// size minus two margins.
		int _add = AxisTickCalculator.PageSize;
		ShapeStyle shapeStyle;
		UnitScale scale;
		Rectangle abpm;
		Rectangle _export;
		int pixelPerCm_W;
		int pixelPerCm_H;

		foreach (DrawingShape syleTypeItem in context.rpu())
		{
			if (syleTypeItem.ftx())
			{
				continue;
			}
			if (syleTypeItem.GetAlignment() == NodeKind.Group)
			{
				continue;
			}
			shapeStyle = chart.__n19581e27de7ced00ff1ce50b().akzi(ElementRenderer.MapElementKind(syleTypeItem.GetAlignment()));
			ElementRenderer.BuildElement(syleTypeItem, shapeStyle);

			scale = syleTypeItem.Commands().awye();
			abpm = Rectangle.Empty;

			// The normal kind stores corners, so size is right minus left and bottom minus top.
			// The relative kind rescales width and height into the 0–4000 space by the chart size.
			// Any other kind keeps the position with zero size.
			if (scale.frr() == CellKind7.normal)
			{
				abpm = new Rectangle(scale.frx(), scale.fru(), scale.frw() - scale.frx(), scale.frz() - scale.fru());
			}
			else if (scale.frr() == CellKind7.relative)
			{
				abpm = new Rectangle(scale.frx(), scale.fru(), (int)(4000f * scale.frw() / chart.__nd4735e3a265e16eee03f5971()), (int)(4000f * scale.frz() / chart.__nc6f3ac57944a531490cd3990()));
			}
			else
			{
				abpm = new Rectangle(scale.frx(), scale.fru(), 0, 0);
			}

			_export = Rectangle.Empty;
			pixelPerCm_W = chart.__nd4735e3a265e16eee03f5971() - 2 * _add;
			pixelPerCm_H = chart.__nc6f3ac57944a531490cd3990() - 2 * _add;
			// A chart smaller than both margins leaves an area of zero, so every shape collapses
			// onto the margin point.
			if (pixelPerCm_W < 0)
			{
				pixelPerCm_W = 0;
			}
			if (pixelPerCm_H < 0)
			{
				pixelPerCm_H = 0;
			}

			// Maps from 0–4000 into the inner area and adds the margin. With a margin of 10 and
			// chart width 1000, the inner width is 980 and Left 2000 maps to 2000*980/4000 + 10 =
			// 500.
			_export.X = (int)(abpm.Left * pixelPerCm_W / 4000f) + _add;
			_export.Y = (int)(abpm.Top * pixelPerCm_H / 4000f) + _add;
			_export.Width = (int)(abpm.Width * pixelPerCm_W / 4000f);
			_export.Height = (int)(abpm.Height * pixelPerCm_H / 4000f);

			shapeStyle.X = _export.X;
			shapeStyle.Y = _export.Y;
			shapeStyle.Width = _export.Width;
			shapeStyle.Height = _export.Height;
		}
	}

	/// <summary>
	/// hasItems is set to true on entry, and only the flat case can set it to false.
	/// </summary>
	private ArrayList[] BuildRecordGroups(bool isSecondary,
		CellRange6 range,
		ItemList4 items,
		ref bool hasItems)
	{
		int id = 1;
		bool bYes = false;
		hasItems = true;

		// bYes becomes true if any record on the same side has a non-null aukh() whose check
		// returns true.
		for (int it = 0; it < document.rpz().Count; it++)
		{
			CellRange6 state = document.rpz().aksv(it).aukh();
			if (document.rpz().aksv(it).aulk() != isSecondary)
			{
				continue;
			}
			if (state == null)
			{
				continue;
			}
			if (!state.__nd4735e3a265e16eee03f5971())
			{
				continue;
			}
			bYes = true;
			break;
		}

		// id is passed by reference and read after the call; if it is still 1, the result is taken
		// as a flat list of values, otherwise as one list per level.
		ArrayList tem_state = range.__n5feceb66ffc86f38d952786c(bYes, useCache, ref id);
		if (tem_state == null)
		{
			return null;
		}
		if (tem_state.Count == 0)
		{
			return null;
		}

		if (id == 1)
		{
			for (int i = 0; i < tem_state.Count; i++)
			{
				CellValue2 fontBase = (CellValue2)tem_state[i];
				// When document.rpl() is true, disabled values are left out of the flat list.
				if (document.rpl() && !fontBase.isEnabled)
				{
					continue;
				}
				ChildNode node = items.__n5feceb66ffc86f38d952786c(fontBase.hdy);
				node.__nd4735e3a265e16eee03f5971(fontBase.isBlank);
				node.__n5feceb66ffc86f38d952786c(fontBase.name);
				if (fontBase.dataType == CellKind6.Custom)
				{
					node.__n6b86b273ff34fce19d6b804e(fontBase.isCustom);
				}
				if (fontBase.index != 0)
				{
					node.__n5feceb66ffc86f38d952786c(palette.afok().zsf().oik(fontBase.index));
				}
			}

			hasItems = items.Count != 0;
			// If nothing was added, one placeholder node with an empty key is added, so the list
			// is never empty.
			if (!hasItems)
			{
				ChildNode emptyNode = items.__n5feceb66ffc86f38d952786c((object)"");
				emptyNode.__nd4735e3a265e16eee03f5971(true);
			}
			return null;
		}

		int a = tem_state.Count;
		ArrayList[] tem_array_state = new ArrayList[a];
		ArrayList[] tested_array_state = new ArrayList[a];
		for (int ij = 0; ij < tested_array_state.Length; ij++)
		{
			tem_array_state[ij] = (ArrayList)tem_state[ij];
			tested_array_state[ij] = new ArrayList();
		}
		tem_array_state[a - 1] = (ArrayList)tem_state[a - 1];

		// The first level's count sets how many columns are walked, so every level needs at least
		// that many entries.
		int tem_length = tem_array_state[0].Count;
		for (int k = 0; k < tem_length; k++)
		{
			bool started = false;
			for (int index_first = 0; index_first < tem_array_state.Length; index_first++)
			{
				CellValue2 _f = (CellValue2)tem_array_state[index_first][k];
				if (!_f.isEnabled)
				{
					continue;
				}
				// After the first column, a null or empty label on a level above the last means
				// the value repeats the previous parent, so no node is made. Once one level adds a
				// node, all deeper levels add one. Levels [A,"",B] over [x,y,z] give A with
				// children x and y, and B with child z.
				if (k != 0 && !started && index_first != tem_array_state.Length - 1)
				{
					if (_f.hdy == null)
					{
						continue;
					}
					if (_f.hdy is string && (string)_f.hdy == "")
					{
						continue;
					}
				}
				started = true;

				ChildNode node;
				if (index_first != 0)
				{
					// A child goes under the newest node of the level above, which was added
					// earlier in this column or in an earlier one.
					ArrayList parents = tested_array_state[index_first - 1];
					ChildNode parent = (ChildNode)parents[parents.Count - 1];
					node = parent.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(_f.hdy);
				}
				else
				{
					node = items.__n5feceb66ffc86f38d952786c(_f.hdy);
				}
				node.__nd4735e3a265e16eee03f5971(_f.isBlank);
				node.__n5feceb66ffc86f38d952786c(_f.name);
				if (_f.dataType == CellKind6.Custom)
				{
					node.__n6b86b273ff34fce19d6b804e(_f.isCustom);
				}
				if (_f.index != 0)
				{
					node.__n5feceb66ffc86f38d952786c(palette.afok().zsf().oik(_f.index));
				}
				tested_array_state[index_first].Add(node);
			}
		}

		return tested_array_state;
	}

	private void WriteRecords()
	{
		if (document.rpz().Count == 0)
		{
			return;
		}

		// A side counts as done after its first record that has a range and is not a form kind, or
		// after any record on that side with no range, which stops later records on that side from
		// being built.
		bool primaryDone = false;
		bool secondaryDone = false;
		bool primaryHasItems = true;
		bool secondaryHasItems = true;

		foreach (CellRecord3 item in document.rpz())
		{
			if (item.aukj() == null)
			{
				if (!item.aulk())
				{
					primaryDone = true;
				}
				else
				{
					secondaryDone = true;
				}
				continue;
			}

			if (!item.aulk())
			{
				if (!primaryDone && !ShapeCollection2.IsFormKind(item.auky()))
				{
					this.BuildRecordGroups(false, item.aukj(), writer.Chart().__n5feceb66ffc86f38d952786c(), ref primaryHasItems);
					primaryDone = true;
				}
			}
			else
			{
				if (!secondaryDone && !ShapeCollection2.IsFormKind(item.auky()))
				{
					this.BuildRecordGroups(true, item.aukj(), writer.Chart().__n6b86b273ff34fce19d6b804e(), ref secondaryHasItems);
					secondaryDone = true;
				}
			}

			// Stops as soon as both sides are done, without visiting the remaining records.
			if (secondaryDone && primaryDone)
			{
				return;
			}
		}
	}

	private string GetCellText(CellRecord3 record)
	{
		if (record.aukb() == null)
		{
			return null;
		}
		// A string payload is not parsed; the record's own text from aujz() is returned.
		if (record.aukb() is string)
		{
			return record.aujz();
		}

		bool cached = false;
		// Other payloads are treated as bytes, loaded into a range built from aujx() and aujy(),
		// and then evaluated.
		CellRange6 range = CellRangeParser.apju(record.aujx(), record.aujy());
		range.__n5feceb66ffc86f38d952786c((byte[])record.aukb());
		ArrayList values = range.__n5feceb66ffc86f38d952786c(false, useCache, ref cached);
		// When the call sets cached, the stored text in auim is returned and the values are not
		// formatted.
		if (cached)
		{
			return record.auim;
		}
		if (values == null)
		{
			return null;
		}
		if (values.Count == 0)
		{
			return null;
		}

		string returnStr = "";
		for (int i = 0; i < values.Count; i++)
		{
			CellValue2 value = (CellValue2)values[i];
			FormatResult2 result;
			// An empty name is passed to the formatter as null.
			if (value.name == "")
			{
				result = palette.afok().zsf().oik((string)null, value.hdy, false);
			}
			else
			{
				result = palette.afok().zsf().oik(value.name, value.hdy, false);
			}
			returnStr += result.afwx();
			if (i != values.Count - 1)
			{
				returnStr += "";
			}
		}
		return returnStr;
	}

	#endregion
}
