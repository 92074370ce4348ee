/*
 * Assigns colors and numeric styling to each item in a layout context's collection, then to each
 * non-null point in that item's own collection, choosing the values by an integer chart type. An
 * item takes its fill, line and marker colors from a palette indexed by the item's color index.
 * The item.aegi() check chooses between two cases: a line colored from the palette with a value
 * set by chart-type band, or, for certain chart types, a derived opaque shade with value 1. The
 * same steps repeat for each point, which may take its own palette color instead of the item's.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using System;
using ls;
using MellaRio.Core.Spreadsheet.Charts.Blocks;

internal partial struct LayoutEngine
{
	internal static void ApplyColorScale(LayoutContext context)
	{
		// This table index is passed to every RecordTableEnumerator.b lookup, so baseColor,
		// accentColor and the keys for types 35 to 40 all use the same table entry.
		int tableIndex = 14;
		int chartType = context.__nf5ca38f748a1d6eaf726b8a4();
		ItemCollection4 items = context.aiko();
		int itemCount = items.Count;
		// The palette length comes from items.mzo(), and it is indexed by each item's colorIndex.
		// A colorIndex outside that length throws IndexOutOfRangeException.
		Color[] itemColors = context.aikx().pyz().aket(chartType, items.mzo());
		Color baseColor = context.aikx().pyz().akev(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", tableIndex));
		Color accentColor = context.aikx().pyz().akev(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", tableIndex));
		for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
		{
			CellRecord5 item = items.mzd(itemIndex);
			int colorIndex = item.__n5feceb66ffc86f38d952786c();
			item.__n8527a891e224136950ff32ca();
			Color fillColor = itemColors[colorIndex];
			Color lineColor = itemColors[colorIndex];
			Color markerColor = lineColor;
			item.aefq().__n5feceb66ffc86f38d952786c(fillColor);

			if (item.aegi())
			{
				item.aefp().aehg(lineColor);
				// The bands are: up to 8 gives 3, 9 to 24 gives 5, 25 to 32 gives 7, and 33 to 48
				// gives 5. Above 48 no value is written. For example, chart type 20 gets 5.
				if (chartType <= 8)
				{
					WriteNumericValue(item.aefp(), 3);
				}
				else if (chartType <= 24)
				{
					WriteNumericValue(item.aefp(), 5);
				}
				else if (chartType <= 32)
				{
					WriteNumericValue(item.aefp(), 7);
				}
				else if (chartType <= 48)
				{
					WriteNumericValue(item.aefp(), 5);
				}
			}
			else if (chartType >= 9 && chartType <= 16)
			{
				// FromArgb(255, ...) keeps the RGB of the balanced base color and forces it fully
				// opaque.
				item.aefp().aehg(Color.FromArgb(255, BalanceColor(baseColor)));
				WriteNumericValue(item.aefp(), 1);
			}
			else if (chartType == 33)
			{
				// Type 33 shades the accent color by a factor of 0.925 rather than using the
				// item's own line color.
				Color shade = context.aikx().pyz().aket(accentColor, 0.925);
				shade = Color.FromArgb(255, shade);
				item.aefp().aehg(shade);
				WriteNumericValue(item.aefp(), 1);
			}
			else if (chartType == 34)
			{
				Color shade = context.aikx().pyz().akeu(lineColor, 0.5);
				shade = Color.FromArgb(255, shade);
				item.aefp().aehg(shade);
				WriteNumericValue(item.aefp(), 1);
			}
			else if (chartType >= 35 && chartType <= 40)
			{
				// Types 35 to 40 map to offsets 1 to 6, so 37 gives 3. The offset is appended to
				// the lookup key, and the color found is then passed through akeu with 0.5.
				int offset = chartType - 34;
				Color shade = context.aikx().pyz().akev(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", tableIndex), offset));
				shade = context.aikx().pyz().akeu(shade, 0.5);
				shade = Color.FromArgb(255, shade);
				item.aefp().aehg(shade);
				WriteNumericValue(item.aefp(), 1);
			}

			if (item.aegi())
			{
				item.aefr().acep().aehg(markerColor);
				if (chartType <= 8)
				{
					// The band values here are 7, 9, 13 and 9, across the same chart-type ranges
					// used for the line value.
					item.aefr().__n6b86b273ff34fce19d6b804e(7);
				}
				else if (chartType <= 24)
				{
					item.aefr().__n6b86b273ff34fce19d6b804e(9);
				}
				else if (chartType <= 32)
				{
					item.aefr().__n6b86b273ff34fce19d6b804e(13);
				}
				else if (chartType <= 48)
				{
					item.aefr().__n6b86b273ff34fce19d6b804e(9);
				}
				// After the band value, a second value is computed by BoxPainter.avfu from the
				// item and its colorIndex.
				item.aefr().__n6b86b273ff34fce19d6b804e(BoxPainter.avfu(item, colorIndex));
				int markerStyle = (int)item.aefr().__n4e07408562bedb8b60ce05c1();
				// Marker styles 5, 6 and 8 get Color.Empty as their inner color. Every other style
				// gets the marker color.
				if (markerStyle == 5 || markerStyle == 6 || markerStyle == 8)
				{
					item.aefr().aceo().__n5feceb66ffc86f38d952786c(Color.Empty);
				}
				else
				{
					item.aefr().aceo().__n5feceb66ffc86f38d952786c(markerColor);
				}
			}

			FormatCollection points = item.aeft();
			// This palette has exactly points.Count entries, so indexing it by pointIndex stays in
			// range.
			Color[] pointColors = context.aikx().pyz().aket(chartType, points.Count);
			ValueKind kind = item.__n8527a891e224136950ff32ca();
			// varyColors is true only for kinds 35, 36 and 44 to 49.
			bool varyColors = kind == (ValueKind)44 || kind == (ValueKind)45 || kind == (ValueKind)48
				|| kind == (ValueKind)49 || kind == (ValueKind)47 || kind == (ValueKind)46
				|| kind == (ValueKind)35 || kind == (ValueKind)36;

			int pointCount = points.Count;
			for (int pointIndex = 0; pointIndex < pointCount; pointIndex++)
			{
				ChartSeries point = points.fwu(pointIndex);
				// Null entries are skipped and receive no colors.
				if (point == null)
				{
					continue;
				}

				Color pointFill;
				Color pointLine;
				Color pointMarker;
				int styleIndex;
				// Example: with a single item whose flag is set, point 2 takes pointColors[2] and
				// styleIndex 2. Otherwise each point repeats the item's colors and colorIndex.
				if (item.__nb17ef6d19c7a5b1ee83b907c() && (varyColors || itemCount == 1))
				{
					pointFill = pointColors[pointIndex];
					pointLine = pointColors[pointIndex];
					pointMarker = pointLine;
					styleIndex = pointIndex;
				}
				else
				{
					pointFill = fillColor;
					pointLine = lineColor;
					pointMarker = markerColor;
					styleIndex = colorIndex;
				}
				point.aotd().__n5feceb66ffc86f38d952786c(pointFill);

				if (item.aegi())
				{
					point.aote().aehg(pointLine);
					if (chartType <= 8)
					{
						WriteNumericValue(point.aote(), 3);
					}
					else if (chartType <= 24)
					{
						WriteNumericValue(point.aote(), 5);
					}
					else if (chartType <= 32)
					{
						WriteNumericValue(point.aote(), 7);
					}
					else if (chartType <= 48)
					{
						WriteNumericValue(point.aote(), 5);
					}
				}
				else if (chartType >= 9 && chartType <= 16)
				{
					point.aote().aehg(Color.FromArgb(255, BalanceColor(baseColor)));
					WriteNumericValue(point.aote(), 1);
				}
				else if (chartType == 33)
				{
					Color shade = context.aikx().pyz().aket(accentColor, 0.925);
					shade = Color.FromArgb(255, shade);
					point.aote().aehg(shade);
					WriteNumericValue(point.aote(), 1);
				}
				else if (chartType == 34)
				{
					Color shade = context.aikx().pyz().akeu(lineColor, 0.5);
					shade = Color.FromArgb(255, shade);
					point.aote().aehg(shade);
					WriteNumericValue(point.aote(), 1);
				}
				else if (chartType >= 35 && chartType <= 40)
				{
					int offset = chartType - 34;
					Color shade = context.aikx().pyz().akev(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0", tableIndex), offset));
					shade = context.aikx().pyz().akeu(shade, 0.5);
					shade = Color.FromArgb(255, shade);
					point.aote().aehg(shade);
					WriteNumericValue(point.aote(), 1);
				}

				if (item.aegi())
				{
					point.__n4b227777d4dd1fc61c6f884f().acep().aehg(pointMarker);
					if (chartType <= 8)
					{
						point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(7);
					}
					else if (chartType <= 24)
					{
						point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(9);
					}
					else if (chartType <= 32)
					{
						point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(13);
					}
					else if (chartType <= 48)
					{
						point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(9);
					}
					// styleIndex is used here so that points colored from the point palette also
					// get their marker value from their own index.
					point.__n4b227777d4dd1fc61c6f884f().__n6b86b273ff34fce19d6b804e(BoxPainter.avfu(item, styleIndex));
					int pointStyle = (int)point.__n4b227777d4dd1fc61c6f884f().__n4e07408562bedb8b60ce05c1();
					if (pointStyle == 5 || pointStyle == 6 || pointStyle == 8)
					{
						point.__n4b227777d4dd1fc61c6f884f().aceo().__n5feceb66ffc86f38d952786c(Color.Empty);
					}
					else
					{
						point.__n4b227777d4dd1fc61c6f884f().aceo().__n5feceb66ffc86f38d952786c(pointMarker);
					}
				}
			}
		}
	}
}
