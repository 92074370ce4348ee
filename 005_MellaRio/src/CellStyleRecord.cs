/*
 * Builds a 20-byte record body that holds a cell's foreground colour, background colour, marker
 * style and marker size. The constructor fills in defaults. WriteCellStyle then overwrites them
 * from a CellDisplayStyle: it turns custom colours into palette indexes through the shared
 * ColorMapper and the two private colour setters, and writes the marker bytes last.
 */
using System;
using System.Text;
using System.Drawing;

internal class CellStyleRecord : RecordBase
{
    /// <summary>
    /// 调色板存储管理器。
    /// </summary>
    private ColorMapper colorMapper;

    /// <summary>
    /// 中性类构造函数。
    /// </summary>
    internal CellStyleRecord(CellPosition A_0, ColorMapper A_1)
    {
        fxp(4105);

        fxg = A_0;
        colorMapper = A_1;

        //初始化默认值
        fxl(20);
        // Bytes 12 and 14 hold the foreground and background palette indexes and byte 10 holds
        // flag bits. Bytes 16-17 hold the marker size, where 60 matches a size of 3 under
        // SetMarkerSize's ×20 rule.
        fxh = new Byte[20];
        fxh[10] = 1;
        fxh[12] = 77;
        fxh[14] = 77;
        fxh[16] = 60;
    }


    internal void WriteCellStyle(CellDisplayStyle A_0, Int32 A_1)
    {
        // An Auto pattern returns here, so every constructor default stays as it was, the marker
        // bytes included.
        if (A_0.aghp() == PatternKind.Auto) return;
        fxh[10] &= 0xFE;

        switch (A_0.aghw())
        {
            case BooleanKind.Automatic:
                // The automatic index cycles with A_1: A_1 = 5 gives 37, and A_1 = 30 gives 62 %
                // 56 = 6.
                fxh[12] = (Byte)((32 + A_1) % 56);
                break;
            case BooleanKind.None:
                fxh[10] |= 32;
                break;
            case BooleanKind.Custom:
                // When this check on the colour holds, nothing is written and the earlier index
                // stays.
                if (!ColorCheck.afyi(A_0.aghv()))
                {
                    Int32 LV_0 = colorMapper.rbj(A_0.aghv());
                    SetForegroundColor(A_0.aghv(), LV_0);
                }
                break;
        }

        switch (A_0.aghz())
        {
            case BooleanKind.Automatic:
                fxh[14] = (Byte)((32 + A_1) % 56);
                break;
            case BooleanKind.None:
                fxh[10] |= 16;
                break;
            case BooleanKind.Custom:
                if (!ColorCheck.afyi(A_0.aghy()))
                {
                    Int32 LV_1 = colorMapper.rbj(A_0.aghy());
                    SetBackgroundColor(A_0.aghy(), LV_1);
                }
                break;
        }

        SetMarkerStyle(A_0.aghp());
        SetMarkerSize(A_0.aghs());
    }

    private void SetForegroundColor(Color A_0, Int32 A_1)
    {
        // An index of -1 means the direct lookup failed, so the colour is looked up again by its
        // R, G and B parts.
        if (A_1 == -1) A_1 = colorMapper.rbj(A_0.R, A_0.G, A_0.B);
        fxh[0] = A_0.R;
        fxh[1] = A_0.G;
        fxh[2] = A_0.B;
        fxh[12] = (Byte)A_1;
    }

    private void SetBackgroundColor(Color A_0, Int32 A_1)
    {
        if (A_1 == -1) A_1 = colorMapper.rbj(A_0.R, A_0.G, A_0.B);
        fxh[4] = A_0.R;
        fxh[5] = A_0.G;
        fxh[6] = A_0.B;
        fxh[14] = (Byte)A_1;
    }

    private void SetMarkerSize(Int32 A_0)
    {
        // Only the first two bytes of BitConverter's form of size × 20 are kept, so a size of 5
        // stores 100.
        Array.Copy(BitConverter.GetBytes(A_0 * 20), 0, fxh, 16, 2);
    }

    private void SetMarkerStyle(PatternKind A_0)
    {
        switch (A_0)
        {
            case PatternKind.Plus: fxh[8] = 9; break;
            case PatternKind.None: fxh[8] = 0; break;
            case PatternKind.Auto:
            case PatternKind.Diamond: fxh[8] = 2; break;
            case PatternKind.Star: fxh[8] = 5; break;
            case PatternKind.Square: fxh[8] = 1; break;
            case PatternKind.X: fxh[8] = 4; break;
            case PatternKind.Dash: fxh[8] = 7; break;
            case PatternKind.Circle: fxh[8] = 8; break;
            case PatternKind.Dot: fxh[8] = 6; break;
            case PatternKind.Triangle: fxh[8] = 3; break;
            default: break;
        }
    }
}
