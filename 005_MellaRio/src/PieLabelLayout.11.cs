internal partial struct PieLabelLayout
{
    internal static void DrawCellText(RenderContext2 renderer, ChartModel chart, int seriesIndex, int pointIndex, double percentage, System.Drawing.RectangleF rect, double value)
    {
        // The rectangle is passed by reference, so every position and size computed below uses
        // whatever alew leaves in it.
        chart.alew(ref rect);
        // Builds the label text for one point from the series name, category, value and
        // percentage, joined by a separator. The text is placed in rect, with an optional key
        // inset and an extra per-point string, and drawn through DrawRotatedText. A pointIndex of
        // -1 makes the value text use the value argument instead of the point's own value.
        DataSeries series = chart.alfb().own(seriesIndex);
        DataPoint2 point = series.agxm().hju(pointIndex);
        // When the lookup by index gives null, the series' agxc result is used, so the label
        // settings below still come from a point object.
        if (point == null)
        {
            point = series.agxc();
        }

        AxisScale scale;
        System.Collections.ArrayList items;
        // The series' agxv setting picks which scale and which item list are used; both are
        // indexed by pointIndex below.
        if (series.agxv() != LegendPosition.Bottom)
        {
            scale = chart.alex();
            items = chart.alfb().owo();
        }
        else
        {
            scale = chart.__n3fdba35f04dc8c462986c992();
            items = chart.alfb().owm();
        }

        SliceLabel label = point.arsm();
        string seriesName = series.__n19581e27de7ced00ff1ce50b();

        string numberFormat = "";
        bool linkedToSource = false;
        // An out-of-range index, including -1, leaves the format empty and the link flag false.
        if (pointIndex >= 0 && pointIndex < items.Count)
        {
            LabelItem item = (LabelItem)items[pointIndex];
            numberFormat = item.__nd4735e3a265e16eee03f5971();
            linkedToSource = item.__n6b86b273ff34fce19d6b804e();
        }

        string categoryText = "";
        bool categoryHighlighted = false;
        // Outside the scale's range the category text stays empty and categoryHighlighted stays
        // false, so that part cannot turn the text red.
        if (pointIndex >= 0 && pointIndex < scale.arui.Count)
        {
            categoryText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), scale.arui[pointIndex], numberFormat, linkedToSource);
            categoryHighlighted = CellRenderer3.IsNumericValue(scale.arui[pointIndex], numberFormat);
        }

        bool usePointFormat = label.__n3fdba35f04dc8c462986c992();
        // usePointFormat ends up true when either of the label's two flags is set.
        if (label.__n4e07408562bedb8b60ce05c1())
        {
            usePointFormat = true;
        }

        string valueFormat;
        if (label.__n4e07408562bedb8b60ce05c1())
        {
            valueFormat = "";
        }
        else
        {
            valueFormat = label.__n6b51d431df5d7f141cbececc();
        }

        string valueText;
        bool valueHighlighted = false;
        // There are four cases. With pointIndex -1, the value argument is always formatted with
        // valueFormat. Otherwise the point's value is formatted with the label's format when
        // usePointFormat is false, or with the point's own format and flag when it is true. Only
        // the last case can set valueHighlighted.
        if (!usePointFormat)
        {
            if (pointIndex == -1)
            {
                valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), value, valueFormat, label.__n8527a891e224136950ff32ca());
            }
            else
            {
                valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), point.__n8527a891e224136950ff32ca(), valueFormat, label.__n8527a891e224136950ff32ca());
            }
        }
        else if (pointIndex == -1)
        {
            valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), value, valueFormat, label.__n8527a891e224136950ff32ca());
        }
        else
        {
            valueText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835(), point.__n4ec9599fc203d176a301536c());
            valueHighlighted = CellRenderer3.IsNumericValue(point.__n8527a891e224136950ff32ca(), point.__n4523540f1504cd17100c4835());
        }

        string percentText;
        // When the flag is set, the percentage is formatted with an empty format and no link.
        // Otherwise the label's format is used; the empty check yields the same string in both
        // branches.
        if (label.__n3fdba35f04dc8c462986c992())
        {
            percentText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), percentage, "", false);
        }
        else
        {
            string percentFormat;
            if (label.__n6b51d431df5d7f141cbececc() == "")
            {
                percentFormat = "";
            }
            else
            {
                percentFormat = label.__n6b51d431df5d7f141cbececc();
            }
            percentText = CellRenderer3.FormatValue(chart.__n3d914f9348c9cc0ff8a79716(), percentage, percentFormat, label.__n8527a891e224136950ff32ca());
        }

        // The separator is inserted only between parts that are present, never before the first
        // one.
        string separator = CellRenderer3.FormatCellValue(label);
        System.Drawing.Font font = label.avax().__n4ec9599fc203d176a301536c();
        System.Drawing.Color color = label.avax().__n4e07408562bedb8b60ce05c1();
        int angle = label.__n19581e27de7ced00ff1ce50b();
        TextAlignment hAlignment = label.__n4a44dc15364204a80fe80e90();
        TextAlignment vAlignment = label.__n9400f1b21cb527d7fa3d3eab();
        System.Drawing.SizeF keySize = new System.Drawing.SizeF((float)label.avbc(), (float)label.avbe());
        // The float rectangle is truncated to integers, e.g. X 10.7 becomes 10, and stored in both
        // hkh and hkg before hll is called.
        label.avax().hkh = new System.Drawing.Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
        label.avax().hkg = label.avax().hkh;
        label.avax().hll();

        // With this label flag set, the text area is inset by Gap on both sides and a key is
        // drawn. Otherwise it spans the full width. The top and the height are always inset by
        // Gap, e.g. a height of 50 with Gap g becomes 50 - 2g.
        int left;
        if (label.__nd4735e3a265e16eee03f5971())
        {
            left = (int)(rect.X + CellRenderer3.Gap);
        }
        else
        {
            left = (int)rect.X;
        }
        int top = (int)rect.Y + CellRenderer3.Gap;

        int width;
        if (label.__nd4735e3a265e16eee03f5971())
        {
            width = (int)(rect.Width - 2 * CellRenderer3.Gap);
        }
        else
        {
            width = (int)rect.Width;
        }
        int height = (int)rect.Height - 2 * CellRenderer3.Gap;

        if (label.__nd4735e3a265e16eee03f5971())
        {
            // The key sits at the top-left corner inside the gap. The text area then moves right
            // and shrinks by the key's width, e.g. a width of 90 with a 12-wide key becomes 78.
            System.Drawing.RectangleF keyRect = new System.Drawing.RectangleF(rect.X + CellRenderer3.Gap, rect.Y + CellRenderer3.Gap, keySize.Width, keySize.Height);
            BorderDrawer.ayhk(renderer, keyRect, series, pointIndex);
            left += (int)keySize.Width;
            width -= (int)keySize.Width;
        }

        string text = "";
        // A non-null explicit text replaces the composed text entirely. Otherwise each enabled
        // part is appended in a fixed order: name, category, value, percentage. For example, value
        // plus percentage gives value, separator, percentage.
        if (label.__ne629fa6598d732768f7c726b() != null)
        {
            text = label.__ne629fa6598d732768f7c726b();
        }
        else
        {
            if (label.__nef2d127de37b942baad06145())
            {
                text += seriesName;
            }
            if (label.__n6b86b273ff34fce19d6b804e())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += categoryText;
            }
            if (label.__nf5ca38f748a1d6eaf726b8a4())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += valueText;
            }
            if (label.__n4e07408562bedb8b60ce05c1())
            {
                if (text != "")
                {
                    text += separator;
                }
                text += percentText;
            }
        }

        // An extra string is used only when the series list exists and holds an entry for this
        // index. The area grows by the measured size plus 1, or is set to that size if it was
        // negative. Left and top then shift back by half the growth to keep the area centered. For
        // example, width 80 with an extra width of 19.5 grows by 20 to 100, and left moves back
        // 10.
        if (series.__n5f9c4ab08cac7457e9111a30() != null && pointIndex >= 0 && series.__n5f9c4ab08cac7457e9111a30().Count > pointIndex)
        {
            string extraText = series.__n5f9c4ab08cac7457e9111a30()[pointIndex];
            System.Drawing.SizeF extraSize = renderer.__n5feceb66ffc86f38d952786c(extraText, font);
            int oldWidth = width;
            int oldHeight = height;
            if (width >= 0)
            {
                width += (int)(extraSize.Width + 1f);
            }
            else
            {
                width = (int)(extraSize.Width + 1f);
            }
            if (height >= 0)
            {
                height += (int)(extraSize.Height + 1f);
            }
            else
            {
                height = (int)(extraSize.Height + 1f);
            }
            left -= (width - oldWidth) / 2;
            top -= (height - oldHeight) / 2;
            if (!string.IsNullOrEmpty(text))
            {
                text = text + separator + extraText;
            }
            else
            {
                text = extraText;
            }
        }

        // Nothing is drawn when the final text is empty.
        if (text != "")
        {
            System.Drawing.Rectangle textRect = new System.Drawing.Rectangle(left, top, width, height);
            // If either IsNumericValue check returned true, the label's color is replaced by red.
            if (categoryHighlighted || valueHighlighted)
            {
                color = System.Drawing.Color.Red;
            }
            DrawRotatedText(renderer, label, textRect, text, angle, font, color, hAlignment, vAlignment);
        }
    }

		/// <summary>
		/// Render a string inside a rectangle, rotated by the given angle
		/// </summary>
		public static void DrawRotatedText(RenderContext2 renderer, SliceLabel g, System.Drawing.Rectangle rect, string content, int angle, System.Drawing.Font font, System.Drawing.Color fontColor, TextAlignment hAlignment, TextAlignment vAlignment)
        {
            System.Drawing.StringFormat sf;
            System.Drawing.Brush bufferBrush;

            bool antiAliasSet = false;
            // The current rendering hint is saved so it can be restored when anti-aliasing is
            // switched on here.
            System.Drawing.Text.TextRenderingHint oldTextRenderingHint = renderer.__ne629fa6598d732768f7c726b();
            // Anti-aliasing is forced only when both alcr checks hold and the label position is
            // BestFit.
            if (g.avax().hku().aley().hkw().alcr() && g.avax().hkw().alcr() && g.__n7902699be42c8a8e46fbbb45() == LabelPosition.BestFit)
            {
                antiAliasSet = true;
                renderer.__n5feceb66ffc86f38d952786c(System.Drawing.Text.TextRenderingHint.AntiAlias);
            }

            sf = new System.Drawing.StringFormat();
            sf.Alignment = TextMeasurer3.agud(hAlignment);
            sf.LineAlignment = TextMeasurer3.agud(vAlignment);
            bufferBrush = new System.Drawing.SolidBrush(fontColor);

            // Only the absolute angle picks the case, but the signed angle sets the rotation
            // direction, so -90 and 90 both take the 90 branch.
            int aAngle = System.Math.Abs(angle);
            if (aAngle == 0)
            {
                renderer.__n5feceb66ffc86f38d952786c(content, font, bufferBrush, rect, sf);
            }
            else if (aAngle == 90)
            {
                // The origin moves to the rectangle's center before the rotation by -angle, so the
                // text turns around that center.
                renderer.__n4e07408562bedb8b60ce05c1(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                renderer.__n5feceb66ffc86f38d952786c(-angle);
                // Width and height swap and the rectangle is centered on the new origin, e.g.
                // 40x100 at any position becomes (-50, -20, 100, 40).
                rect = new System.Drawing.Rectangle(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width);

                renderer.__n5feceb66ffc86f38d952786c(content, font, bufferBrush, rect, sf);
                // The parameterless call follows the translate, rotate and draw steps, matching
                // the same call in the general-angle branch.
                renderer.__n4e07408562bedb8b60ce05c1();
            }
            else
            {
                // The measuring width is the rectangle's diagonal, e.g. 30x40 gives 50. NoWrap
                // keeps the text on one line so it is not broken before it is rotated.
                float stringLengthDoubleScale = (float)System.Math.Sqrt(System.Math.Pow(rect.Width, 2) + System.Math.Pow(rect.Height, 2));
                sf.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;

                System.Drawing.SizeF stringSize = renderer.__n5feceb66ffc86f38d952786c(content, font, (int)stringLengthDoubleScale, sf);


                renderer.__n4e07408562bedb8b60ce05c1(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
                renderer.__n5feceb66ffc86f38d952786c(-angle);
                // The measured string box is centered on the rotated origin, so its size comes
                // from the text rather than from rect.
                System.Drawing.RectangleF rF = new System.Drawing.RectangleF(-stringSize.Width / 2, -stringSize.Height / 2, stringSize.Width, stringSize.Height);
                renderer.__n5feceb66ffc86f38d952786c(content, font, bufferBrush, rF, sf);
                renderer.__n4e07408562bedb8b60ce05c1();
            }
            bufferBrush.Dispose();
            // The saved hint is restored only if this method changed it.
            if (antiAliasSet)
            {
                renderer.__n5feceb66ffc86f38d952786c(oldTextRenderingHint);
            }

        }

    /// <summary>
    /// The static constructor sets the two static values, 0.05 and 0.6, before any member of the
    /// struct is used.
    /// </summary>
    static PieLabelLayout()
    {
        CellPaddingRatio = 0.05f;
        ayha = 0.6f;
    }

}
