/*
 * Lays out and draws chart axis labels, and provides shared helpers for drawing rotated text and
 * measuring label columns. LayoutEntries walks groups of label items row by row, centres each
 * label over the span of units its nested items cover, and passes separator segments to the axis;
 * DrawEntryRows adds the separators for an item's child rows. The rotated-text helpers differ only
 * in their StringFormat settings and share one pattern: draw directly at angle zero, otherwise
 * pass a centre point and the negated angle to the context, then draw a rectangle centred on the
 * origin. MeasureColumns records the largest label size on the axis, and ApplyHeaderSelection
 * resets two value kinds on the model according to its range state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

internal partial struct LabelLayout2
{
        private static void LayoutEntries(RenderContext2 context, ArrayList[] groups, float startX, float startY, float gap, bool upward, AxisScale axis, double unitWidth, LabelStyle style, TextAlignment verticalAlignment, float lineTop, Rectangle bounds, bool vertical)
        {
            // rowY is the running baseline for the current group; it moves by gap plus label
            // height after each group, upward or downward.
            float rowY = startY;
            IList items;
            SizeF slotSize = new SizeF();

            Size labelSize;
            float x;
            LabelItem item;
            float width, left;
            int count;
            RectangleF labelRect;
            string text;
            // The angle stays zero here, so DrawRotatedTextWithEllipsis always takes its unrotated
            // branch from this method.
            int angle = 0;
            ChartModel model = style.abkl().arvd();

            x = startX;

            for (int group = 0; group < groups.Length; group++)
            {
                items = (IList)groups[group];

                slotSize = new SizeF(0, 0);
                if (vertical)
                {
                    // The slot is the bounds divided evenly among the group's items, using integer
                    // division: a bounds of 300 with 4 items gives slots of 75, and 301 with 4
                    // also gives 75.
                    slotSize.Height = (float)(bounds.Height / items.Count);
                    slotSize.Width = bounds.Width * 0.5f;
                }
                else
                {
                    slotSize.Width = (float)(bounds.Width / items.Count);
                    slotSize.Height = bounds.Height * 0.5f;
                }
                // Measured once per group, so every label in a group is drawn with the same size.
                labelSize = MeasureItemSize(context, items, angle, style, slotSize);

                // Each group restarts at startX, so every row is aligned to the same left or right
                // edge.
                x = startX;
                for (int index = 0; index < items.Count; index++)
                {
                    item = (LabelItem)items[index];

                    text = CellRenderer3.FormatValue(model.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());

                    count = CountNestedItems((ChildNode)item);
                    // The span of an item is its nested item count times unitWidth; for example, 3
                    // nested items at a unitWidth of 20 give a span of 60.
                    width = (float)(count * unitWidth);

                    // The label is centred on its span, which runs leftward from x when this axis
                    // flag is set and rightward otherwise: with x = 100, a span of 60 and a label
                    // width of 40, left is 100 - 30 - 20 = 50 in the leftward case and 100 + 30 -
                    // 20 = 110 in the rightward case.
                    if (axis
                        .__n73475cb40a568e8da8a045ce())
                        left = x - width / 2.0f - labelSize.Width / 2;
                    else
                        left = x + width / 2.0f - labelSize.Width / 2;

                    float top;
                    // When stacking upward the label hangs below rowY; otherwise its bottom edge
                    // sits on rowY.
                    if (upward)
                        top = rowY;
                    else
                        top = rowY - labelSize.Height;

                    labelRect = new RectangleF(left, top, labelSize.Width, labelSize.Height);

                    DrawRotatedTextWithEllipsis(context, Rectangle.Round(labelRect), text, angle, style.__n5feceb66ffc86f38d952786c(), style.__n6b86b273ff34fce19d6b804e(), TextAlignment.Near, verticalAlignment);

                    // Passes a vertical segment at the start edge of the item's span, from lineTop
                    // to the current row.
                    axis.arvf().__n5feceb66ffc86f38d952786c(x, lineTop, x, rowY);

                    // Child rows get their separators only when the axis border style is not None
                    // and the item has a child list.
                    if (axis.__n3fdba35f04dc8c462986c992() != BorderStyle8.None && item.__nef2d127de37b942baad06145() != null)
                    {
                        float rowBottom;
                        if (upward)
                            rowBottom = rowY + (gap + labelSize.Height);
                        else
                            rowBottom = rowY - (gap + labelSize.Height);

                        DrawEntryRows(context, item.__nef2d127de37b942baad06145(), x, lineTop, rowBottom, upward, axis, unitWidth);
                    }

                    // x moves by the span in the same direction used to centre the label, so the
                    // next item starts where this one ends.
                    if (axis
                        .__n73475cb40a568e8da8a045ce())
                    {
                        x = x - width;
                    }
                    else
                    {
                        x = x + width;
                    }
                }

                // After the loop, x sits at the far edge of the last span, so this closes the
                // group with a final segment.
                axis.arvf().__n5feceb66ffc86f38d952786c(x, lineTop, x, rowY);

                if (upward)
                {
                    rowY += gap + labelSize.Height;
                }
                else
                {
                    rowY -= gap + labelSize.Height;
                }
            }

        }

        private static void DrawEntryRows(RenderContext2 context, ItemList4 items, float startX, float top, float bottom, bool upward, AxisScale axis, double unitWidth)
        {
            float x = startX;
            // Unlike LayoutEntries, x is advanced before the segment is passed, so each separator
            // marks the far edge of an item's span rather than its start.
            for (int index = 0; index < items.get_Count(); index++)
            {
                LabelItem item = (LabelItem)(object)items.__n5feceb66ffc86f38d952786c(index);
                int count = CountNestedItems((ChildNode)item);
                float width = (float)(count * unitWidth);
                if (axis
                    .__n73475cb40a568e8da8a045ce())
                    x -= width;
                else
                    x += width;
                axis.arvf().__n5feceb66ffc86f38d952786c(x, top, x, bottom);
            }
        }

        /// <summary>
        /// Picks one of four members of the axis's owner according to the anchor mode; any other
        /// mode returns null, so callers must handle a null result.
        /// </summary>
        internal static AxisScale ResolveOwnerCell(AxisScale axis)
        {
            AxisScale owner = null;
            if (axis.arve() == AnchorMode2.Bar)
            {
                owner = axis.arvd().__n3fdba35f04dc8c462986c992();
            }
            else if (axis.arve() == AnchorMode2.Line)
            {
                owner = axis.arvd().alex();
            }
            else if (axis.arve() == AnchorMode2.Pie)
            {
                owner = axis.arvd().alfd();
            }
            else if (axis.arve() == AnchorMode2.Scatter)
            {
                owner = axis.arvd().alfe();
            }
            return owner;
        }

		public static void DrawRotatedText(RenderContext2 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
		{
			// Uses a default StringFormat, unlike the ellipsis and wrapped variants, which start
			// from GenericTypographic.
			StringFormat stringFormat = new StringFormat();
			stringFormat.Alignment = TextMeasurer3.agud(horizontalAlignment);
			stringFormat.LineAlignment = TextMeasurer3.agud(verticalAlignment);
			int absAngle = Math.Abs(angle);
			// An angle of 0 draws straight into bounds with no rotation calls.
			if (absAngle == 0)
			{
				context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			}
			else
			{
				if (absAngle == 90)
				{
					// For plus or minus 90 degrees, the rectangle is re-expressed around the
					// origin, with width and height swapped, to match the centre point passed just
					// before and the negated angle.
					context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
					context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
					bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
					context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
					context.__n4e07408562bedb8b60ce05c1();
				}
				else
				{
					// For other angles, the text is measured without wrapping against the bounds
					// diagonal; for 30 by 40 bounds the diagonal is 50, and the measured rectangle
					// is then drawn centred on the origin.
					double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
					stringFormat.FormatFlags = StringFormatFlags.NoWrap;
					SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
					context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
					context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
					RectangleF rect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
					context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rect, stringFormat);
					context.__n4e07408562bedb8b60ce05c1();
				}
			}
		}

		public static void DrawRotatedTextWithEllipsis(RenderContext2 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
		{
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Alignment = TextMeasurer3.agud(horizontalAlignment);
			stringFormat.LineAlignment = TextMeasurer3.agud(verticalAlignment);
			int absAngle = Math.Abs(angle);
			if (absAngle == 0)
			{
				context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			}
			else
			{
				if (absAngle == 90)
				{
					context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
					context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
					bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
					// Ellipsis trimming is set only in the 90-degree branch; the zero-angle and
					// other-angle branches draw without it.
					stringFormat.Trimming = StringTrimming.EllipsisCharacter;
					context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
					context.__n4e07408562bedb8b60ce05c1();
				}
				else
				{
					double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
					stringFormat.FormatFlags = StringFormatFlags.NoWrap;
					SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
					context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
					context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
					RectangleF rect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
					context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rect, stringFormat);
					context.__n4e07408562bedb8b60ce05c1();
				}
			}
		}

		internal static void DrawAngledText(RenderContext2 context, string text, PointF origin, SizeF maxSize, int angle, Font font, Color color, AlignmentKind5 position)
		{
			RectangleF rect;
			// Only angles from -90 to 90 other than zero are accepted; anything else throws before
			// any drawing state is touched.
			if (angle > 90 || angle < -90 || angle == 0)
			{
				throw new Exception(string.Concat(new string[]
				{
					"",
					"38",
					"0",
					"2",
					"3",
					"8",
					" "
				}));
			}
			Brush brush = new SolidBrush(color);
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			// The natural text size is measured at the origin with a fresh GenericTypographic
			// format, so the trimming set above does not affect the measurement.
			SizeF textSize = context.__n5feceb66ffc86f38d952786c(text, font, origin, new StringFormat(StringFormat.GenericTypographic));
			double radians = Math.Abs((double)angle) / 180.0 * 3.1415926535897931;
			// This is the horizontal extent of the text box once rotated; for a 100 by 10 box at
			// 30 degrees it is 100 × 0.866 + 10 × 0.5, about 91.6.
			float rotatedWidth = (float)(textSize.Width * Math.Cos(radians) + textSize.Height * Math.Sin(radians));
			float width = 0.0f;
			if (rotatedWidth <= maxSize.Width)
			{
				width = textSize.Width;
			}
			else
			{
				// When the rotated box would exceed maxSize.Width, the text width is reduced until
				// the rotated extent fits exactly; with a maxSize.Width of 80 in the example
				// above, width is (80 - 5) / 0.866, about 86.6, and ellipsis trimming cuts the
				// text.
				width = (float)((maxSize.Width - textSize.Height * Math.Sin(radians)) / Math.Cos(radians));
			}
			// Half the vertical rise the text height gains from rotation; it is 2.5 for the
			// example above, and its sign depends on which side of the origin the text extends.
			float offset = (float)(textSize.Height * Math.Sin(radians)) / 2f;
			context.__n4e07408562bedb8b60ce05c1(origin.X, origin.Y);
			context.__n5feceb66ffc86f38d952786c((float)(-angle));
			rect = RectangleF.Empty;
			// Each position anchors one end of the text at the origin: Far alignment when the text
			// extends to the left of the origin, Near when it extends to the right, and the
			// rectangle is vertically centred on the origin.
			if (position == AlignmentKind5.Bottom)
			{
				if (angle > 0)
				{
					rect = new RectangleF(-width, 0f, width, textSize.Height);
					stringFormat.Alignment = StringAlignment.Far;
					context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
				}
				else
				{
					rect = new RectangleF(0f, 0f, width, textSize.Height);
					stringFormat.Alignment = StringAlignment.Near;
					context.__n4e07408562bedb8b60ce05c1(offset, 0f);
				}
				rect.Y -= textSize.Height / 2f;
			}
			else if (position == AlignmentKind5.Top)
			{
				if (angle >= 0)
				{
					rect = new RectangleF(0f, 0f, width, textSize.Height);
					stringFormat.Alignment = StringAlignment.Near;
					context.__n4e07408562bedb8b60ce05c1(offset, 0f);
				}
				else
				{
					rect = new RectangleF(-width, 0f, width, textSize.Height);
					stringFormat.Alignment = StringAlignment.Far;
					context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
				}
				rect.Y -= textSize.Height / 2f;
			}
			else if (position == AlignmentKind5.Left)
			{
				rect = new RectangleF(-width, -textSize.Height / 2f, width, textSize.Height);
				stringFormat.Alignment = StringAlignment.Far;
				context.__n4e07408562bedb8b60ce05c1(-offset, 0f);
			}
			else
			{
				rect = new RectangleF(0f, -textSize.Height / 2f, width, textSize.Height);
				stringFormat.Alignment = StringAlignment.Near;
				context.__n4e07408562bedb8b60ce05c1(offset, 0f);
			}
			// Three extra units of height keep descenders from being clipped by the rectangle.
			rect.Height += 3f;
			context.__n5feceb66ffc86f38d952786c(text, font, brush, rect, stringFormat);
			context.__n4e07408562bedb8b60ce05c1();
		}

		public static void DrawWrappedRotatedText(RenderContext2 context, Rectangle bounds, string text, int angle, Font font, Color color, TextAlignment horizontalAlignment, TextAlignment verticalAlignment)
		{
			StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
			stringFormat.Alignment = TextMeasurer3.agud(horizontalAlignment);
			stringFormat.LineAlignment = TextMeasurer3.agud(verticalAlignment);
			// The LineLimit flag and ellipsis trimming set here apply to the zero-angle and
			// 90-degree branches.
			stringFormat.FormatFlags |= StringFormatFlags.LineLimit;
			stringFormat.Trimming = StringTrimming.EllipsisCharacter;
			int absAngle = Math.Abs(angle);
			if (absAngle == 0)
			{
				context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
			}
			else
			{
				if (absAngle == 90)
				{
					context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
					context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
					bounds = new Rectangle(-bounds.Height / 2, -bounds.Width / 2, bounds.Height, bounds.Width);
					context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), bounds, stringFormat);
					context.__n4e07408562bedb8b60ce05c1();
				}
				else
				{
					double diagonal = Math.Sqrt(Math.Pow((double)bounds.Width, 2.0) + Math.Pow((double)bounds.Height, 2.0));
					stringFormat.FormatFlags = StringFormatFlags.NoWrap;
					SizeF sizeF = context.__n5feceb66ffc86f38d952786c(text, font, (int)diagonal, stringFormat);
					context.__n4e07408562bedb8b60ce05c1((float)(bounds.Left + bounds.Width / 2), (float)(bounds.Top + bounds.Height / 2));
					context.__n5feceb66ffc86f38d952786c((float)(-(float)angle));
					RectangleF rect = new RectangleF(-sizeF.Width / 2f, -sizeF.Height / 2f, sizeF.Width, sizeF.Height);
					context.__n5feceb66ffc86f38d952786c(text, font, new SolidBrush(color), rect, stringFormat);
					context.__n4e07408562bedb8b60ce05c1();
				}
			}
		}

		internal static void ApplyHeaderSelection(ChartModel model)
		{
            // Returns without changes when this model check is true; the later range checks are
            // then skipped.
            if (model.alfc().hli())
            {
                return;
            }

            bool sameRange = false;

            // The two compared values are equal when the range holds a single value, which
            // triggers the full reset below.
            if (model.alfd().__nf5ca38f748a1d6eaf726b8a4() == model.alfd().__n4b227777d4dd1fc61c6f884f())
            {
                sameRange = true;
            }

            // A non-negative value here also leaves the model unchanged, even when sameRange was
            // set above.
            if (model.__n6208ef0f7750c111548cf90b() >= 0)
            {
                return;
            }

            // With a single-value range, both value kinds are cleared and both flags set to false,
            // and the method stops before the check below.
            if (sameRange)
            {
                model.__n3fdba35f04dc8c462986c992().arux(ValueKind8.None);
                model.alff().arux(ValueKind8.None);
                model.__n3fdba35f04dc8c462986c992().__n4e07408562bedb8b60ce05c1(false);
                model.alff().__n4e07408562bedb8b60ce05c1(false);
                return;
            }

            // Otherwise, the value kinds are cleared but the flags are kept, and only when the
            // first kind is Low or the range flag is false.
            if (model.__n3fdba35f04dc8c462986c992().__n6f4b6612125fb3a0daecd279() == ValueKind8.Low || !model.alfd().__n73475cb40a568e8da8a045ce())
            {
                model.__n3fdba35f04dc8c462986c992().arux(ValueKind8.None);
                model.alff().arux(ValueKind8.None);
            }
		}

		internal static Size MeasureColumns(RenderContext2 context, AxisScale axis, ArrayList values, Rectangle bounds)
		{
			// No measurement is done when the axis value kind is None or there are no values; the
			// axis size fields are then left unchanged.
			if (axis
				.__n6f4b6612125fb3a0daecd279() == ValueKind8.None)
			{
				return new Size(0, 0);
			}
			if (values.Count == 0)
			{
				return new Size(0, 0);
			}
			LabelStyle style = axis
				.arvi();

			int baseWidth = 250;
			SizeF sizeF = new SizeF(0f, 0f);
			axis.arvd();
			var count = values.Count;
			// The bounds width is divided by the value count using integer division before the
			// axis factor is applied; for example, 500 across 3 values gives 166 before scaling.
			// Height is capped at half the bounds.
			sizeF.Width = (float)(bounds.Width / count * axis.__n535fa30d7e25dd8a49f15367());
			sizeF.Height = bounds.Height * 0.5f;
			int maxWidth = 0;
			int maxHeight = 0;
			for (int i = 0; i < values.Count; i++)
			{
				string text = "";
				// Each label text comes from the axis's own list at the same index, while the loop
				// count is taken from values.
				text = FormatCellValue(axis, axis.arui[i]);
				Size size = TextMeasurer3.ague(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), sizeF, TextAlignment.Near, TextAlignment.Near);
				if (size.Width > maxWidth)
				{
					maxWidth = size.Width;
				}
				if (size.Height > maxHeight)
				{
					maxHeight = size.Height;
				}
				// On the first value only, the style setting is rescaled from a measurement of an
				// empty string against the full bounds, multiplied by the current setting and
				// divided by the 250 base.
				if (i == 0)
				{
					Size sampleSize = TextMeasurer3.ague(axis.arvd().__n5feceb66ffc86f38d952786c(), "", style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), bounds.Size, TextAlignment.Near, TextAlignment.Near);
					axis
						.arvi()
						.__n6b86b273ff34fce19d6b804e(sampleSize.Width * axis.arvi()
						    .__n4b227777d4dd1fc61c6f884f() / baseWidth);
				}
			}
			// The largest width and height among all labels are stored on the axis as well as
			// returned, so later layout can read them without measuring again.
			axis.aruc = maxWidth;
			axis.arud = maxHeight;
			return new Size(maxWidth, maxHeight);
		}
}
