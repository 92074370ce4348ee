/*
 * Copies style and layout data from the `aare` source into objects made by `outputFactory`. Cell
 * and header styles are copied property by property, with colours forced to full alpha. Context
 * cell entries get shape styles and margin-inset bounds. Byte-stream cell data becomes
 * single-level or nested value writers, or is joined into text. `ApplyAllStyles` calls
 * `BuildRowGroups` at most once for the lower (`atdg` false) side and once for the upper side, and
 * both use the shared `palette` and `aark` fields.
 */
using System;

internal partial class StyleWriter : System.IDisposable
{
	private void WriteCellStyles()
	{
		CellGrid grid = aare.rga();
		Brush2 brush = outputFactory.__nb17ef6d19c7a5b1ee83b907c();
		// `grid.aagm()` is called again on every pass rather than cached, both for `Count` and for
		// each entry.
		for (int index = 0; index < grid.aagm().Count; index++)
		{
			CellData5 entry = grid.aagm().qxc(index);
			FontColorList fontColors = brush.__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(entry.tjl());
			fontColors.__n5feceb66ffc86f38d952786c(CreateFont(entry.tjm()));
			System.Drawing.Color color = entry.tjm().wvn();
			// An empty colour writes nothing; a non-empty one is always written with full alpha.
			if (!color.IsEmpty)
			{
				System.Drawing.Color current = entry.tjm().wvn();
				// A colour with zero alpha has its alpha byte set to 255 by the OR with -16777216
				// (0xFF000000), keeping its RGB. For example ARGB 0x00112233 becomes 0xFF112233.
				if (current.A != 0)
				{
					fontColors.__n5feceb66ffc86f38d952786c(entry.tjm().wvn());
				}
				else
				{
					System.Drawing.Color transparent = entry.tjm().wvn();
					fontColors.__n5feceb66ffc86f38d952786c(System.Drawing.Color.FromArgb(transparent.ToArgb() | -16777216));
				}
			}
			fontColors.__n5feceb66ffc86f38d952786c(entry.tjk());
		}
	}

	private void WriteHeaderStyles()
	{
		// The `rgi` flag is handed to the factory before the early return, so it is recorded even
		// when it is false.
		outputFactory.__n4e07408562bedb8b60ce05c1(aare.rgi());
		if (!aare.rgi())
		{
			return;
		}
		BorderSpec spec = aare.rgd();
		BorderWriter2 writer = outputFactory.__ne629fa6598d732768f7c726b();
		WriteBorder(spec.xbf(), writer.__nd4735e3a265e16eee03f5971());
		// Font and colour are written only when `xbh` is non-null or `xbi` is not -1.
		if (spec.xbh() != null || spec.xbi() != -1)
		{
			writer.__n5feceb66ffc86f38d952786c(CreateFont(spec.xbg()));
			System.Drawing.Color color = spec.xbg().wvn();
			if (!color.IsEmpty)
			{
				writer.__n5feceb66ffc86f38d952786c(ToOpaqueColor(spec.xbg().wvn()));
			}
		}
		writer.__nd4735e3a265e16eee03f5971(spec.xbo());
		writer.__n5feceb66ffc86f38d952786c(spec.xbj());
		writer.__n4e07408562bedb8b60ce05c1(spec.xbp());
		writer.__n6b86b273ff34fce19d6b804e(spec.xbq());
	}

	private void ApplyCellStyles(WorkbookContext context, CellRegionStyles styles)
	{
		// The guard checks `rfk`, while the loop walks `rfj`.
		if (context.rfk() == null || context.rfk().Count == 0)
		{
			return;
		}
		foreach (CellEntry entry in context.rfj())
		{
			// Entries flagged by `fru`, and comment entries, get no style.
			if (entry.fru() || entry.ftd() == CellDataKind.Comment)
			{
				continue;
			}
			DrawingElement element = styles.akcb().adfj(FormatKeys.ajtl(entry.ftd()));
			FormatKeys.ajtm(entry, element);
		}
	}

	private void ApplyCellBounds(WorkbookContext context, BoundsSource bounds)
	{
		if (context.rfk() == null || context.rfk().Count == 0)
		{
			return;
		}
		int margin = Defaults.hji;
		foreach (CellEntry entry in context.rfj())
		{
			if (entry.fru() || entry.ftd() == CellDataKind.Comment)
			{
				continue;
			}
			ShapeStyle style = bounds.agbz().ajvv(ColorKeys.adgi(entry.ftd()));
			ColorKeys.adgj(entry, style);
			AnchorSpec anchor = entry.fsl().avpb();
			System.Drawing.Rectangle source = System.Drawing.Rectangle.Empty;
			// `Absolute` anchors give right/bottom edges, so size is edge minus origin. `Relative`
			// anchors are scaled against the bounds size into 4000-unit space. Any other kind
			// yields a zero-size rectangle at the anchor origin.
			if (anchor.fpp() == FillKind.Absolute)
			{
				source = new System.Drawing.Rectangle(anchor.fpt(), anchor.fpr(), anchor.fpw() - anchor.fpt(), anchor.fpk() - anchor.fpr());
			}
			else if (anchor.fpp() == FillKind.Relative)
			{
				source = new System.Drawing.Rectangle(anchor.fpt(), anchor.fpr(), (int)(4000f * anchor.fpw() / bounds.__nd4735e3a265e16eee03f5971()), (int)(4000f * anchor.fpk() / bounds.__n4e07408562bedb8b60ce05c1()));
			}
			else
			{
				source = new System.Drawing.Rectangle(anchor.fpt(), anchor.fpr(), 0, 0);
			}
			System.Drawing.Rectangle target = System.Drawing.Rectangle.Empty;
			// The usable area is the bounds less a margin on each side, clamped so it never goes
			// negative.
			int width = bounds.__nd4735e3a265e16eee03f5971() - 2 * margin;
			int height = bounds.__n4e07408562bedb8b60ce05c1() - 2 * margin;
			if (width < 0)
			{
				width = 0;
			}
			if (height < 0)
			{
				height = 0;
			}
			// Maps 0..4000 source units onto the usable area, then offsets by the margin. With
			// bounds width 820 and margin 10, width is 800; `Left` 2000 gives 2000*800/4000 + 10 =
			// 410.
			target.X = (int)(source.Left * width / 4000f) + margin;
			target.Y = (int)(source.Top * height / 4000f) + margin;
			target.Width = (int)(source.Width * width / 4000f);
			target.Height = (int)(source.Height * height / 4000f);
			style.atli((float)target.X);
			style.atlb((float)target.Y);
			style.atlf((float)target.Width);
			style.atlc((float)target.Height);
		}
	}

	private System.Collections.ArrayList[] BuildRowGroups(bool upper, ByteStreamWriter stream, CellValueMap values, ref bool hasValues)
	{
		// The stream call below overwrites `rowCount` through its `ref` parameter; 1 selects the
		// flat path.
		int rowCount = 1;
		bool hasData = false;
		// `hasValues` only changes on the flat path; the nested path leaves it true.
		hasValues = true;
		// `hasData` becomes true when any entry on the same side has a non-null stream whose
		// `__nd4735e3a265e16eee03f5971` returns true.
		for (int index = 0; index < aare.rfo().Count; index++)
		{
			ByteStreamWriter candidate = aare.rfo().ajpk(index).atcd();
			if (aare.rfo().ajpk(index).atdg() == upper && candidate != null && candidate.__nd4735e3a265e16eee03f5971())
			{
				hasData = true;
				break;
			}
		}
		System.Collections.ArrayList rows = stream.__n5feceb66ffc86f38d952786c(hasData, aark, ref rowCount);
		if (rows == null || rows.Count == 0)
		{
			return null;
		}
		// On the flat path `rows` holds cells directly, and each cell becomes one top-level
		// writer. When `aare.rfa()` is set, cells without `hbw` are skipped.
		if (rowCount == 1)
		{
			for (int index = 0; index < rows.Count; index++)
			{
				CellData3 cell = (CellData3)rows[index];
				if (aare.rfa() && !cell.hbw)
				{
					continue;
				}
				ValueWriter writer = values.__n5feceb66ffc86f38d952786c(cell.hbt);
				writer.__nd4735e3a265e16eee03f5971(cell.hbx);
				writer.__n5feceb66ffc86f38d952786c(cell.hbv);
				if (cell.hbz == CellValueKind2.Styled)
				{
					writer.__n6b86b273ff34fce19d6b804e(cell.hby);
				}
				if (cell.hbu != 0)
				{
					writer.__n5feceb66ffc86f38d952786c(palette.aenf().yvz().nyw(cell.hbu));
				}
			}
			hasValues = values.Count != 0;
			// If nothing was added, an empty-string entry is written so the target is not left
			// empty.
			if (!hasValues)
			{
				ValueWriter placeholder = values.__n5feceb66ffc86f38d952786c((object)"");
				placeholder.__nd4735e3a265e16eee03f5971(true);
			}
			return null;
		}
		// On the nested path each element of `rows` is one row of cells, and every row is indexed
		// with the first row's column count.
		int groupCount = rows.Count;
		System.Collections.ArrayList[] source = new System.Collections.ArrayList[groupCount];
		System.Collections.ArrayList[] result = new System.Collections.ArrayList[groupCount];
		for (int index = 0; index < result.Length; index++)
		{
			source[index] = (System.Collections.ArrayList)rows[index];
			result[index] = new System.Collections.ArrayList();
		}
		int columnCount = source[0].Count;
		for (int column = 0; column < columnCount; column++)
		{
			bool merged = false;
			for (int row = 0; row < source.Length; row++)
			{
				CellData3 cell = (CellData3)source[row][column];
				if (!cell.hbw)
				{
					continue;
				}
				// In columns after the first, null or empty-string cells are skipped until one
				// cell in that column is written. The last row is exempt. Once one is written,
				// `merged` makes every later row in the column be written too.
				if (column != 0 && !merged && row != source.Length - 1)
				{
					if (cell.hbt == null)
					{
						continue;
					}
					if (cell.hbt is string && (string)cell.hbt == "")
					{
						continue;
					}
				}
				merged = true;
				ValueWriter writer;
				// Rows after the first nest under the most recent writer of the row above, which
				// builds a tree down the rows.
				if (row != 0)
				{
					System.Collections.ArrayList previous = result[row - 1];
					ValueWriter parent = (ValueWriter)previous[previous.Count - 1];
					writer = parent.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(cell.hbt);
				}
				else
				{
					writer = values.__n5feceb66ffc86f38d952786c(cell.hbt);
				}
				writer.__nd4735e3a265e16eee03f5971(cell.hbx);
				writer.__n5feceb66ffc86f38d952786c(cell.hbv);
				if (cell.hbz == CellValueKind2.Styled)
				{
					writer.__n6b86b273ff34fce19d6b804e(cell.hby);
				}
				if (cell.hbu != 0)
				{
					writer.__n5feceb66ffc86f38d952786c(palette.aenf().yvz().nyw(cell.hbu));
				}
				result[row].Add(writer);
			}
		}
		return result;
	}

	private void ApplyAllStyles()
	{
		if (aare.rfo().Count == 0)
		{
			return;
		}
		bool lowerWritten = false;
		bool upperWritten = false;
		bool lowerHasValues = true;
		bool upperHasValues = true;
		foreach (CellFormulaData data in aare.rfo())
		{
			// An entry with no stream still marks its side as done, so no later entry on that side
			// is written.
			if (data.atcg() == null)
			{
				if (!data.atdg())
				{
					lowerWritten = true;
				}
				else
				{
					upperWritten = true;
				}
				continue;
			}
			if (!data.atdg())
			{
				// Entries for which `CharClassifier.alkm` returns true are skipped, leaving their
				// side open for a later entry.
				if (!lowerWritten && !CharClassifier.alkm(data.atcu()))
				{
					BuildRowGroups(false, data.atcg(), outputFactory.__n4523540f1504cd17100c4835().__n5feceb66ffc86f38d952786c(), ref lowerHasValues);
					lowerWritten = true;
				}
			}
			else if (!upperWritten && !CharClassifier.alkm(data.atcu()))
			{
				BuildRowGroups(true, data.atcg(), outputFactory.__n4523540f1504cd17100c4835().__n6b86b273ff34fce19d6b804e(), ref upperHasValues);
				upperWritten = true;
			}
			// The loop stops as soon as both sides have been handled.
			if (upperWritten && lowerWritten)
			{
				return;
			}
		}
	}

	private string GetCellText(CellFormulaData data)
	{
		int separatorKey = 15;
		if (data.atbx() == null)
		{
			return null;
		}
		// For string content, `atbv` is returned rather than the raw `atbx` value.
		if (data.atbx() is string)
		{
			return data.atbv();
		}
		bool hasCachedText = false;
		// Byte content is loaded into a fresh stream built from `atbt` and `atbu`. If decoding
		// reports cached text, `ataj` is returned instead of the decoded cells.
		ByteStreamWriter stream = BinaryWriter.aodp(data.atbt(), data.atbu());
		stream.__n5feceb66ffc86f38d952786c((byte[])data.atbx());
		System.Collections.ArrayList cells = stream.__n5feceb66ffc86f38d952786c(false, aark, ref hasCachedText);
		if (hasCachedText)
		{
			return data.ataj;
		}
		if (cells == null || cells.Count == 0)
		{
			return null;
		}
		string text = "";
		for (int index = 0; index < cells.Count; index++)
		{
			CellData3 cell = (CellData3)cells[index];
			FormattedResult formatted;
			// An empty `hbv` is passed as null so the formatter gets no format string.
			if (cell.hbv == "")
			{
				formatted = palette.aenf().yvz().nyw((string)null, cell.hbt, false);
			}
			else
			{
				formatted = palette.aenf().yvz().nyw(cell.hbv, cell.hbt, false);
			}
			text += formatted.aevs();
			// The separator goes between items only, never after the last one.
			if (index != cells.Count - 1)
			{
				text += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("』", separatorKey);
			}
		}
		return text;
	}
}
