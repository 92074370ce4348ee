internal sealed partial class ShapeGeometry3
{
    internal const int UnsetValue = int.MinValue;

    /// <summary>
    /// One rect spanning 0 to 21600 on both axes; the constructor stores this same array for every
    /// instance built without text rects, so editing its elements changes all of them.
    /// </summary>
    private static ShapeRect[] DefaultTextRects;

    public System.Drawing.Point[] Points;

    public ushort[] Commands;

    public ShapeFormula[] Formulas;

    public int[] Adjustments;

    public ShapeRect[] TextRects;

    public int Width;

    public int Height;

    public System.Drawing.Point[] ConnectionSites;

    public ShapeHandleSet[] Handles;

    private static readonly int[] ZeroAdjustment;

    private static readonly int[] Adjustment1400;

    private static readonly int[] Adjustment1800;

    private static readonly int[] Adjustment2500;

    private static readonly int[] Adjustment2700;

    private static readonly int[] Adjustment3600;

    private static readonly int[] Adjustment3700;

    private static readonly int[] Adjustment5400;

    private static readonly int[] Adjustment8100;

    private static readonly int[] Adjustment10800;

    private static readonly int[] Adjustments16200And5400;

    private static readonly int[] Adjustments17694720And0;

    /// <summary>
    /// Midpoints of the four edges of the 0 to 21600 square, shared by reference like
    /// DefaultTextRects.
    /// </summary>
    private static readonly System.Drawing.Point[] DefaultConnectionSites;

    static ShapeGeometry3()
    {
        DefaultTextRects = new ShapeRect[] { new ShapeRect(0, 0, 21600, 21600) };
        ZeroAdjustment = new int[1];
        Adjustment1400 = new int[] { 1400 };
        Adjustment1800 = new int[] { 1800 };
        Adjustment2500 = new int[] { 2500 };
        Adjustment2700 = new int[] { 2700 };
        Adjustment3600 = new int[] { 3600 };
        Adjustment3700 = new int[] { 3700 };
        Adjustment5400 = new int[] { 5400 };
        Adjustment8100 = new int[] { 8100 };
        Adjustment10800 = new int[] { 10800 };
        Adjustments16200And5400 = new int[] { 16200, 5400 };
        Adjustments17694720And0 = new int[] { 17694720, 0 };
        DefaultConnectionSites = new System.Drawing.Point[]
        {
            new System.Drawing.Point(10800, 0),
            new System.Drawing.Point(0, 10800),
            new System.Drawing.Point(10800, 21600),
            new System.Drawing.Point(21600, 10800)
        };
    }

    internal ShapeGeometry3(System.Drawing.Point[] points, ushort[] commands, ShapeFormula[] formulas, int[] adjustments, ShapeRect[] textRects, int width, int height, int reservedX, int reservedY, System.Drawing.Point[] connectionSites)
        : this(points, commands, formulas, adjustments, textRects, width, height, reservedX, reservedY, connectionSites, (ShapeHandleSet[])null)
    {
    }

    /// <summary>
    /// Stores the arrays by reference, without copying; null text rects or connection sites are
    /// replaced by the shared defaults, while null points, commands, formulas, adjustments or
    /// handles stay null.
    /// </summary>
    internal ShapeGeometry3(System.Drawing.Point[] points, ushort[] commands, ShapeFormula[] formulas, int[] adjustments, ShapeRect[] textRects, int width, int height, int reservedX, int reservedY, System.Drawing.Point[] connectionSites, ShapeHandleSet[] handles)
    {
        Points = points;
        Commands = commands;
        Formulas = formulas;
        Adjustments = adjustments;
        if (textRects == null)
        {
            textRects = DefaultTextRects;
        }
        TextRects = textRects;
        Width = width;
        Height = height;
        if (connectionSites == null)
        {
            ConnectionSites = DefaultConnectionSites;
        }
        else
        {
            ConnectionSites = connectionSites;
        }
        Handles = handles;
    }

    internal static ShapeGeometry3 CreateFromRecord(ShapeRecordInput record)
    {
        return null;
    }

    /// <summary>
    /// Evaluates the formula at index, following references recursively, and returns the result as
    /// a float. usedValues gains one bit for each of the codes 320 to 323 read, so the caller can
    /// see which were used. A null Formulas throws ApplicationException, and an index outside
    /// Formulas throws IndexOutOfRangeException.
    /// </summary>
    internal float EvaluateFormula(short index, int[] adjustValues, ref byte usedValues)
    {
        if (Formulas == null)
        {
            throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
        int flags = Formulas[index].kwm;
        int[] arguments = new int[3]
        {
            Formulas[index].kwn,
            Formulas[index].kwo,
            Formulas[index].kwp
        };
        double[] values = new double[3]
        {
            Formulas[index].kwn,
            Formulas[index].kwo,
            Formulas[index].kwp
        };
        for (int i = 0; i < 3; i++)
        {
            // Bits 13, 14 and 15 of the flags (8192, 16384, 32768) mark arguments 0, 1 and 2 as
            // references; without its bit an argument keeps its raw number as a literal.
            if ((flags & (8192 << i)) == 0)
            {
                continue;
            }
            // Bit 10 (1024) makes the argument a reference to another formula whose index is the
            // low 8 bits, so 1024 | 5 evaluates formula 5 with the same adjustments and
            // usedValues.
            if ((arguments[i] & 1024) != 0)
            {
                values[i] = EvaluateFormula((short)(arguments[i] & 255), adjustValues, ref usedValues);
                continue;
            }
            switch (arguments[i])
            {
                // 320 and 321 read as zero, 322 and 323 as Width and Height, each setting its own
                // bit (1, 4, 2, 8) in usedValues; any other unlisted code reads as zero.
                case 320:
                    values[i] = 0.0;
                    usedValues = (byte)(usedValues | 1);
                    break;
                case 321:
                    values[i] = 0.0;
                    usedValues = (byte)(usedValues | 4);
                    break;
                case 322:
                    values[i] = Width;
                    usedValues = (byte)(usedValues | 2);
                    break;
                case 323:
                    values[i] = Height;
                    usedValues = (byte)(usedValues | 8);
                    break;
                case 327:
                case 328:
                case 329:
                case 330:
                case 331:
                case 332:
                case 333:
                case 334:
                case 335:
                case 336:
                    // Codes 327 to 336 index adjustValues from 0 to 9; when the array is too short
                    // the exception is swallowed and the slot keeps the raw code, so 330 with two
                    // adjustments yields 330. A null adjustValues throws NullReferenceException,
                    // which is not caught.
                    try
                    {
                        values[i] = adjustValues[arguments[i] - 327];
                    }
                    catch (System.IndexOutOfRangeException)
                    {
                    }
                    break;
                default:
                    values[i] = 0.0;
                    break;
            }
        }
        // The low byte of the flags picks the operation on a, b and c (values 0 to 2); the result
        // goes in a, and an unlisted code returns a unchanged.
        switch (flags & 255)
        {
            case 0:
                values[0] += values[1] - values[2];
                break;
            // Multiply, then divide, skipping either step on zero, so 100, 3, 4 gives 75 and 100,
            // 3, 0 gives 300.
            case 1:
                if (values[1] != 0.0)
                {
                    values[0] *= values[1];
                }
                if (values[2] != 0.0)
                {
                    values[0] /= values[2];
                }
                break;
            case 2:
                values[0] = (values[0] + values[1]) / 2.0;
                break;
            case 3:
                values[0] = System.Math.Abs(values[0]);
                break;
            case 4:
                if (values[0] > values[1])
                {
                    values[0] = values[1];
                }
                break;
            case 5:
                if (values[0] < values[1])
                {
                    values[0] = values[1];
                }
                break;
            case 6:
                values[0] = values[0] > 0.0 ? values[1] : values[2];
                break;
            case 7:
                values[0] = System.Math.Sqrt(values[0] * values[0] + values[1] * values[1] + values[2] * values[2]);
                break;
            case 8:
                // The Atan2 angle of (a, b) is passed through AngleConverter.myp and scaled by
                // 65536; cases 9 and 10 pass b through AngleConverter.myo and divide by 65536
                // before Sin or Cos.
                values[0] = AngleConverter.myp(System.Math.Atan2(values[1], values[0])) * 65536.0;
                break;
            case 9:
                values[0] *= System.Math.Sin(AngleConverter.myo(values[1]) / 65536.0);
                break;
            case 10:
                values[0] *= System.Math.Cos(AngleConverter.myo(values[1]) / 65536.0);
                break;
            case 11:
                values[0] *= System.Math.Cos(System.Math.Atan2(values[2], values[1]));
                break;
            case 12:
                values[0] *= System.Math.Sin(System.Math.Atan2(values[2], values[1]));
                break;
            case 13:
                values[0] = System.Math.Sqrt(values[0]);
                break;
            case 14:
                values[0] += (values[1] - values[2]) * 65536.0;
                break;
            case 15:
                // a becomes c times sqrt(1 - (a/b)²); with b zero a is left unchanged, and |a/b|
                // above 1 gives NaN from Sqrt.
                if (values[1] != 0.0)
                {
                    values[0] /= values[1];
                    values[0] = values[2] * System.Math.Sqrt(1.0 - values[0] * values[0]);
                }
                break;
            case 16:
                values[0] *= System.Math.Tan(values[1]);
                break;
            case 128:
                // With c zero the result is the length of (a, b); otherwise, with a nonzero, it is
                // sqrt(c² - a²), and with a zero it is just b.
                if (values[2] == 0.0)
                {
                    values[0] = System.Math.Sqrt(values[0] * values[0] + values[1] * values[1]);
                }
                else if (values[0] != 0.0)
                {
                    values[0] = System.Math.Sqrt(values[2] * values[2] - values[0] * values[0]);
                }
                else
                {
                    values[0] = values[1];
                }
                break;
            case 129:
                // The factor is π/1800, turning c from tenths of a degree into radians; cases 129
                // and 130 give the x and y of point (a, b) rotated about (10800, 10800), so
                // (21600, 10800) with c = 900 becomes (10800, 0).
                values[2] *= 0.0017453292519943296;
                values[0] = 10800.0 + System.Math.Cos(values[2]) * (values[0] - 10800.0) + System.Math.Sin(values[2]) * (values[1] - 10800.0);
                break;
            case 130:
                values[2] *= 0.0017453292519943296;
                values[0] = 10800.0 - System.Math.Sin(values[2]) * (values[0] - 10800.0) + System.Math.Cos(values[2]) * (values[1] - 10800.0);
                break;
        }
        return (float)values[0];
    }
}
