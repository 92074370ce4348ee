internal partial struct ChartLabelLayout2 {
    private static void LayoutChildren(RenderContext2 context, ChartModel2 model, float offset, double baseValue) {
        ChartBuilder builder = model.aghe();
        AxisScale valueAxis = model.aghg();
        AxisScale categoryAxis = model.__n6b51d431df5d7f141cbececc();
        AxisScale seriesAxis = model.aghi();
        // Both model values are percentages turned into ratios, so 150 becomes 1.5 and 50 becomes
        // 0.5.
        float widthRatio = model.__n535fa30d7e25dd8a49f15367() / 100f;
        float spacingRatio = model.__nc2356069e9d1e79ca9243781() / 100f;
        System.Collections.ArrayList labels = new System.Collections.ArrayList();
        SeriesRange range = categoryAxis.__n4523540f1504cd17100c4835();
        int minimum = (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4();
        int maximum = (int)categoryAxis.__nb17ef6d19c7a5b1ee83b907c();

        // In "between" mode each category gets its own slot, so there is one slot more than the
        // count from paf, and positions are later shifted by half a slot. Example: if paf returns
        // 4, between gives 5 slots, otherwise 4.
        bool between = categoryAxis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c();
        int slotCount;
        if (between) {
            slotCount = AxisLabelLayout.paf(range, maximum, minimum, model.__n9f14025af0065b30e47e23eb()) + 1;
        } else {
            slotCount = AxisLabelLayout.paf(range, maximum, minimum, model.__n9f14025af0065b30e47e23eb());
            // A count of zero is raised to 1 in this branch so that dividing the plot width by
            // slotCount below never divides by zero.
            if (slotCount == 0) {
                slotCount = 1;
            }
        }

        float slotWidth = model.aghk().ager() / slotCount;
        // The bar fills widthRatio of a slot, shrunk by the spacing ratio. Example: slotWidth 100,
        // widthRatio 1.5 and spacingRatio 0.5 give 100 * 1.5 / 1.5 = 100.
        float barWidth = slotWidth * widthRatio / (1f + spacingRatio);
        System.Collections.ArrayList paths = new System.Collections.ArrayList();
        System.Collections.IList seriesList = builder.avme();
        System.Collections.ArrayList categories = ChartLayoutHelper2.CollectDescendants(model.aghe().avlv(), model.__n9f14025af0065b30e47e23eb());
        int categoryCount = categories.Count;
        int angle = model.__n785f3ec7eb32f30b90cd0fcf();

        // The first branch takes angles in [0,90) and [180,270), and the second branch takes
        // [90,180) and [270,360). Any other angle draws nothing and places no labels.
        if ((angle >= 0 && angle < 90) || (angle >= 180 && angle < 270)) {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                // Series are visited from last to first when the angle is in [0,90). For [180,270)
                // the second flip restores first-to-last order, and a set flag on the series axis
                // flips the order once more. Example with 3 series and seriesIndex 0: index is 2
                // at angle 30, 0 at angle 200, and 0 at angle 30 with the flag set.
                int index = seriesList.Count - 1 - seriesIndex;
                if (angle >= 180 && angle < 270) {
                    index = seriesList.Count - 1 - index;
                }
                if (seriesAxis.__n2c624232cdd221771294dfbb()) {
                    index = seriesList.Count - 1 - index;
                }
                ChartSeries3 series = (ChartSeries3)seriesList[index];
                int order = series.avky();
                PointCollection points = series.avko();

                for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++) {
                    int category = categoryIndex;
                    // For angles in [180,270) the categories are walked from last to first, which
                    // pairs with the reversed series order above.
                    if (angle >= 180 && angle < 270) {
                        category = categoryCount - 1 - category;
                    }
                    // Each collected category must print as integer text, because int.Parse throws
                    // on anything else.
                    int label = int.Parse(categories[category].ToString());
                    label = AxisLabelLayout.pag(range, label, model.__n9f14025af0065b30e47e23eb());
                    int slot = AxisLabelLayout.paf(range, label, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
                    // The slot is counted from the category axis minimum, and position is the plot
                    // origin plus whole slots. Example: origin 10, slotWidth 40 and slot 2 give
                    // 90, or 110 in between mode.
                    float position = model.aghk().agen() + slotWidth * slot;
                    if (between) {
                        position += slotWidth / 2f;
                    }

                    // When the category axis flag is set, the data point is taken from the
                    // mirrored index. The same mirrored index is stored in the label entry, so the
                    // label matches the point that was drawn.
                    int pointIndex = category;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint3 point = points.aeog(pointIndex);
                    // A missing or flagged point still adds a null entry, so paths keeps one entry
                    // per category, but no label is queued for it.
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        paths.Add(null);
                        continue;
                    }

                    double value = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
                    // The height is the value's distance from baseValue as a fraction of the value
                    // axis span, scaled to the plot extent from aget. Example: baseValue 0, value
                    // 25, span 100 and extent 200 give -50. The sign is flipped when the value
                    // axis flag is set.
                    float height = (float)(baseValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    // Each path pairs the point with the PointF array from ComputeArcPoints. order
                    // + 1 is passed as a one-based series position together with the series count.
                    object[] path = new object[2];
                    path[0] = point;
                    path[1] = ComputeArcPoints(context, model, offset, height, position, barWidth, order + 1, seriesList.Count);
                    paths.Add(path);

                    // In this branch, corner 0 is used for [0,90) and corner 1 for [180,270). The
                    // label entry has only three elements, so PlaceNodes centers the text on that
                    // corner.
                    int corner = 0;
                    if (angle >= 90 && angle < 270) {
                        corner = 1;
                    }
                    labels.Add(new object[] { order, pointIndex, ((System.Drawing.PointF[])path[1])[corner] });
                }

                // Drawing and labeling happen once per series, and both lists are cleared so the
                // next series starts empty.
                RenderStoredPaths(context, model, paths);
                paths.Clear();
                PlaceNodes(context, model, labels);
                labels.Clear();
            }
        } else if ((angle >= 90 && angle < 180) || (angle >= 270 && angle < 360)) {
            for (int seriesIndex = 0; seriesIndex < seriesList.Count; seriesIndex++) {
                // Series are visited from first to last for [90,180) and reversed for [270,360). A
                // set flag on the series axis flips the order again.
                int index = seriesIndex;
                if (angle >= 270 && angle < 360) {
                    index = seriesList.Count - 1 - index;
                }
                if (seriesAxis.__n2c624232cdd221771294dfbb()) {
                    index = seriesList.Count - 1 - index;
                }
                ChartSeries3 series = (ChartSeries3)seriesList[index];
                int order = series.avky();
                PointCollection points = series.avko();

                for (int categoryIndex = 0; categoryIndex < categoryCount; categoryIndex++) {
                    int category = categoryIndex;
                    if (angle >= 270 && angle < 360) {
                        category = categoryCount - 1 - category;
                    }
                    int label = int.Parse(categories[category].ToString());
                    label = AxisLabelLayout.pag(range, label, model.__n9f14025af0065b30e47e23eb());
                    int slot = AxisLabelLayout.paf(range, label, (int)categoryAxis.__nf5ca38f748a1d6eaf726b8a4(), model.__n9f14025af0065b30e47e23eb());
                    float position = model.aghk().agen() + slotWidth * slot;
                    if (between) {
                        position += slotWidth / 2f;
                    }

                    int pointIndex = category;
                    if (categoryAxis.__n2c624232cdd221771294dfbb()) {
                        pointIndex = categoryCount - 1 - category;
                    }
                    DataPoint3 point = points.aeog(pointIndex);
                    if (point == null || point.__n5feceb66ffc86f38d952786c()) {
                        paths.Add(null);
                        continue;
                    }

                    double value = valueAxis.__n19581e27de7ced00ff1ce50b(point.__n3fdba35f04dc8c462986c992());
                    float height = (float)(baseValue - value) / (float)(valueAxis.__nb17ef6d19c7a5b1ee83b907c() - valueAxis.__nf5ca38f748a1d6eaf726b8a4()) * model.aghk().aget();
                    if (valueAxis.__n2c624232cdd221771294dfbb()) {
                        height = -height;
                    }

                    object[] path = new object[2];
                    path[0] = point;
                    path[1] = ComputeArcPoints(context, model, offset, height, position, barWidth, order + 1, seriesList.Count);
                    paths.Add(path);

                    int corner = 0;
                    // In this branch, corner 1 is used for [90,180) and corner 0 for [270,360).
                    if (angle >= 90 && angle < 270) {
                        corner = 1;
                    }
                    labels.Add(new object[] { order, pointIndex, ((System.Drawing.PointF[])path[1])[corner] });
                }

                RenderStoredPaths(context, model, paths);
                paths.Clear();
                PlaceNodes(context, model, labels);
                labels.Clear();
            }
        }
    }

    /// <summary>
    /// The sort key is item[2] + item[3], rounded by adding 0.5 and truncating. Example: 10.3 + 4.4
    /// = 14.7, which becomes 15. The list is kept in descending key order, or ascending when the
    /// model value checked below is negative.
    /// </summary>
    private static void InsertItem(double value, object[] item, System.Collections.ArrayList items, AxisScale axis) {
        ChartModel2 model = axis.ahxw();
        int position = (int)((float)item[2] + (float)item[3] + 0.5);
        if (items.Count == 0) {
            items.Add(item);
            return;
        }

        for (int index = 0; index < items.Count; index++) {
            object[] current = (object[])items[index];
            int currentPosition = (int)((float)current[2] + (float)current[3] + 0.5);
            bool reversed = model.__n5f9c4ab08cac7457e9111a30() < 0;

            // The item goes in front of the first entry it outranks. If it outranks none, the
            // last-index check below appends it.
            if (reversed ? position < currentPosition : position > currentPosition) {
                items.Insert(index, item);
                return;
            }

            if (position == currentPosition) {
                bool before;
                if (reversed) {
                    // Equal keys are ordered by the sign of value. When not reversed and the axis
                    // flag is clear, a negative value goes before the equal entry and any other
                    // value goes after it. Each flag set inverts that choice.
                    before = axis.__n2c624232cdd221771294dfbb() ? value < 0d : value > 0d;
                } else {
                    before = axis.__n2c624232cdd221771294dfbb() ? value > 0d : value < 0d;
                }
                items.Insert(before ? index : index + 1, item);
                return;
            }

            if (index == items.Count - 1) {
                items.Add(item);
                return;
            }
        }
    }

    /// <summary>
    /// Moves depth by ChartMetrics.agew, subtracting it when inward and adding it otherwise. It
    /// then takes the bar's middle and asks GetBranchCorners for corner 0 left of or at the plot
    /// center, or corner 1 right of it, passing twice the distance from center and a height of 0.
    /// Example: center 100, x 80 and width 10 give a middle of 85, a distance of 30 and corner 0.
    /// </summary>
    private static System.Drawing.PointF ComputeOffsetPoint(ChartModel2 model, float x, float width, float top, float depth, bool inward) {
        float halfWidth = width / 2f;
        float shift = ChartMetrics.agew;
        if (inward) {
            depth -= shift;
        } else {
            depth += shift;
        }

        float center = model.aghk().ageq();
        x += halfWidth;
        if (x <= center) {
            float distance = 2f * (center - x);
            return GetBranchCorners(model, top + depth, distance, 0f, 0);
        }
        float span = 2f * (x - center);
        return GetBranchCorners(model, top + depth, span, 0f, 1);
    }

    internal static System.Drawing.PointF ComputeArcPoint(ChartModel2 model, float x, float width, float height, float top, float depth) {
        // Integer division maps each 45-degree band to a sector; for example 0–44 is 0 and 90–134
        // is 2. Sector 8 is reached only at 360–404. Sectors outside 0–8 keep shift 0, side 0 and
        // the given height.
        int sector = model.__n785f3ec7eb32f30b90cd0fcf() / 45;
        float shift = 0f;
        int side = 0;
        switch (sector) {
        case 0:
            shift = width / 2f;
            break;
        // Sectors 1–2 shift by the full width and sectors 5–6 shift by none; both zero the height.
        // Sectors 3–4 set side, which selects corners 2 and 3 instead of 0 and 1.
        case 1:
        case 2:
            shift = width;
            height = 0f;
            break;
        case 3:
            shift = width / 2f;
            side = 1;
            break;
        case 4:
            shift = width / 2f;
            side = 2;
            break;
        case 5:
        case 6:
            shift = 0f;
            height = 0f;
            break;
        case 7:
        case 8:
            shift = width / 2f;
            break;
        }

        float center = model.aghk().ageq();
        x += shift;
        float distance;
        int corner;
        // Left of or at the center gives corner 0, or 3 when side is set; right of it gives corner
        // 1, or 2. Unlike ComputeOffsetPoint, only half the depth is added to top.
        if (x <= center) {
            distance = 2f * (center - x);
            corner = side != 0 ? 3 : 0;
        } else {
            distance = 2f * (x - center);
            corner = side != 0 ? 2 : 1;
        }
        return GetBranchCorners(model, top + depth / 2f, distance, height, corner);
    }

    /// <summary>
    /// Each entry holds a series value, a point index, an anchor and an optional fourth "above"
    /// flag. The text is measured at the plot width, the box is positioned from the anchor and
    /// stored on the point's element, atij is called, and cud is called again with the element's
    /// athn.
    /// </summary>
    internal static void PlaceNodes(RenderContext2 context, ChartModel2 model, System.Collections.ArrayList labels) {
        ChartBuilder builder = model.aghe();
        for (int index = 0; index < labels.Count; index++) {
            object[] entry = (object[])labels[index];
            int seriesIndex = (int)entry[0];
            int pointIndex = (int)entry[1];
            System.Drawing.PointF anchor = (System.Drawing.PointF)entry[2];
            bool hasPlacement = false;
            bool above = false;
            if (entry.Length == 4) {
                hasPlacement = true;
                above = (bool)entry[3];
            }

            // entry[0] is the series order value that LayoutChildren stored, not a list position.
            // Here it selects the series through avlw.
            ChartElement element = builder.avlw(seriesIndex).avko().aeog(pointIndex).amig();
            System.Drawing.SizeF size = TextFormatter.cud(context, model.__n6b51d431df5d7f141cbececc(), builder, seriesIndex, pointIndex, (int)model.aghk().ager());
            float left = anchor.X - size.Width / 2f;
            float top = anchor.Y - size.Height / 2f;
            if (hasPlacement) {
                // Without a fourth element the box is centered on the anchor. With it, the box
                // sits above the anchor (bottom at anchor) or below it (top at anchor). Example:
                // anchor (50,40) and size 20x10 give left 40 and top 35, top 30 when above, or top
                // 40 when below.
                top = above ? anchor.Y - size.Height : anchor.Y;
            }

            element.amgy().atho = new System.Drawing.Rectangle(MathHelper.rch((double)left), MathHelper.rch((double)top), MathHelper.rcf(size.Width), MathHelper.rcf(size.Height));
            element.amgy().atij();
            TextFormatter.cud(context, model.__n6b51d431df5d7f141cbececc(), builder, seriesIndex, pointIndex, element.amgy().athn);
        }
    }
}
