/// <summary>
/// Builds a fixed shape geometry from three adjustment values, turns it into GraphicsPath objects
/// for the shape's box, and strokes one of them on Graphics. The constructor may first pass
/// Graphics a mirroring matrix, chosen by hex.arme, that is sized to hex.arok().
/// __n5feceb66ffc86f38d952786c takes the adjustment values from hex.armr when it holds at least
/// three entries, and otherwise uses built-in defaults. It then builds the geometry, switches
/// Graphics to antialiasing, and strokes with a pen made from hex.arno(). After the stroke it calls
/// base.DrawContent() and puts back the earlier smoothing mode.
/// </summary>
internal class MirrorShape : ShapePainter2 {
    /// <summary>
    /// Runs after the base constructor has stored the context, origin and style, so hex and
    /// Graphics are ready when the switch reads hex.arme and hex.arok().
    /// </summary>
    internal MirrorShape(global::RenderContext2 context, float x, float y, global::ShapeStyle5 style):base(context, x, y, style) {
        // Each System.Drawing Matrix here has the form (m11, m12, m21, m22, dx, dy), which maps a
        // point (x, y) to (m11·x + m21·y + dx, m12·x + m22·y + dy).
        switch(hex.arme){ 
        // Value 1 passes no matrix at all, so Graphics keeps whatever transform it already had.
        case 1:
            break;
        case 2:
            // Flips top to bottom inside a box of height H = hex.arok().Height, since y becomes H
            // − y; with H = 100, a point at y = 20 lands at y = 80, and x is unchanged.
            Graphics.__n6b86b273ff34fce19d6b804e(new global::System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, hex.arok().Height));
            break;
        case 3:
            // Flips both axes, which is a half-turn about the box centre: (x, y) becomes (W − x, H
            // − y); with W = 200, H = 100, the point (50, 20) lands at (150, 80).
            Graphics.__n6b86b273ff34fce19d6b804e(new global::System.Drawing.Drawing2D.Matrix(-1, 0, 0, -1, hex.arok().Width, hex.arok().Height));
            break;
        case 4:
            // Flips left to right only: x becomes W − x with W = hex.arok().Width, so with W = 200
            // a point at x = 30 lands at x = 170, and y is unchanged.
            Graphics.__n6b86b273ff34fce19d6b804e(new global::System.Drawing.Drawing2D.Matrix(-1, 0, 0, 1, hex.arok().Width, 0));   
            break;
        default:
            // Any other value, 0 included, also leaves Graphics untouched; the return only ends
            // the constructor early, and no statement follows the switch anyway.
            return;
        }
    }
    /// <summary>
    /// Computes the three adjustment values, builds the geometry, lays it into the box at the
    /// origin, and strokes one path. Smoothing is switched to antialias before drawing and restored
    /// after base.DrawContent().
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(){
        long adjust1 = 0L;
        
        long adjust2 = 0L;
        
        long adjust3 = 0L;

        // A null hex.armr and a list with two or fewer entries take the same defaults, 25000,
        // 50000 and 12500. A list with exactly two entries is therefore ignored completely rather
        // than used in part.
        if(hex.armr == null)
        {
            adjust1 = 25000L;
            adjust2 = 50000L;
            adjust3 = 12500L;
        }
        else if(hex.armr.mmn.Count <= 2)
        {
            adjust1 = 25000L;
            adjust2 = 50000L;
            adjust3 = 12500L;
        }
        else
        {
            // Only the first three entries are read, and any further ones are ignored.
            // Convert.ToInt64 throws if an entry can't be converted, and if an entry is floating
            // point it rounds to the nearest even integer, so 2.5 gives 2.
            adjust1 = global::System.Convert.ToInt64(hex.armr.mmn[0]);
            adjust2 = global::System.Convert.ToInt64(hex.armr.mmn[1]);
            adjust3 = global::System.Convert.ToInt64(hex.armr.mmn[2]);
        }

        #region Drawing Data
        // The geometry is built inside its own block, so the arrays below are only reachable
        // through the ShapeGeometry that holds them.
        global::ShapeGeometry geometry;
        {
            // Each Snapshot pairs a name from RecordTableEnumerator.b with one adjustment value,
            // in the order adjust1, adjust2, adjust3. Reordering these entries would swap which
            // value each name carries.
            global::Snapshot[] adjustments = new global::Snapshot[3] { 
                new global::Snapshot(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), adjust1), 
                new global::Snapshot(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), adjust2), 
                new global::Snapshot(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), adjust3)
            };
            
            // The 47 SegmentRecords all take their name from RecordTableEnumerator.b, and each one
            // has a ContentKind and three long operands. The last four are the only records whose
            // final flag is true. Records with kind 11 carry the same three operands as one
            // AxisLayout below.
            global::SegmentRecord[] segments = new global::SegmentRecord[47] { 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 11, 0L, 27273042316901L, 100000L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 11, 25000L, 27273042316902L, 75000L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, 100000L, 0L, -27273042329612L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329614L, 1L, 2L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329612L, 0L, -27273042329615L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 8, 0L, -27273042329616L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 11, -27273042329617L, 27273042316903L, -27273042329612L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329602L, -27273042329613L, 200000L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329606L, 0L, -27273042329619L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329620L, -27273042329655L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329610L, 0L, -27273042329621L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329610L, 0L, -27273042329620L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329610L, 0L, -27273042329655L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329603L, -27273042329618L, 100000L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, 4L, -27273042329625L, -27273042329602L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329621L, -27273042329621L, -27273042329602L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329621L, 0L, -27273042329627L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329626L, -27273042329628L, 1L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329621L, 1L, 2L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329626L, -27273042329630L, 1L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329610L, 0L, -27273042329630L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329603L, -27273042329612L, 100000L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329627L, 0L, -27273042329625L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329620L, -27273042329620L, -27273042329602L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329620L, 0L, -27273042329635L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329626L, -27273042329636L, 1L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329637L, -27273042329634L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329625L, -27273042329634L, -27273042329638L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329639L, -27273042329625L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329640L, -27273042329634L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329611L, 0L, -27273042329627L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329625L, 14L, 16L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 2, -27273042329643L, -27273042329642L, 2L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329637L, -27273042329642L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329638L, -27273042329642L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329620L, 1L, 2L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329626L, -27273042329647L, 1L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329648L, -27273042329642L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329610L, 0L, -27273042329647L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329641L, -27273042329642L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329629L, -27273042329634L, 0L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329627L, -27273042329627L, -27273042329652L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 1, -27273042329611L, 0L, -27273042329625L, false), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329602L, 1L, 8L, true), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329601L, 3L, 4L, true), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329601L, 1L, 2L, true), 
                new global::SegmentRecord(global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), (global::ContentKind) 0, -27273042329601L, 1L, 4L, true)
            };

            // Four CoordinateTriple entries, each holding three long operands; the last one has 0
            // as its third operand.
            global::CoordinateTriple[] triples = new global::CoordinateTriple[4] { 
                new global::CoordinateTriple(-27273042329606L, -27273042329627L, -27273042329656L), 
                new global::CoordinateTriple(-27273042329655L, -27273042329644L, -27273042329657L), 
                new global::CoordinateTriple(-27273042329606L, -27273042329611L, -27273042329658L), 
                new global::CoordinateTriple(-27273042329624L, -27273042329644L, 0L)
            };

            // Each AxisLayout fills one of its two three-value groups with long.MaxValue and the
            // other with the operands of a kind-11 segment. The first and third axes fill the
            // second group, and the second axis fills the first. For example, the first axis
            // repeats 27273042316901, 0, 100000 from segment 0, so editing that segment's range
            // alone leaves the two out of step.
            global::AxisLayout[] axes = new global::AxisLayout[3] { 
                new global::AxisLayout(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, 100000L, -27273042329606L, -27273042329627L), 
                new global::AxisLayout(false, 27273042316902L, 25000L, 75000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329620L, -27273042329611L), 
                new global::AxisLayout(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316903L, -27273042329617L, -27273042329612L, -27273042329608L, -27273042329654L)
            };

            // Three series are built below, and each pairs an array of command kinds with a flat
            // array of long operands.
            global::ChartSeriesData[] seriesData = new global::ChartSeriesData[3];
            {
                // The kind array and the operand array agree in count when kinds 1 and 2 each take
                // one operand pair, kind 4 takes two pairs and kind 0 takes none. Here that gives
                // 1 + 7 single pairs plus 6 × 2 = 20 pairs, which is the 40 longs of
                // seriesData[0].
                global::CommentVisibility[] outlineKinds = new global::CommentVisibility[15] { 
                    (global::CommentVisibility) 1, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 0
                };

                // First series: FillMode4 value 1, with both flags false.
                seriesData[0] = 
                new global::ChartSeriesData(outlineKinds, new long[40] { -27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L, -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L, -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L }, 0L, 0L, (global::FillMode4) 1, false, false);
                
                // By the same count, 1, 2, 2, 4, 2, 2, 4, 0 needs 1 + 1 + 1 + 2 + 1 + 1 + 2 = 9
                // pairs, which is the 18 longs of seriesData[1].
                global::CommentVisibility[] foldKinds = new global::CommentVisibility[8] { 
                    (global::CommentVisibility) 1, (global::CommentVisibility) 2, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 0
                };

                // Second series: FillMode4 value 5, with both flags false. Its first and last
                // operand pairs are equal.
                seriesData[1] = 
                new global::ChartSeriesData(foldKinds, new long[18] { -27273042329621L, -27273042329652L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329622L, -27273042329652L, -27273042329606L, -27273042329653L, -27273042329621L, -27273042329652L }, 0L, 0L, (global::FillMode4) 5, false, false);
                
                // The first 15 kinds repeat outlineKinds, and eight alternating 1, 2 entries
                // follow. That gives 20 + 8 = 28 pairs, which is the 56 longs of seriesData[2].
                global::CommentVisibility[] strokeKinds = new global::CommentVisibility[23] { 
                    (global::CommentVisibility) 1, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 4, (global::CommentVisibility) 2, (global::CommentVisibility) 0, (global::CommentVisibility) 1, (global::CommentVisibility) 2, (global::CommentVisibility) 1, (global::CommentVisibility) 2, (global::CommentVisibility) 1, (global::CommentVisibility) 2, (global::CommentVisibility) 1, (global::CommentVisibility) 2
                };

                // The first 40 operands are identical to seriesData[0], so edits to that series
                // must be mirrored here. This series is the only one with FillMode4 value 0 and
                // the first flag true.
                seriesData[2] = 
                new global::ChartSeriesData(strokeKinds, new long[56] { -27273042329608L, -27273042329609L, -27273042329630L, -27273042329631L, -27273042329621L, -27273042329629L, -27273042329620L, -27273042329638L, -27273042329606L, -27273042329641L, -27273042329623L, -27273042329638L, -27273042329622L, -27273042329629L, -27273042329632L, -27273042329631L, -27273042329610L, -27273042329609L, -27273042329624L, -27273042329644L, -27273042329610L, -27273042329642L, -27273042329650L, -27273042329649L, -27273042329623L, -27273042329645L, -27273042329623L, -27273042329646L, -27273042329606L, -27273042329651L, -27273042329620L, -27273042329646L, -27273042329620L, -27273042329645L, -27273042329647L, -27273042329649L, -27273042329608L, -27273042329642L, -27273042329655L, -27273042329644L, -27273042329620L, -27273042329645L, -27273042329620L, -27273042329638L, -27273042329623L, -27273042329638L, -27273042329623L, -27273042329645L, -27273042329621L, -27273042329629L, -27273042329621L, -27273042329652L, -27273042329622L, -27273042329652L, -27273042329622L, -27273042329629L }, 0L, 0L, (global::FillMode4) 0, true, false);
            }

            // The two ValueRange arguments each take two operands that also appear in the segment
            // and series data.
            geometry = new global::ShapeGeometry(adjustments, segments, triples, axes, seriesData, new global::ValueRange(-27273042329620L, -27273042329627L), new global::ValueRange(-27273042329623L, -27273042329646L));
            // The mode is set to 0 before BuildPaths is called below.
            geometry.State((global::RenderMode) 0);
        }

        #endregion

        // The box starts at the origin given to the constructor, while its size comes from
        // hex.arnm() and not from hex.arok(), which sized the mirror matrix.
        float left = OriginX;
        
        float top = OriginY;
        
        // hex.arnm() is called twice, once for the width and once for the height, so both values
        // come from whatever rectangle each call returns.
        global::System.Drawing.RectangleF widthSource = hex.arnm();
        
        float width = widthSource.Width;
        
        global::System.Drawing.RectangleF heightSource = hex.arnm();
        
        float height = heightSource.Height;
        
        global::System.Drawing.RectangleF bounds = new global::System.Drawing.RectangleF(left, top, width, height);
        
        // The current smoothing mode is kept here so that the statement at the end of the method
        // can restore it.
        global::System.Drawing.Drawing2D.SmoothingMode save = Graphics.__n8527a891e224136950ff32ca();
        
        // Antialiasing applies to the stroke below and to anything base.DrawContent() draws.
        Graphics.__n5feceb66ffc86f38d952786c(global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias);

        // The same hex.arno() object that supplies the pen also decides, through akxz(), whether
        // the stroke is drawn.
        global::System.Drawing.Pen pen = global::LabelLayout3.CreatePen(hex.arno());

        // The geometry is scaled and placed into the box at bounds.X, bounds.Y, with bounds.Width
        // and bounds.Height as its size.
        global::System.Drawing.Drawing2D.GraphicsPath[] paths = geometry.BuildPaths(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        
        int pathCount = paths.Length;

        // When BuildPaths returns an empty array, nothing is stroked and base.DrawContent() is not
        // called.
        if(pathCount == 0)
        {
            return;
        }

        // When akxz() returns true, the stroke is skipped, but base.DrawContent() still runs.
        if(!hex.arno().akxz())
        {
            // Only the second returned path, index 1, is stroked; the other paths are built but
            // not drawn here.
            Graphics.__n5feceb66ffc86f38d952786c(pen, paths[1]);
        }

        // Runs after the stroke, so anything it draws lands on top of the path.
        base.DrawContent();
        
        // Puts back the smoothing mode saved before antialiasing was switched on.
        Graphics.__n5feceb66ffc86f38d952786c(save);
    }
}
