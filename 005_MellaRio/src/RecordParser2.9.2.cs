/*
 * Reads chart formatting records into model objects, then adjusts a chart's RecordKind2 based on
 * its node settings. ReadAreaFormat and ReadLineFormat first call ReadRecord to fill the shared
 * byte buffer afls, then decode fixed offsets in it into fill or line settings. The Skip helpers
 * and SkipSubstream move the reader aflq past bytes or whole nested blocks, and SkipSubstream
 * stores each record id in aflr and each length in aflt. The Apply methods only rewrite a chart's
 * kind when its node and current kind match a listed case; otherwise the kind is left as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MellaRio;
using System.IO;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;


internal partial class RecordParser2
{
    /// <summary>
    /// reads an area format record into the given fill
    /// </summary>
    private void ReadAreaFormat(AreaFill fill)
    {
        // Every offset read below comes from afls as refilled by this call, so it must run before
        // any decoding.
        ReadRecord();
        bool automatic = (afls[10] & 1) != 0;
        // This flag is set before the automatic check, so it is applied whether or not the fill
        // returns early as automatic.
        fill.ohn((afls[10] & 2) != 0);
        if (automatic)
        {
            fill.ohn(AlignmentKind2.Automatic);
            return;
        }

        // Codes 0 and 1 set the alignment kind, and codes 2 to 18 set a pattern on ohq(). Any
        // other code changes nothing here.
        switch (afls[8])
        {
            case 0:
                fill.ohn(AlignmentKind2.None);
                break;
            case 1:
                fill.ohn(AlignmentKind2.Custom);
                break;
            case 2:
                fill.ohq().azue(PatternKind.Percent50);
                break;
            case 3:
                fill.ohq().azue(PatternKind.Percent75);
                break;
            case 4:
                fill.ohq().azue(PatternKind.Percent25);
                break;
            case 5:
                fill.ohq().azue(PatternKind.DarkHorizontal);
                break;
            case 6:
                fill.ohq().azue(PatternKind.DarkVertical);
                break;
            case 7:
                fill.ohq().azue(PatternKind.DarkDownwardDiagonal);
                break;
            case 8:
                fill.ohq().azue(PatternKind.DarkUpwardDiagonal);
                break;
            case 9:
                fill.ohq().azue(PatternKind.DarkGrid);
                break;
            case 10:
                fill.ohq().azue(PatternKind.DarkTrellis);
                break;
            case 11:
                fill.ohq().azue(PatternKind.LightHorizontal);
                break;
            case 12:
                fill.ohq().azue(PatternKind.LightVertical);
                break;
            case 13:
                fill.ohq().azue(PatternKind.LightDownwardDiagonal);
                break;
            case 14:
                fill.ohq().azue(PatternKind.LightUpwardDiagonal);
                break;
            case 15:
                fill.ohq().azue(PatternKind.LightGrid);
                break;
            case 16:
                fill.ohq().azue(PatternKind.LightTrellis);
                break;
            case 17:
                fill.ohq().azue(PatternKind.Percent12);
                break;
            case 18:
                fill.ohq().azue(PatternKind.Percent6);
                break;
        }

        // Cases 2 to 18 never call ohn, so this test sees whatever oho() already held, and colors
        // are read only when it is Custom.
        if (fill.oho() != AlignmentKind2.Custom)
            return;
        if (fill.ohq().azud() != ColorMode2.Custom)
            return;

        // A color is stored as RGB when its four bytes are nonzero or its index is 64 or more;
        // otherwise it is stored as indexed. For example, zero bytes with index 8 give Indexed 8,
        // and index 70 gives RGB from bytes 0 to 2.
        int foreColor = BitConverter.ToInt32(afls, 0);
        int foreIndex = BitConverter.ToUInt16(afls, 12);
        if (foreColor != 0 || foreIndex >= 64)
            fill.ohq().azue().aszc.gxm(ColorKind2.Rgb, ReadRgbColor(afls, 0).ToArgb());
        else
            fill.ohq().azue().aszc.gxm(ColorKind2.Indexed, foreIndex);

        // The same rule applies to the background, using bytes 4 to 7 and the index at offset 14.
        int backColor = BitConverter.ToInt32(afls, 4);
        int backIndex = BitConverter.ToUInt16(afls, 14);
        if (backColor != 0 || backIndex >= 64)
            fill.ohq().azue().aszd.gxm(ColorKind2.Rgb, ReadRgbColor(afls, 4).ToArgb());
        else
            fill.ohq().azue().aszd.gxm(ColorKind2.Indexed, backIndex);
    }

    /// <summary>
    /// reads a line format record into the given target
    /// </summary>
    private void ReadLineFormat(FormatTarget target)
    {
        // When bit 1 of byte 10 is set, the method returns and the target keeps all of its current
        // line settings.
        ReadRecord();
        if ((afls[10] & 1) != 0)
            return;

        // Codes 0 to 9 map to a LineStyle2 value, and any other code leaves the style unchanged.
        switch (afls[8])
        {
            case 0:
                target.afhf(LineStyle2.None);
                break;
            case 1:
                target.afhf(LineStyle2.Solid);
                break;
            case 2:
                target.afhf(LineStyle2.Dash);
                break;
            case 3:
                target.afhf(LineStyle2.Dot);
                break;
            case 4:
                target.afhf(LineStyle2.DashDot);
                break;
            case 5:
                target.afhf(LineStyle2.DashDotDot);
                break;
            case 6:
                target.afhf(LineStyle2.LongDash);
                break;
            case 7:
                target.afhf(LineStyle2.LongDashDot);
                break;
            case 8:
                target.afhf(LineStyle2.LongDashDotDot);
                break;
            case 9:
                target.afhf(LineStyle2.RoundDot);
                break;
        }

        // Integer division truncates the value, so 40 gives 2, 30 gives 1 and anything below 20
        // gives 0.
        target.afhf(BitConverter.ToUInt16(afls, 16) / 20);

        // Bit 16 switches the background off; otherwise index 255 selects the RGB bytes at offsets
        // 4 to 6, and any other index is looked up through aflu.qrz.
        if ((afls[10] & 16) != 0)
        {
            target.afhi(AlignmentKind2.None);
        }
        else
        {
            int backIndex = BitConverter.ToUInt16(afls, 14);
            if (backIndex != 255)
                target.afhc(aflu.qrz(backIndex));
            else
                target.afhc(Color.FromArgb(afls[4], afls[5], afls[6]));
        }

        // When bit 32 is set, the foreground is set to None and no foreground color is read.
        if ((afls[10] & 32) != 0)
        {
            target.afhf(AlignmentKind2.None);
            return;
        }

        // Index 79 maps directly to black and 255 selects RGB bytes 0 to 2. Every other index goes
        // through aflu.qrz.
        int foreIndex = BitConverter.ToUInt16(afls, 12);
        if (foreIndex == 79)
            target.afhf(Color.Black);
        else if (foreIndex != 255)
            target.afhf(aflu.qrz(foreIndex));
        else
            target.afhf(Color.FromArgb(afls[0], afls[1], afls[2]));
    }

    /// <summary>
    /// Calls aflq.baao with 2, the same call SkipSubstream uses to pass over aflt bytes of a record
    /// body.
    /// </summary>
    private void SkipShortValue()
    {
        aflq.baao(2);
    }

    /// <summary>
    /// Passes over a fixed block of 18 bytes through aflq.baao.
    /// </summary>
    private void SkipFrameHeader()
    {
        aflq.baao(18);
    }

    private void SkipBeginRecord()
    {
        aflq.baao(2);
    }

    private void SkipEndRecord()
    {
        aflq.baao(2);
    }

    /// <summary>
    /// Grows the RenderStateValue collection until index is valid, then returns the key at that
    /// index.
    /// </summary>
    private CellKey GetOrAddKey(int index)
    {
        if (index >= afln.RenderStateValue().Count)
        {
            // With Count 3 and index 5, three keys are added at positions 3, 4 and 5, and then
            // mbt(5) returns the last one.
            int missing = index - afln.RenderStateValue().Count + 1;
            for (int i = 0; i < missing; i++)
            {
                CellKey key = new CellKey(afln.RenderStateValue());
                afln.RenderStateValue().mbu(key);
            }
        }
        return afln.RenderStateValue().mbt(index);
    }

    /// <summary>
    /// Returns baae() of the first style whose baad() equals id, or an empty string when no style
    /// matches.
    /// </summary>
    private string FindStyleName(int id)
    {
        foreach (CellStyle4 style in aflv.stc())
        {
            if (style.baad() == id)
                return style.baae();
        }
        return "";
    }

    /// <summary>
    /// skips records up to the end record that closes the current block
    /// </summary>
    private void SkipSubstream()
    {
        // Nested begin and end records cancel each other out. The loop returns only when an end
        // record brings depth back to exactly zero, for example ids 4147, x, 4147, 4148, 4148 give
        // depths 1, 1, 2, 1, 0.
        int depth = 0;
        while (true)
        {
            // The id is kept in the field aflr, so callers can see the last record read.
            aflr = aflq.baap(aflp);
            ushort recordId = aflr;
            // Either of these two ids stops the scan with an IOException instead of skipping past
            // it.
            if (recordId == 10 || recordId == 574)
                throw new IOException(RecordTableEnumerator.b("", 14));

            switch (recordId)
            {
                case 4147:
                    SkipBeginRecord();
                    depth++;
                    break;
                case 4148:
                    SkipEndRecord();
                    depth--;
                    if (depth == 0)
                        return;
                    break;
                default:
                    // Any other record is passed over by reading its length into aflt and then
                    // skipping that many bytes.
                    aflt = aflq.baap(aflp);
                    aflq.baao(aflt);
                    break;
            }
        }
    }

    /// <summary>
    /// Values 0, 1 and 2 map to Left, Center and Right, and any other value falls back to Left.
    /// </summary>
    private Alignment5 ToAlignment(int value)
    {
        switch (value)
        {
            case 0:
                return Alignment5.Left;
            case 1:
                return Alignment5.Center;
            case 2:
                return Alignment5.Right;
            default:
                return Alignment5.Left;
        }
    }

    /// <summary>
    /// Uses the three bytes as red, green and blue; Color.FromArgb with three arguments gives full
    /// alpha.
    /// </summary>
    private Color ReadRgbColor(byte[] data, int offset)
    {
        return Color.FromArgb(data[offset], data[offset + 1], data[offset + 2]);
    }

    private Color ReadIndexedColor(byte[] data, int offset)
    {
        // Reads a signed 16-bit index in the platform byte order of BitConverter and looks it up
        // in the palette from aflv.srs().
        int index = BitConverter.ToInt16(data, offset);
        return aflv.srs().qrz(index);
    }

    /// <summary>
    /// Only the seven 3D bar and column kinds are changed, and only when node.ojf is true and ojo()
    /// is Pyramid, Cylinder or Cone. Any other shape keeps the current kind.
    /// </summary>
    private void ApplyBarShape(CellKey chart)
    {
        Node node = chart.ajqo();
        if (node == null)
            return;

        switch (chart.ajqt())
        {
            case RecordKind2.Bar3DClustered:
                if (!node.ojf)
                    return;
                switch (node.ojo())
                {
                    case BorderKind2.Pyramid:
                        chart.ajqn(RecordKind2.PyramidBarClustered);
                        break;
                    case BorderKind2.Cylinder:
                        chart.ajqn(RecordKind2.CylinderBarClustered);
                        break;
                    case BorderKind2.Cone:
                        chart.ajqn(RecordKind2.ConeBarClustered);
                        break;
                }
                break;
            case RecordKind2.Bar3DStacked:
                if (!node.ojf)
                    return;
                switch (node.ojo())
                {
                    case BorderKind2.Pyramid:
                        chart.ajqn(RecordKind2.PyramidBarStacked);
                        break;
                    case BorderKind2.Cylinder:
                        chart.ajqn(RecordKind2.CylinderBarStacked);
                        break;
                    case BorderKind2.Cone:
                        chart.ajqn(RecordKind2.ConeBarStacked);
                        break;
                }
                break;
            case RecordKind2.Bar3DStacked100:
                if (!node.ojf)
                    return;
                switch (node.ojo())
                {
                    case BorderKind2.Pyramid:
                    // Only the Stacked100 kinds also accept the ToMax variants of pyramid and cone
                    // shapes.
                    case BorderKind2.PyramidToMax:
                        chart.ajqn(RecordKind2.PyramidBarStacked100);
                        break;
                    case BorderKind2.Cylinder:
                        chart.ajqn(RecordKind2.CylinderBarStacked100);
                        break;
                    case BorderKind2.Cone:
                    case BorderKind2.ConeToMax:
                        chart.ajqn(RecordKind2.ConeBarStacked100);
                        break;
                }
                break;
            case RecordKind2.Column3D:
                if (!node.ojf)
                    return;
                switch (node.ojo())
                {
                    case BorderKind2.Pyramid:
                        chart.ajqn(RecordKind2.Pyramid3D);
                        break;
                    case BorderKind2.Cylinder:
                        chart.ajqn(RecordKind2.Cylinder3D);
                        break;
                    case BorderKind2.Cone:
                        chart.ajqn(RecordKind2.Cone3D);
                        break;
                }
                break;
            case RecordKind2.Column3DClustered:
                if (!node.ojf)
                    return;
                switch (node.ojo())
                {
                    case BorderKind2.Pyramid:
                        chart.ajqn(RecordKind2.PyramidClustered);
                        break;
                    case BorderKind2.Cylinder:
                        chart.ajqn(RecordKind2.CylinderClustered);
                        break;
                    case BorderKind2.Cone:
                        chart.ajqn(RecordKind2.ConeClustered);
                        break;
                }
                break;
            case RecordKind2.Column3DStacked:
                if (!node.ojf)
                    return;
                switch (node.ojo())
                {
                    case BorderKind2.Pyramid:
                        chart.ajqn(RecordKind2.PyramidStacked);
                        break;
                    case BorderKind2.Cylinder:
                        chart.ajqn(RecordKind2.CylinderStacked);
                        break;
                    case BorderKind2.Cone:
                        chart.ajqn(RecordKind2.ConeStacked);
                        break;
                }
                break;
            case RecordKind2.Column3DStacked100:
                if (!node.ojf)
                    return;
                switch (node.ojo())
                {
                    case BorderKind2.Pyramid:
                    case BorderKind2.PyramidToMax:
                        chart.ajqn(RecordKind2.PyramidStacked100);
                        break;
                    case BorderKind2.Cylinder:
                        chart.ajqn(RecordKind2.CylinderStacked100);
                        break;
                    case BorderKind2.Cone:
                    case BorderKind2.ConeToMax:
                        chart.ajqn(RecordKind2.ConeStacked100);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Turns the three line-with-markers kinds into their markers-only versions when oju() has line
    /// style None. It returns early when the node or ojv() is null.
    /// </summary>
    private void ApplyLineVisibility(CellKey chart)
    {
        Node node = chart.ajqo();
        if (node == null)
            return;
        if (node.ojv() == null)
            return;
        if (node.oju().afhe() != LineStyle2.None)
            return;

        switch (chart.ajqt())
        {
            case RecordKind2.LineMarkers:
                chart.ajqn(RecordKind2.MarkersOnly);
                break;
            case RecordKind2.LineMarkersStacked:
                chart.ajqn(RecordKind2.MarkersOnlyStacked);
                break;
            case RecordKind2.LineMarkersStacked100:
                chart.ajqn(RecordKind2.MarkersOnlyStacked100);
                break;
        }
    }

    private void ApplyExplosion(CellKey chart)
    {
        Node node = chart.ajqo();
        if (node == null)
            return;
        if (node.ojt() == null)
            return;
        // When okh() is zero, no explosion is applied. Otherwise Pie, Pie3D and Doughnut become
        // their exploded kinds.
        if (node.ojw().okh() == 0)
            return;

        RecordKind2 kind = chart.ajqt();
        if (kind == RecordKind2.Pie)
        {
            chart.ajqn(RecordKind2.PieExploded);
            return;
        }

        switch (kind)
        {
            case RecordKind2.Pie3D:
                chart.ajqn(RecordKind2.Pie3DExploded);
                break;
            case RecordKind2.Doughnut:
                chart.ajqn(RecordKind2.DoughnutExploded);
                break;
        }
    }

    /// <summary>
    /// When ojz() is true, the kind becomes SurfaceWireframe regardless of its current value.
    /// </summary>
    private void ApplyWireframe(CellKey chart)
    {
        Node node = chart.ajqo();
        if (node == null)
            return;
        if (node.ojz())
            chart.ajqn(RecordKind2.SurfaceWireframe);
    }

    private void ApplyRadarMarkers(CellKey chart)
    {
        Node node = chart.ajqo();
        if (node == null)
            return;

        // A null ojv() counts as having a line, so RadarMarkers is set only when a line style is
        // present and equals None. The current kind is not checked first.
        bool hasLine = node.ojv() == null || node.oju().afhe() != LineStyle2.None;
        if (!hasLine)
            chart.ajqn(RecordKind2.RadarMarkers);
    }

    /// <summary>
    /// node is used without a null check, so callers must pass a non-null node, or the first call
    /// throws NullReferenceException.
    /// </summary>
    private void ApplyScatterKind(CellKey chart, Node node)
    {
        bool hasLine = node.ojv() == null || node.oju().afhe() != LineStyle2.None;
        // A null ojr() counts as showing markers; otherwise ojq().apyt() decides.
        bool hasMarkers = node.ojr() == null || node.ojq().apyt();
        bool smooth = node.ojx();

        // With no markers the result is ScatterLine whatever the smooth flag is. For example,
        // markers without a line and ojx() true give ScatterSmoothedMarkers.
        if (!hasMarkers)
        {
            chart.ajqn(RecordKind2.ScatterLine);
            return;
        }

        if (hasLine)
        {
            if (smooth)
                chart.ajqn(RecordKind2.ScatterSmoothedLineMarkers);
            else
                chart.ajqn(RecordKind2.ScatterLineMarkers);
        }
        else
        {
            if (smooth)
                chart.ajqn(RecordKind2.ScatterSmoothedMarkers);
            else
                chart.ajqn(RecordKind2.ScatterMarkers);
        }
    }
}
