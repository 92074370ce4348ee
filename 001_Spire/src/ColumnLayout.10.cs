internal partial struct ColumnLayout {
    /// <summary>
    /// Draws text into bounds at the given angle, choosing a path by its absolute value: 0 draws
    /// straight into bounds, 90 draws into a box with width and height swapped, centred on the
    /// bounds centre, and any other angle draws unwrapped text in a box of its measured size,
    /// centred the same way.
    /// </summary>
    public static void DrawRotatedText(RenderContext context,
        SliceLabel2 label,
        System.Drawing.Rectangle bounds,
        string text,
        int angle,
        System.Drawing.Font font,
        System.Drawing.Color color,
        TextAlignment horizontalAlignment,
        TextAlignment verticalAlignment) {
        System.Drawing.StringFormat format = null;
        int absAngle = 0;
        bool hintChanged;
        System.Drawing.Text.TextRenderingHint hint;
        
        double maxLength;
        System.Drawing.SizeF size;
        System.Drawing.RectangleF rect;

        // The current hint is read first so it can be restored at the end; AntiAlias is set only
        // when all three label checks pass, and hintChanged records that.
        hintChanged = false;
        hint = context.__n9400f1b21cb527d7fa3d3eab();
        if (label.dna().hth().wpp().htj().__n6b86b273ff34fce19d6b804e()
            && label.dna().htj().__n6b86b273ff34fce19d6b804e()
            && label.__n7902699be42c8a8e46fbbb45() == LabelPlacement.InsideEnd) {
            hintChanged = true;
            context.__n5feceb66ffc86f38d952786c(System.Drawing.Text.TextRenderingHint.AntiAlias);
        }

        // The same format and alignments serve all three paths; only the last path adds NoWrap.
        format = new System.Drawing.StringFormat();
        format.Alignment = TextMeasurer3.tst(horizontalAlignment);
        format.LineAlignment = TextMeasurer3.tst(verticalAlignment);
        absAngle = System.Math.Abs(angle);
        // Because the test uses the absolute value, -90 also takes the 90 path, and the signed
        // angle is still what gets negated and passed on.
        if (absAngle == 0) {
            context.__n5feceb66ffc86f38d952786c(text, 
                font,
                new System.Drawing.SolidBrush(color),
                bounds, format);
        } else if (absAngle == 90) {
            context.__n4e07408562bedb8b60ce05c1(
            bounds.Left + bounds.Width / 2,
            bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-angle);
            // Width and height are swapped and the box is centred on the origin; bounds of 100 by
            // 40 become (-20, -50, 40, 100).
            bounds = new System.Drawing.Rectangle(
            -bounds.Height / 2,
            -bounds.Width / 2,
            bounds.Height,
            bounds.Width
            );
            context.__n5feceb66ffc86f38d952786c(text, 
                font,
                new System.Drawing.SolidBrush(color),
                bounds, format);
            context.__n4e07408562bedb8b60ce05c1();
        } else {
            // The diagonal limits the measured width: for 100 by 40 it is about 107.7, passed as
            // 107.
            maxLength = System.Math.Sqrt(System.Math.Pow((double)bounds.Width, 2) + System.Math.Pow((double)bounds.Height, 2));
            // NoWrap keeps the text on one line, so the measured size matches the single run drawn
            // next.
            format.FormatFlags = System.Drawing.StringFormatFlags.NoWrap ;
            size = context.__n5feceb66ffc86f38d952786c(text, font, (int)maxLength , format);

            context.__n4e07408562bedb8b60ce05c1( bounds.Left + bounds.Width / 2,
                bounds.Top + bounds.Height / 2);
            context.__n5feceb66ffc86f38d952786c(-angle);
            // This box comes from the measured text size, not from bounds, and is centred on the
            // origin.
            rect = new System.Drawing.RectangleF(
            -size.Width / 2,
            -size.Height / 2,
            size.Width,
            size.Height
            );
            context.__n5feceb66ffc86f38d952786c(text,
                font,
                new System.Drawing.SolidBrush(color),
                rect, format);
            context.__n4e07408562bedb8b60ce05c1();
        }
        // The hint saved at the start is put back only if it was changed.
        if (hintChanged) {
            context.__n5feceb66ffc86f38d952786c(hint);
        }
    }
    /// <summary>
    /// Runs once, before the type is first used, setting OffsetRatio to 0.05 and OffsetScale to
    /// 0.6.
    /// </summary>
    static ColumnLayout() {
        OffsetRatio = 0.05f;
        OffsetScale = 0.6f;
    }
}
