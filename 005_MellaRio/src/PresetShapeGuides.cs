/*
 * Holds the geometry data of one preset shape on a 21600-unit grid and evaluates its guide
 * formulas. The constructor stores the arrays it is given and puts shared default bounds and
 * anchors in place of null. EvaluateFormula resolves three operands per coefficient. Each operand
 * is a literal, a reference to another formula (evaluated recursively), a reference coordinate or
 * an adjust value. The low byte of the flags then picks the operation that combines them.
 */
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Core;

using MellaRio.Core.Spreadsheet;

using LanvoDex.Graphics.Collections;

using System;



using System.Windows.Forms;


internal sealed class PresetShapeGuides
{
/// <summary>
/// Shared default: one rectangle covering the whole 0–21600 grid.
/// </summary>
private static GuideRectangle[] DefaultBounds = new GuideRectangle[]
{
new GuideRectangle(0, 0, 21600, 21600)
};
private static readonly int[] ZeroAdjust = new int[1];
private static readonly int[] Adjust1400 = new int[]
{
1400
};
private static readonly int[] Adjust1800 = new int[]
{
1800
};
private static readonly int[] Adjust2500 = new int[]
{
2500
};
private static readonly int[] Adjust2700 = new int[]
{
2700
};
private static readonly int[] Adjust3600 = new int[]
{
3600
};
private static readonly int[] Adjust3700 = new int[]
{
3700
};
private static readonly int[] Adjust5400 = new int[]
{
5400
};
private static readonly int[] Adjust8100 = new int[]
{
8100
};
private static readonly int[] Adjust10800 = new int[]
{
10800
};
private static readonly int[] Adjust16200And5400 = new int[]
{
16200,
5400
};
private static readonly int[] Adjust17694720And0 = new int[]
{
17694720,
0
};
/// <summary>
/// Shared default anchors at the midpoints of the top, left, bottom and right edges.
/// </summary>
private static readonly System.Drawing.Point[] DefaultAnchors = new System.Drawing.Point[]
{
new System.Drawing.Point(10800, 0),
new System.Drawing.Point(0, 10800),
new System.Drawing.Point(10800, 21600),
new System.Drawing.Point(21600, 10800)
};
public System.Drawing.Point[] Points;
public ushort[] Codes;
public GuideDefinition[] Coefficients;
public int[] Flags;
public GuideRectangle[] Bounds;
public int ReferenceX;
public int ReferenceY;
public System.Drawing.Point[] Anchors;
/// <summary>
/// Only the top bit is set, equal to int.MinValue.
/// </summary>
internal const int SignBitMask = -2147483648;
public ShapeExtension[] Extensions;
/// <summary>
/// Chains to the full constructor with extensions set to null.
/// </summary>
internal PresetShapeGuides(System.Drawing.Point[] points, ushort[] codes, GuideDefinition[] coefficients, int[] flags, GuideRectangle[] bounds, int referenceX, int referenceY, int reservedA, int reservedB, System.Drawing.Point[] anchors) : this(points, codes, coefficients, flags, bounds, referenceX, referenceY, reservedA, reservedB, anchors, null)
{
}
internal PresetShapeGuides(System.Drawing.Point[] points, ushort[] codes, GuideDefinition[] coefficients, int[] flags, GuideRectangle[] bounds, int referenceX, int referenceY, int reservedA, int reservedB, System.Drawing.Point[] anchors, ShapeExtension[] extensions)
{
    this.Points = points;
    this.Codes = codes;
    this.Coefficients = coefficients;
    this.Flags = flags;
    // Null bounds are replaced by the static DefaultBounds array itself, not a copy, so every such
    // instance shares one array; anchors below work the same way.
    if (bounds == null)
    {
        bounds = PresetShapeGuides.DefaultBounds;
    }
    this.Bounds = bounds;
    this.ReferenceX = referenceX;
    this.ReferenceY = referenceY;
    if (anchors == null)
    {
        this.Anchors = PresetShapeGuides.DefaultAnchors;
    }
    else
    {
        this.Anchors = anchors;
    }
    this.Extensions = extensions;
}
internal static PresetShapeGuides CreateEmpty(ShapeKind6 kind)
{
    return null;
}
/// <summary>
/// index selects a Coefficients entry. usedReferences is passed by ref, so recursive calls add to
/// the same bits: 1, 4, 2 and 8 for operand codes 320, 321, 322 and 323. The result is the first
/// working value after the operation, cast to float.
/// </summary>
internal float EvaluateFormula(short index, int[] adjustValues, ref byte usedReferences)
{
    if (this.Coefficients == null)
    {
        throw new System.ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
    }
    int formulaFlags = this.Coefficients[(int)index].kzg;
    int[] operands = new int[3];
    operands[0] = this.Coefficients[(int)index].kzh;
    operands[1] = this.Coefficients[(int)index].kzi;
    operands[2] = this.Coefficients[(int)index].kzj;
    double[] values = new double[3];
    values[0] = this.Coefficients[(int)index].kzh;
    values[1] = this.Coefficients[(int)index].kzi;
    values[2] = this.Coefficients[(int)index].kzj;
    // Flag bits 0x2000, 0x4000 and 0x8000 mark operands 0, 1 and 2 as references; an unmarked
    // operand keeps its raw number as a literal.
    for (int i = 0; i < 3; i++)
    {
        if ((formulaFlags & (8192 << i)) == 0)
        {
            continue;
        }
        // Bit 1024 makes the operand a formula reference whose low 8 bits give the coefficient
        // index; for 0x0403, formula 3 is evaluated first.
        if ((operands[i] & 1024) != 0)
        {
            values[i] = this.EvaluateFormula((short)(operands[i] & 255), adjustValues, ref usedReferences);
            continue;
        }
        switch (operands[i])
        {
            case 320:
                values[i] = 0d;
                usedReferences = (byte)(usedReferences | 1);
                break;
            case 321:
                values[i] = 0d;
                usedReferences = (byte)(usedReferences | 4);
                break;
            case 322:
                values[i] = this.ReferenceX;
                usedReferences = (byte)(usedReferences | 2);
                break;
            case 323:
                values[i] = this.ReferenceY;
                usedReferences = (byte)(usedReferences | 8);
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
                // Codes 327–336 map to adjustValues[0]–[9]. If the array is shorter, the exception
                // is swallowed and the raw code, such as 330, stays as the value. A null array is
                // not caught.
                try
                {
                    values[i] = adjustValues[operands[i] - 327];
                }
                catch (System.IndexOutOfRangeException)
                {
                }
                break;
            default:
                values[i] = 0d;
                break;
        }
    }
    // With a, b and c as the three values: 0 gives a+b-c, 2 the mean of a and b, 4 and 5 clamp a
    // to at most or at least b, and 6 picks b when a is positive, else c. Codes not listed leave a
    // unchanged.
    switch (formulaFlags & 255)
    {
        case 0:
            values[0] += values[1] - values[2];
            break;
        // A zero b or c skips that step and acts like 1: a=100, b=0, c=4 gives 25.
        case 1:
            if (values[1] != 0d)
            {
                values[0] *= values[1];
            }
            if (values[2] != 0d)
            {
                values[0] /= values[2];
            }
            break;
        case 2:
            values[0] = (values[0] + values[1]) / 2d;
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
            if (values[0] > 0d)
            {
                values[0] = values[1];
            }
            else
            {
                values[0] = values[2];
            }
            break;
        case 7:
            values[0] = System.Math.Sqrt(values[0] * values[0] + values[1] * values[1] + values[2] * values[2]);
            break;
        // Cases 8 to 10 use angles scaled by 65536 through the AngleMath helpers; case 14 scales
        // the difference b-c by the same factor.
        case 8:
            values[0] = AngleMath.nbl(System.Math.Atan2(values[1], values[0])) * 65536d;
            break;
        case 9:
            values[0] *= System.Math.Sin(AngleMath.nbk(values[1]) / 65536d);
            break;
        case 10:
            values[0] *= System.Math.Cos(AngleMath.nbk(values[1]) / 65536d);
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
            values[0] += (values[1] - values[2]) * 65536d;
            break;
        // Computes c·sqrt(1-(a/b)²); a=5, b=10, c=8 gives about 6.93. A zero b leaves a unchanged.
        case 15:
            if (values[1] != 0d)
            {
                values[0] /= values[1];
                values[0] = values[2] * System.Math.Sqrt(1d - values[0] * values[0]);
            }
            break;
        case 16:
            // b is used directly as radians here.
            values[0] *= System.Math.Tan(values[1]);
            break;
        // A zero c gives the hypotenuse of a and b. Otherwise a zero a is replaced by b, and the
        // result is sqrt(c²-a²).
        case 128:
            if (values[2] == 0d)
            {
                values[0] = System.Math.Sqrt(values[0] * values[0] + values[1] * values[1]);
            }
            else
            {
                if (values[0] == 0d)
                {
                    values[0] = values[1];
                }
                values[0] = System.Math.Sqrt(values[2] * values[2] - values[0] * values[0]);
            }
            break;
        case 129:
            // Multiplying by π/1800 treats c as tenths of a degree. Cases 129 and 130 then rotate
            // (a, b) about the grid centre (10800, 10800); 129 returns x and 130 returns y. For
            // c=900 (90°), 129 returns b and 130 returns 21600-a.
            values[2] *= 0.0017453292519943296;
            values[0] = 10800d + System.Math.Cos(values[2]) * (values[0] - 10800d) + System.Math.Sin(values[2]) * (values[1] - 10800d);
            break;
        case 130:
            values[2] *= 0.0017453292519943296;
            values[0] = 10800d - System.Math.Sin(values[2]) * (values[0] - 10800d) + System.Math.Cos(values[2]) * (values[1] - 10800d);
            break;
    }
    return (float)values[0];
}
}
