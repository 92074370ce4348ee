internal partial class SeriesRenderer : SeriesRendererBase {
    public SeriesRenderer(spr1379 series, ResultResolver resolver, Operand operand, AreaInfo area) {
        // The image source and the cache are created only while algt is null; otherwise the
        // existing ones are kept.
        if (algt == null) {
            algt = spr2101.gjw(spr5794.azna(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)));
            algu = new System.Collections.Hashtable();
        }
        algp = series;
        algq = resolver;
        algr = operand;
        algs = area;
    }
    /// <summary>
    /// Images are cached in algu under a key made from the kind text and the index. On a miss, the
    /// entry's bytes are read from algt and built into a 12 by 12 image at the origin.
    /// </summary>
    private Image2 LoadImage(ChartKind kind, int index) {
        string key = spr2857.hlp(kind) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10) + index + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        Image2 image = (Image2)algu[key];
        lock (algu) {
            if (image == null) {
                ChartSeries2 entry = algt.glw(key);
                System.IO.BinaryReader reader = new System.IO.BinaryReader(algt.gld(entry));
                byte[] data = new byte[(int)entry.gpn()];
                reader.Read(data, 0, data.Length);
                System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
                image = Image2.__n454f63ac30c8322997ef025e(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), stream);
                algu[key] = image;
            }
        }
        return image;
    }
    /// <summary>
    /// Evaluates every point whose jwn() is non-null, then scans from the last point towards the
    /// first for one whose value is below algr.tpm(). Any exception, such as a value that is not a
    /// double, gives -1. If no point matches, it returns 0.
    /// </summary>
    private int FindPointIndex() {
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        try {
            foreach (ChartPoint point in algp.ofz()) {
                if (point.jwn() == null) {
                    continue;
                }
                object value = SeriesRendererBase.__n5feceb66ffc86f38d952786c(algr, point, algs, algq);
                values.Add(value);
            }
            for (int index = algp.ofz().Count - 1; index >= 0; index--) {
                ChartPoint point = algp.ofz().aswe(index);
                double value = (double)values[index];
                // Because this check sits inside the loop, a series with no points returns 0 even
                // for these plot types.
                if (algr.tpb() == (PlotType)7 || algr.tpb() == (PlotType)6) {
                    return -1;
                }
                // Example with tpm() of 5 and values 3, 5, 8: index 2 fails, index 1 matches only
                // when jwp() is true, and otherwise index 0 matches.
                if (point.jwp()) {
                    if (algr.tpm() >= value) {
                        return index;
                    }
                } else if (algr.tpm() > value) {
                    return index;
                }
            }
        } catch {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// Returns null when no point index is found, and an empty brush when no image is loaded.
    /// </summary>
    public override Brush2 DrawLabels(System.Drawing.RectangleF bounds, double[] scales, LabelPosition2 position) {
        int count = algp.ofz().Count;
        int index = FindPointIndex();
        if (index == -1) {
            return null;
        }
        if (algp.ogd()) {
            // Reverses the index when ogd() is true; with 5 points, index 1 becomes 3.
            index = count - 1 - index;
        }
        Image2 image = null;
        // For kind 21 the image comes from the point's own kind and index, unless that kind is 20.
        if (algp.oga() != (ChartKind)21) {
            image = LoadImage(algp.oga(), index);
        } else if (algp.ofy().azrw(index).jvz() != (ChartKind)20) {
            image = LoadImage(algp.ofy().azrw(index).jvz(), algp.ofy().azrw(index).jvy());
        }
        Brush2 result = new Brush2();
        Brush2 imageBrush = new Brush2();
        if ((object)image != null) {
            ((Graphics2)imageBrush).__n5ef6fdf32513aa7cd11f72be((Pen2)image);
            // The smaller scale is used for both axes so the image stays square; 6 and 12 are half
            // and all of its 12-unit size.
            float scale = (float)System.Math.Min(scales[0], scales[1]);
            float top = 0f;
            float left = bounds.Left;
            // Position 1 centres the image vertically; with Top 0, Bottom 40 and scale 2, top is
            // 20 - 12 = 8. Position 9 aligns it to the top, and any other position puts it at the
            // bottom with a 1-unit gap.
            if (position == (LabelPosition2)1) {
                top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
            } else if (position == (LabelPosition2)9) {
                top = bounds.Top;
            } else {
                top = bounds.Bottom - 12f * scale - 1f;
            }
            // The image is centred horizontally unless ogc() is true, in which case it keeps the
            // left edge.
            if (!algp.ogc()) {
                left = bounds.Left + bounds.Width / 2f - 6f * scale;
            }
            // The transform scales the 12-unit image and then moves it to left and top.
            imageBrush.__n454f63ac30c8322997ef025e(new AffineTransform(scale, 0f, 0f, scale, left, top));
            result.__n454f63ac30c8322997ef025e(Rectangles.__n1253e9373e781b7500266caa(bounds));
            ((Graphics2)result).__n5ef6fdf32513aa7cd11f72be((Pen2)imageBrush);
        }
        return result;
    }
    public override bool IsEnabled() {
        // Uses the same ogc() flag that keeps the image at the left edge.
        return algp.ogc();
    }
}
