/*
 * Turns the bytes of the record that ReadNextRecord leaves in the agno buffer into fill, pattern,
 * alignment and color settings, and then rewrites a CellData's TokenKind5 value into a variant
 * kind chosen from the state of its NodeState. The two record methods pull fixed byte offsets from
 * agno and pass the results to the attribute object they are given. The TokenKind5 methods each
 * read A_0.akus() and call akur only when their condition holds. The small helpers grow the row
 * list so an index exists, look up text by index, skip nested records until a depth counter
 * returns to zero through the agnm reader and the agnn and agnp fields, and build Color values
 * from buffer bytes or palette indices.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal partial class SheetRecordReader2
{

    /// <summary>
    /// Expects agno to hold at least 16 bytes after ReadNextRecord: byte 10 holds flags, byte 8 a
    /// pattern code, bytes 0-3 and 4-7 two colors, and bytes 12-13 and 14-15 two color indices.
    /// </summary>
    private void WriteCellStyle(AttrList A_0)
    {
        ReadNextRecord();
        // Bit 0 of the flag byte ends the method after setting None, and bit 1 is passed as a bool
        // to orp first, so it is applied even in the no-fill case; for example b = 3 sets the bool
        // to true and then None.
        byte b = ((byte)(agno[10]));
        bool noFill = ((b & 1) != 0);
        A_0.orp(((b & 2) != 0));
        if (noFill)
        {
            A_0.orp(CellAlignment2.None);
            return;
        }
        // Codes 0 and 1 set an alignment and codes 2 to 18 set a FillPattern4; any other code
        // leaves A_0 as it was and falls through to the checks below.
        b = ((byte)(agno[8]));
        switch (b)
        {
            case 0:
                A_0.orp(CellAlignment2.Automatic);
                break;
            case 1:
                A_0.orp(CellAlignment2.Custom);
                break;
            case 2:
                A_0.oru().bbfb(FillPattern4.Percent50);
                break;
            case 3:
                A_0.oru().bbfb(FillPattern4.Percent75);
                break;
            case 4:
                A_0.oru().bbfb(FillPattern4.Percent25);
                break;
            case 5:
                A_0.oru().bbfb(FillPattern4.DarkHorizontal);
                break;
            case 6:
                A_0.oru().bbfb(FillPattern4.DarkVertical);
                break;
            case 7:
                A_0.oru().bbfb(FillPattern4.DarkDownwardDiagonal);
                break;
            case 8:
                A_0.oru().bbfb(FillPattern4.DarkUpwardDiagonal);
                break;
            case 9:
                A_0.oru().bbfb(FillPattern4.DarkDiagonalCross);
                break;
            case 10:
                A_0.oru().bbfb(FillPattern4.ThickDiagonalCross);
                break;
            case 11:
                A_0.oru().bbfb(FillPattern4.LightHorizontal);
                break;
            case 12:
                A_0.oru().bbfb(FillPattern4.LightVertical);
                break;
            case 13:
                A_0.oru().bbfb(FillPattern4.LightDownwardDiagonal);
                break;
            case 14:
                A_0.oru().bbfb(FillPattern4.LightUpwardDiagonal);
                break;
            case 15:
                A_0.oru().bbfb(FillPattern4.LightCross);
                break;
            case 16:
                A_0.oru().bbfb(FillPattern4.LightDiagonalCross);
                break;
            case 17:
                A_0.oru().bbfb(FillPattern4.Percent125);
                break;
            case 18:
                A_0.oru().bbfb(FillPattern4.Percent625);
                break;
        }
        // Colors are written only when ors() reports Custom and the bbfa() format is Pattern, so a
        // pattern code alone does not reach the color step.
        if (A_0.ors() != CellAlignment2.Custom)
        {
            return;
        }
        if (A_0.oru().bbfa() != BitFormat.Pattern)
        {
            return;
        }
        Color tmpColor1;
        ColorValue tmpDataTable1;
        // An all-zero 32-bit value together with an index below 64 selects an indexed color; for
        // example bytes 0-3 all zero and index 10 give IndexedColor 10, while the same bytes with
        // index 64 give RgbColor opaque black.
        int rgb = BitConverter.ToInt32(agno, 0);
        int index = BitConverter.ToUInt16(agno, 12);
        if (rgb == 0 && index < 64)
        {
            A_0.oru().bbfh().auhu.SetKind(BorderLineStyle.IndexedColor, index);
        }
        else
        {
            tmpDataTable1 = A_0.oru().bbfh().auhu;
            tmpColor1 = ReadRgbColor(agno, 0);
            tmpDataTable1.SetKind(BorderLineStyle.RgbColor, tmpColor1.ToArgb());
        }
        // The second color follows the same rule using bytes 4-7 and index bytes 14-15 and is
        // stored in auhv. The zero test covers four bytes but ReadRgbColor reads only three, so a
        // nonzero byte 7 with bytes 4-6 all zero still produces RgbColor black.
        rgb = BitConverter.ToInt32(agno, 4);
        index = BitConverter.ToUInt16(agno, 14);
        if (rgb == 0 && index < 64)
        {
            A_0.oru().bbfh().auhv.SetKind(BorderLineStyle.IndexedColor, index);
            return;
        }
        tmpDataTable1 = A_0.oru().bbfh().auhv;
        tmpColor1 = ReadRgbColor(agno, 4);
        tmpDataTable1.SetKind(BorderLineStyle.RgbColor, tmpColor1.ToArgb());
    }
    /// <summary>
    /// Reads the same record layout as WriteCellStyle, but nothing is changed when bit 0 of byte 10
    /// is set. Otherwise byte 8 selects a CellFormatKind (codes 0 to 9, with other codes skipped),
    /// bytes 16-17 give a number, and bits 4 and 5 decide whether the line and fill colors are
    /// Automatic or taken from the record.
    /// </summary>
    private void WriteCellColors(AttributeBuilder A_0)
    {
        ReadNextRecord();
        byte b = ((byte)(agno[10]));
        if ((b & 1) != 0)
        {
            return;
        }
        byte g = ((byte)(agno[8]));
        switch (g)
        {
            case 0:
                A_0.agjb(CellFormatKind.HorisontalCenterLeftRight);
                break;
            case 1:
                A_0.agjb(CellFormatKind.Angle90);
                break;
            case 2:
                A_0.agjb(CellFormatKind.Angle180);
                break;
            case 3:
                A_0.agjb(CellFormatKind.VerticalLeftRight);
                break;
            case 4:
                A_0.agjb(CellFormatKind.VerticalCenterLeftRight);
                break;
            case 5:
                A_0.agjb(CellFormatKind.Angle270);
                break;
            case 6:
                A_0.agjb(CellFormatKind.HorisontalLeftRight);
                break;
            case 7:
                A_0.agjb(CellFormatKind.Other);
                break;
            case 8:
                A_0.agjb(CellFormatKind.Default);
                break;
            case 9:
                A_0.agjb(CellFormatKind.VertiacalTextOnly);
                break;
        }
        // Integer division truncates: a stored 200 gives 10 and a stored 30 gives 1.
        A_0.agjc(BitConverter.ToUInt16(agno, 16) / 20);
        if ((b & 16) != 0)
        {
            A_0.agiy(CellAlignment2.Automatic);
        }
        else
        {
            // Index 255 means the color is stored literally in bytes 4-6; any other index is
            // looked up in colorPalette through rcy.
            int lineColor = BitConverter.ToUInt16(agno, 14);
            if (lineColor != 255)
            {
                A_0.agjb(colorPalette.rcy(lineColor));
            }
            else
            {
                A_0.agjb(Color.FromArgb(agno[4], agno[5], agno[6]));
            }
        }
        if ((b & 32) != 0)
        {
            // Returning here skips the fill color entirely once it is marked Automatic.
            A_0.agji(CellAlignment2.Automatic);
            return;
        }
        int fillColor = BitConverter.ToUInt16(agno, 12);
        // Index 79 is checked before the palette lookup, so it always maps to black without
        // consulting colorPalette; 255 means the literal RGB stored in bytes 0-2.
        if (fillColor == 79)
        {
            A_0.agjc(Color.Black);
            return;
        }
        if (fillColor != 255)
        {
            A_0.agjc(colorPalette.rcy(fillColor));
            return;
        }
        A_0.agjc(Color.FromArgb(agno[0], agno[1], agno[2]));
    }

    /// <summary>
    /// Each of these wrappers passes a fixed constant to agnm.bblm and returns nothing.
    /// </summary>
    private void SetModeTwo()
    {
        agnm.bblm(2);
    }

    private void SetModeEighteen()
    {
        agnm.bblm(18);
    }

    private void ResetModeTwo()
    {
        agnm.bblm(2);
    }

    private void ClearModeTwo()
    {
        agnm.bblm(2);
    }

    /// <summary>
    /// Makes sure the rpy() list has an entry at index A_0 by appending new CellData objects, each
    /// built with the list, before returning mkq(A_0). The append count is computed once
    /// beforehand: with Count 3 and A_0 = 5, num is 3 and three entries are added. When A_0 is
    /// below Count nothing is appended.
    /// </summary>
    private CellData GetOrCreateCursor(int A_0)
    {
        CellData result;
        if (A_0 >= activeSheet.rpy().Count)
        {
            int num = ((A_0
                        - activeSheet.rpy().Count) + 1);
            for (int i = 0; i < num; i++)
            {
                result = new CellData(activeSheet.rpy());
                activeSheet.rpy().mkp(result);
            }
        }
        return activeSheet.rpy().mkq(A_0);
    }

    /// <summary>
    /// Scans agnr.tet() in order and returns the text of the first StringRecord2 whose index equals
    /// A_0, so later duplicates are never reached; an empty string is returned when none matches.
    /// The finally block disposes the enumerator the way foreach would.
    /// </summary>
    private string FindNameByIndex(int A_0)
    {
        IEnumerator enumerator = agnr.tet().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                StringRecord2 record = ((StringRecord2)(enumerator.Current));
                if ((record.GetIndex() != A_0))
                {
                    continue;
                }
                return record.GetText();
            }
        }
        finally
        {
            if ((enumerator is IDisposable))
            {
                ((IDisposable)(enumerator)).Dispose();
            }
        }
        return "";
    }
    /// <summary>
    /// Reads record ids through agnm.bblo(agnl) into agnn, counting 4147 as an opening and 4148 as
    /// a closing, and returns when the count drops back to zero. For the ids 4147, X, 4147, 4148,
    /// 4148 the count runs 1, 1, 2, 1, 0. A 4148 seen first makes the count -1, so the loop keeps
    /// going.
    /// </summary>
    private void ReadCounts()
    {
        int num = 0;
        ushort tmpUShort1;
        while (true)
        {
            agnn = agnm.bblo(agnl);
            tmpUShort1 = agnn;
            if ((tmpUShort1 == 10) || (tmpUShort1 == 574))
            {
                // Ids 10 and 574 end the scan with an IOException instead of being skipped.
                throw new IOException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
            }
            if ((tmpUShort1 == 4147))
            {
                ResetModeTwo();
                num++;
                continue;
            }
            if ((tmpUShort1 == 4148))
            {
                ClearModeTwo();
                num--;
                if (num == 0)
                {
                    return;
                }
                continue;
            }
            // For every other id, a second value is read into agnp and handed to bblm before the
            // next id is read.
            agnp = agnm.bblo(agnl);
            agnm.bblm(agnp);
        }
    }
    /// <summary>
    /// Only 1 and 2 map to specific values; 0 and every other input, negative ones included, give
    /// General.
    /// </summary>
    private DateBase ParseFlag(int A_0)
    {
        switch (A_0)
        {
            case 0:
                return DateBase.General;
            case 1:
                return DateBase.TopLeftBlack;
            case 2:
                return DateBase.BottomRightBlack;
            default:
                return DateBase.General;
        }
    }
    /// <summary>
    /// Takes three consecutive bytes as red, green and blue, with alpha fixed at 255 by this
    /// Color.FromArgb overload; A_1 + 2 must lie inside the array.
    /// </summary>
    private Color ReadRgbColor(byte[] A_0, int A_1)
    {
        return Color.FromArgb(A_0[A_1], A_0[(A_1 + 1)], A_0[(A_1 
                        + 2)]);
    }
    /// <summary>
    /// Reads a signed 16-bit index at A_1 and resolves it through agnr.tdh().rcy, whereas
    /// WriteCellColors resolves its indices through colorPalette.
    /// </summary>
    private Color ReadPaletteColor(byte[] A_0, int A_1)
    {
        return agnr.tdh().rcy(BitConverter.ToInt16(A_0, A_1));
    }
    /// <summary>
    /// Acts only when akus() is non-null and HasStatus is true. Column and Bar also accept
    /// VerticalDataTable and CrossTable, but Line, Area, Cone, Cylinder and Pyramid react only to
    /// Workbook, HorizontalDataTable and Scenario; for example Line with CrossTable stays Line.
    /// Other kinds are left unchanged.
    /// </summary>
    private void WriteCellAttributes(CellData A_0)
    {
        NodeState tmp1 = A_0.akus();
        if (tmp1 == null)
        {
            return;
        }
        TokenKind5 kind = A_0.akux();
        switch (kind)
        {
            case TokenKind5.Column:
                if (!tmp1.HasStatus)
                {
                    return;
                }
                switch (tmp1.ReadStatus())
                {
                    case AttributeKind2.Workbook:
                    case AttributeKind2.VerticalDataTable:
                        A_0.akur(TokenKind5.Column3D);
                        break;
                    case AttributeKind2.HorizontalDataTable:
                        A_0.akur(TokenKind5.ColumnStacked);
                        break;
                    case AttributeKind2.Scenario:
                    case AttributeKind2.CrossTable:
                        A_0.akur(TokenKind5.ColumnStacked100);
                        break;
                }
                break;
            case TokenKind5.Line:
                if (!tmp1.HasStatus)
                {
                    return;
                }
                switch (tmp1.ReadStatus())
                {
                    case AttributeKind2.Workbook:
                        A_0.akur(TokenKind5.Line3D);
                        break;
                    case AttributeKind2.HorizontalDataTable:
                        A_0.akur(TokenKind5.LineStacked);
                        break;
                    case AttributeKind2.Scenario:
                        A_0.akur(TokenKind5.LineStacked100);
                        break;
                }
                break;
            case TokenKind5.Bar:
                if (!tmp1.HasStatus)
                {
                    return;
                }
                switch (tmp1.ReadStatus())
                {
                    case AttributeKind2.Workbook:
                    case AttributeKind2.VerticalDataTable:
                        A_0.akur(TokenKind5.Bar3D);
                        break;
                    case AttributeKind2.HorizontalDataTable:
                        A_0.akur(TokenKind5.BarStacked);
                        break;
                    case AttributeKind2.Scenario:
                    case AttributeKind2.CrossTable:
                        A_0.akur(TokenKind5.BarStacked100);
                        break;
                }
                break;
            case TokenKind5.Area:
                if (!tmp1.HasStatus)
                {
                    return;
                }
                switch (tmp1.ReadStatus())
                {
                    case AttributeKind2.Workbook:
                        A_0.akur(TokenKind5.Area3D);
                        break;
                    case AttributeKind2.HorizontalDataTable:
                        A_0.akur(TokenKind5.AreaStacked);
                        break;
                    case AttributeKind2.Scenario:
                        A_0.akur(TokenKind5.AreaStacked100);
                        break;
                }
                break;
            case TokenKind5.Cone:
                if (!tmp1.HasStatus)
                {
                    return;
                }
                switch (tmp1.ReadStatus())
                {
                    case AttributeKind2.Workbook:
                        A_0.akur(TokenKind5.Cone3D);
                        break;
                    case AttributeKind2.HorizontalDataTable:
                        A_0.akur(TokenKind5.ConeStacked);
                        break;
                    case AttributeKind2.Scenario:
                        A_0.akur(TokenKind5.ConeStacked100);
                        break;
                }
                break;
            case TokenKind5.Cylinder:
                if (!tmp1.HasStatus)
                {
                    return;
                }
                switch (tmp1.ReadStatus())
                {
                    case AttributeKind2.Workbook:
                        A_0.akur(TokenKind5.Cylinder3D);
                        break;
                    case AttributeKind2.HorizontalDataTable:
                        A_0.akur(TokenKind5.CylinderStacked);
                        break;
                    case AttributeKind2.Scenario:
                        A_0.akur(TokenKind5.CylinderStacked100);
                        break;
                }
                break;
            case TokenKind5.Pyramid:
                if (!tmp1.HasStatus)
                {
                    return;
                }
                switch (tmp1.ReadStatus())
                {
                    case AttributeKind2.Workbook:
                        A_0.akur(TokenKind5.Pyramid3D);
                        break;
                    case AttributeKind2.HorizontalDataTable:
                        A_0.akur(TokenKind5.PyramidStacked);
                        break;
                    case AttributeKind2.Scenario:
                        A_0.akur(TokenKind5.PyramidStacked100);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Changes the kind only when a value binding exists and its agja() is
    /// HorisontalCenterLeftRight, and then only for Pie, Pie3D and Doughnut.
    /// </summary>
    private void WriteFormatAttributes(CellData A_0)
    {
        NodeState tmp1 = A_0.akus();
        if (tmp1 == null)
        {
            return;
        }
        if (tmp1.PeekValueBinding() == null)
        {
            return;
        }
        if ((tmp1.ValueBindingProperty().agja() == CellFormatKind.HorisontalCenterLeftRight))
        {
            TokenKind5 tmp2 = A_0.akux();
            switch (tmp2)
            {
                case TokenKind5.Pie:
                    A_0.akur(TokenKind5.PieExploded);
                    break;
                case TokenKind5.Pie3D:
                    A_0.akur(TokenKind5.Pie3DExploded);
                    break;
                case TokenKind5.Doughnut:
                    A_0.akur(TokenKind5.DoughnutExploded);
                    break;
            }
        }
    }

    /// <summary>
    /// The null test is made on ChildHandler() while the count is read from Handler().oul(); a
    /// nonzero count turns Scatter, Radar and Surface into their variants and leaves other kinds
    /// unchanged.
    /// </summary>
    private void WriteBorderAttributes(CellData A_0)
    {
        NodeState tmp1 = A_0.akus();
        if (tmp1 == null)
        {
            return;
        }
        if (tmp1.ChildHandler() == null)
        {
            return;
        }
        if ((tmp1.Handler().oul() == 0))
        {
            return;
        }
        TokenKind5 tmp2 = A_0.akux();
        if (tmp2 == TokenKind5.Scatter)
        {
            A_0.akur(TokenKind5.ScatterSmooth);
            return;
        }
        switch (tmp2)
        {
            case TokenKind5.Radar:
                A_0.akur(TokenKind5.RadarFilled);
                break;
            case TokenKind5.Surface:
                A_0.akur(TokenKind5.SurfaceWireframe);
                break;
        }
    }

    /// <summary>
    /// A flagged NodeState sets Bubble3D whatever the current kind is.
    /// </summary>
    private void WriteProtectionAttributes(CellData A_0)
    {
        NodeState tmp1 = A_0.akus();
        if (tmp1 == null)
        {
            return;
        }
        if (tmp1.IsFlagged())
        {
            A_0.akur(TokenKind5.Bubble3D);
        }
    }

    /// <summary>
    /// The flag is false only when a binding exists and its agja() is HorisontalCenterLeftRight,
    /// and only then is LineWithMarkers set, regardless of the current kind.
    /// </summary>
    private void WriteNumberFormat(CellData A_0)
    {
        NodeState tmp1 = A_0.akus();
        if (tmp1 == null)
        {
            return;
        }
        bool tmpBool1;
        if ((tmp1.PeekValueBinding() != null))
        {
            tmpBool1 = (tmp1.ValueBindingProperty().agja() != CellFormatKind.HorisontalCenterLeftRight);
        }
        else
        {
            tmpBool1 = true;
        }
        if (!tmpBool1)
        {
            A_0.akur(TokenKind5.LineWithMarkers);
        }
    }

    /// <summary>
    /// A_1 is used without a null check, so callers must pass a NodeState. A NodeSet whose argv()
    /// is false picks ScatterMarkers first. Otherwise the binding test and IsRetained choose one of
    /// four kinds: for example a binding of kind HorisontalCenterLeftRight, no NodeSet and retained
    /// false give ScatterLine.
    /// </summary>
    private void WriteCellValue(CellData A_0, NodeState A_1)
    {
        bool tmpBool1;
        if ((A_1.PeekValueBinding() != null))
        {
            tmpBool1 = (A_1.ValueBindingProperty().agja() != CellFormatKind.HorisontalCenterLeftRight);
        }
        else
        {
            tmpBool1 = true;
        }
        bool tmpBool2;
        if (A_1.PeekNodeSet() != null)
        {
            tmpBool2 = A_1.NodeSetProperty().argv();
        }
        else
        {
            tmpBool2 = true;
        }
        // IsRetained is read before the ScatterMarkers return, although only the two later
        // branches use it.
        bool retained = A_1.IsRetained();
        if (!tmpBool2)
        {
            A_0.akur(TokenKind5.ScatterMarkers);
            return;
        }
        if (tmpBool1)
        {
            A_0.akur(retained ? TokenKind5.ScatterSmoothNoMarkers : TokenKind5.ScatterLineNoMarkers);
            return;
        }
        A_0.akur(retained ? TokenKind5.ScatterSmoothWithMarkers : TokenKind5.ScatterLine);
    }
}
