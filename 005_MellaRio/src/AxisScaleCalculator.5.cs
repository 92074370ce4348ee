/*
 * Assigns palette colors to each item of a chart series and to each non-null data point of those
 * items, writing interior, fill and line colors. Colorize walks items, then their points, and the
 * private predicates decide by kind, line role or index slot whether a fill is written and whether
 * a line background is cleared. Primary items read one palette at the item index; other items read
 * another palette, with fill and line colors offset by 8. Points get their own colors only when
 * the item varies by point and is an outlined kind or the only item; otherwise they copy the
 * item's colors.
 */
using System.Drawing;

internal partial class AxisScaleCalculator
{
	internal static void Colorize(ChartSeries series)
	{
		if (series.GetFormat().GetArea().GetDrawingElement() == DrawingElement2.s1)
		{
			series.Refresh();
		}
		ItemList items = series.GetItems();
		for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
		{
			CellItem item = items.GetItem(itemIndex);
			int index = item.GetIndex();
			CellKind4 kind = item.GetKind();
			bool hasLine = item.HasLine();
			// The interior always uses the unshifted index; only fills and lines use the shifted
			// one. For example, a non-primary item with index 2 gets interior color 2 but fill and
			// line color 10.
			Color baseColor = series.GetPalette(item.IsPrimary()).GetColor(index);
			int colorIndex = index;
			if (!item.IsPrimary())
			{
				colorIndex += 8;
			}
			Color itemColor = series.GetPalette(item.IsPrimary()).GetColor(colorIndex);
			item.GetInterior().SetColor(baseColor);

			// A fill is written when its drawing element is s1, or when it is enabled and its
			// element is anything but s0.
			bool applyItemFill = item.GetFill().GetDrawingElement() == DrawingElement2.s1
				|| (item.GetFill().IsEnabled() && item.GetFill().GetDrawingElement() != DrawingElement2.s0);
			if (item.IsPrimary())
			{
				if (applyItemFill && IsPrimaryFillKind(kind))
				{
					item.GetFill().Set(itemColor);
				}
				if (hasLine)
				{
					var line = item.GetLine();
					// A line in role s1 keeps its colors, yet it is still switched to role s3 on
					// the next line, as every primary line is.
					if (line.GetRole() != ColorRole.s1)
					{
						line.GetForeground().Set(Color.Black);
						line.GetBackground().SetColor(itemColor);
					}
					line.Set(ColorRole.s3);
				}
			}
			else
			{
				if (applyItemFill && IsItemFillKind(kind))
				{
					item.GetFill().Set(itemColor);
				}
				if (hasLine)
				{
					var line = item.GetLine();
					ColorRole role = line.GetRole();
					// Role s0 decides background clearing by index slot, while other roles except
					// s1 decide it by role.
					if (role == ColorRole.s0)
					{
						line.GetForeground().Set(itemColor);
						line.GetBackground().SetColor(IsDimmedSlot(index) ? Color.Empty : itemColor);
					}
					else if (role != ColorRole.s1)
					{
						line.GetForeground().Set(itemColor);
						line.GetBackground().SetColor(ClearsBackground(role) ? Color.Empty : itemColor);
					}
					// The role is read again after recoloring, and a line still in s0 gets a style
					// built from the item and the same index used for its colors.
					if (line.GetRole() == ColorRole.s0)
					{
						line.Set(BorderPainter.CreateStyle(item, index));
					}
				}
			}

			bool isOutlinedKind = IsOutlinedKind(kind);
			ColumnInfo2 points = item.GetPoints();
			for (int pointIndex = 0; pointIndex < points.Count; pointIndex++)
			{
				DataPoint2 point = points.GetPoint(pointIndex);
				if (point == null)
				{
					continue;
				}
				bool applyPointFill;
				// A single item gets per-point colors even when its kind is not outlined, because
				// items.Count == 1 is enough.
				if (item.VariesByPoint() && (isOutlinedKind || items.Count == 1))
				{
					// The point index replaces the item index here, so non-primary point 3 gets
					// interior color 3 and fill and line color 11.
					Color pointBaseColor = series.GetPalette(item.IsPrimary()).GetColor(pointIndex);
					int pointColorIndex = pointIndex;
					if (!item.IsPrimary())
					{
						pointColorIndex += 8;
					}
					Color pointColor = series.GetPalette(item.IsPrimary()).GetColor(pointColorIndex);
					point.GetInterior().SetColor(pointBaseColor);
					applyPointFill = point.GetFill().GetDrawingElement() == DrawingElement2.s1
						|| (point.GetFill().IsEnabled() && point.GetFill().GetDrawingElement() != DrawingElement2.s0);
					if (item.IsPrimary())
					{
						if (applyPointFill && IsPrimaryFillKind(kind))
						{
							point.GetFill().Set(pointColor);
						}
						if (hasLine)
						{
							var line = point.GetLine();
							if (line.GetRole() != ColorRole.s1)
							{
								line.GetForeground().Set(Color.Black);
								line.GetBackground().SetColor(pointColor);
							}
							line.Set(ColorRole.s3);
						}
					}
					else
					{
						if (applyPointFill && IsPointFillKind(kind))
						{
							point.GetFill().Set(pointColor);
						}
						if (hasLine)
						{
							var line = point.GetLine();
							ColorRole role = line.GetRole();
							if (role == ColorRole.s0)
							{
								line.GetForeground().Set(pointColor);
								line.GetBackground().SetColor(IsDimmedSlot(pointIndex) ? Color.Empty : pointColor);
							}
							else if (role != ColorRole.s1)
							{
								line.GetForeground().Set(pointColor);
								line.GetBackground().SetColor(ClearsBackground(role) ? Color.Empty : pointColor);
							}
							if (line.GetRole() == ColorRole.s0)
							{
								line.Set(BorderPainter.CreateStyle(item, pointIndex));
							}
						}
					}
				}
				else
				{
					// On this path the point copies the item's colors, and the dimming test and
					// border style below use the item index rather than the point index.
					point.GetInterior().SetColor(baseColor);
					applyPointFill = point.GetFill().GetDrawingElement() == DrawingElement2.s1
						|| (point.GetFill().IsEnabled() && point.GetFill().GetDrawingElement() != DrawingElement2.s0);
					if (item.IsPrimary())
					{
						if (applyPointFill && IsPrimaryFillKind(kind))
						{
							point.GetFill().Set(itemColor);
						}
						if (hasLine)
						{
							var line = point.GetLine();
							if (line.GetRole() != ColorRole.s1)
							{
								line.GetForeground().Set(Color.Black);
								line.GetBackground().SetColor(itemColor);
							}
							line.Set(ColorRole.s3);
						}
					}
					else
					{
						if (applyPointFill && IsPointFillKind(kind))
						{
							point.GetFill().Set(itemColor);
						}
						if (hasLine)
						{
							var line = point.GetLine();
							ColorRole role = line.GetRole();
							if (role == ColorRole.s0)
							{
								line.GetForeground().Set(itemColor);
								line.GetBackground().SetColor(IsDimmedSlot(index) ? Color.Empty : itemColor);
							}
							else if (role != ColorRole.s1)
							{
								line.GetForeground().Set(itemColor);
								line.GetBackground().SetColor(ClearsBackground(role) ? Color.Empty : itemColor);
							}
							if (line.GetRole() == ColorRole.s0)
							{
								line.Set(BorderPainter.CreateStyle(item, index));
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Every kind listed here also appears in IsItemFillKind, so primary items accept fills for
	/// fewer kinds.
	/// </summary>
	private static bool IsPrimaryFillKind(CellKind4 kind)
	{
		return kind == CellKind4.AddSub
			|| kind == CellKind4.Ampersand
			|| kind == CellKind4.SingleQuotation
			|| kind == CellKind4.LT
			|| kind == CellKind4.At
			|| kind == CellKind4.Colon;
	}

	private static bool IsItemFillKind(CellKind4 kind)
	{
		return kind == CellKind4.AddSub
			|| kind == CellKind4.SingleQuotation
			|| kind == CellKind4.Star
			|| kind == CellKind4.Ampersand
			|| kind == CellKind4.Divide
			|| kind == CellKind4.Tilde
			|| kind == CellKind4.AndSign
			|| kind == CellKind4.MathMethod
			|| kind == CellKind4.LT
			|| kind == CellKind4.At
			|| kind == CellKind4.Colon
			|| kind == CellKind4.OpenCurlyBrackets;
	}

	/// <summary>
	/// Non-primary points also accept GT and Equal, so they can receive a fill that their item does
	/// not.
	/// </summary>
	private static bool IsPointFillKind(CellKind4 kind)
	{
		return IsItemFillKind(kind)
			|| kind == CellKind4.GT
			|| kind == CellKind4.Equal;
	}

	private static bool IsOutlinedKind(CellKind4 kind)
	{
		return kind == CellKind4.Caret
			|| kind == CellKind4.NE
			|| kind == CellKind4.OpenSquareBracket
			|| kind == CellKind4.Return
			|| kind == CellKind4.GE
			|| kind == CellKind4.EQ
			|| kind == CellKind4.Mod
			|| kind == CellKind4.Percent;
	}

	private static bool IsDimmedSlot(int index)
	{
		// Slots repeat every 9 indices. Index 12 gives slot 3 and is dimmed, while index 9 gives
		// slot 0 and is not. A negative index gives a negative remainder, so it is never dimmed.
		int slot = index % 9;
		return slot == 3 || slot == 4 || slot == 6 || slot == 7 || slot == 8;
	}

	private static bool ClearsBackground(ColorRole role)
	{
		// For these roles the line background becomes Color.Empty instead of the item or point
		// color.
		return role == ColorRole.s5
			|| role == ColorRole.s6
			|| role == ColorRole.s8
			|| role == ColorRole.s9
			|| role == ColorRole.s10;
	}
}
