/*
 * Holds a twelve-slot palette of opaque theme colors and derives color series from it. The
 * constructor fills every slot from the fixed defaults in GetDefaultColor, and CopyOpaqueColors
 * can later overwrite slots from a caller's array. Named lookups go through GetColorIndex into
 * that array. GenerateColorScheme picks base colors from the accent or dark slots by style, then
 * BuildShades spreads them across the requested count with TintColor and ShadeColor, which do
 * their arithmetic on linear-light sRGB values.
 */
using System;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
internal class ThemePalette
{
    #region Fields
    /// <summary>
    /// Always exactly twelve entries once constructed; indexes match GetColorIndex and the slot
    /// properties.
    /// </summary>
    private Color[] themeColors;
    #endregion
    #region Constructors

    public ThemePalette()
    {
        InitializeColors();
    }

    #endregion

    #region Methods

    private void InitializeColors()
    {
        themeColors = new Color[12];

        for (int i = 0; i < themeColors.Length; i++)
        {
            themeColors[i] = GetDefaultColor(i);
        }
    }

    /// <summary>
    /// Indexes outside 0 to 11 fall to the default case and still return an opaque color rather
    /// than throwing.
    /// </summary>
    private Color GetDefaultColor(int index)
    {
        switch (index)
        {
            case 0:
                return ParseHexColor("FFCC00");

            case 1:
                return ParseHexColor("FF9900");

            case 2:
                return ParseHexColor("3366FF");

            case 3:
                return ParseHexColor("969696");

            case 4:
                return ParseHexColor("00FF00");

            case 5:
                return ParseHexColor("008080");

            case 6:
                return ParseHexColor("00FF00");

            case 7:
                return ParseHexColor("0000FF");

            case 8:
                return ParseHexColor("177245");

            case 9:
                return ParseHexColor("FFFF00");

            case 10:
                return ParseHexColor("FF8080");

            case 11:
                return ParseHexColor("FF00FF");

            default:
                return ParseHexColor("000000");
        }
    }

    /// <summary>
    /// Expects six hex digits with no prefix, otherwise int.Parse throws; FromArgb(int) reads the
    /// top byte as alpha, which is zero here, so the second FromArgb forces alpha to 255.
    /// </summary>
    private static Color ParseHexColor(string hex)
    {
        int intColor = int.Parse(hex, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
        
        Color objColor = Color.FromArgb(intColor);

        objColor = Color.FromArgb(255, objColor);

        return objColor;
    }

    /// <summary>
    /// A null or empty array leaves the palette unchanged; entries past twelve are ignored, and
    /// when fewer than twelve are given the remaining slots are reset to defaults rather than kept.
    /// </summary>
    public void CopyOpaqueColors(Color[] colors)
    {
        if (null == colors)
        {
            return;
        }

        if (colors.Length == 0)
        {
            return;
        }

        int i;
        for (i = 0; i < colors.Length && i < themeColors.Length; i++)
        {
            // Entries for which ColorUtil.aexx is true are replaced by that slot's default; all
            // others keep their RGB and get alpha 255.
            if (ColorUtil.aexx(colors[i]))
            {
                themeColors[i] = GetDefaultColor(i);
            }
            else
            {
                themeColors[i] = Color.FromArgb(0xff, colors[i].R, colors[i].G, colors[i].B);
            }
        }

        // Continues from where the copy loop stopped, so only slots the input did not reach are
        // reset.
        for (; i < themeColors.Length; i++)
        {
            themeColors[i] = GetDefaultColor(i);
        }
    }

    internal Color GetNamedColor(string name)
    {
        int intColorIndex = GetColorIndex(name);

        return themeColors[intColorIndex];
    }

    /// <summary>
    /// The dk and lt names are aliases of tx and bg slots (dk1 and tx1 share slot 1), and any
    /// unknown or null name maps to slot 11 instead of failing.
    /// </summary>
    private int GetColorIndex(string name)
    {
        switch (name)
        {
            case "bg1":
                return 0;

            case "tx1":
                return 1;

            case "bg2":
                return 2;

            case "tx2":
                return 3;

            case "accent1":
                return 4;

            case "accent2":
                return 5;

            case "accent3":
                return 6;

            case "accent4":
                return 7;

            case "accent5":
                return 8;

            case "accent6":
                return 9;

            case "hlink":
                return 10;

            case "folHlink":
                return 11;

            case "dk1":
                return 1;

            case "lt1":
                return 0;

            case "dk2":
                return 3;

            case "lt2":
                return 2;

            default:
                break;
        }

        return 11;
    }

    /// <summary>
    /// Returns null when count is zero or negative. A negative style gives a negative remainder,
    /// which reaches the default case, and BuildShades then returns null for that group.
    /// </summary>
    public Color[] GenerateColorScheme(int style, int count)
    {
        Color[] objColorReturn;

        if (count <= 0)
        {
            return null;
        }

        Color[] objBaseColor = new Color[6];

        for (int i = 1; i <= 6; i++)
        {
            objBaseColor[i - 1] = GetNamedColor("accent" + i);
        }

        int intGroup = style % 8;

        switch (intGroup)
        {
            case 0:
                objColorReturn = BuildShades(new Color[] { objBaseColor[5] }, intGroup, count);
                break;

            case 1:
                // Group 1 ignores the accents and derives six bases from dk1 by shading with fixed
                // factors; style 41 uses a different factor list.
                Color chosenColor = GetNamedColor("dk1");
                double[] arrayLum;

                if (style == 41)
                {
                    arrayLum = new double[] { 0.05, 0.55, 0.78, 0.15, 0.7, 0.3 };

                    for (int i = 0; i < 6; i++)
                    {
                        objBaseColor[i] = ShadeColor(chosenColor, arrayLum[i]);
                    }

                    // This path returns the BuildShades result directly instead of falling through
                    // to MakeOpaque.
                    return BuildShades(objBaseColor, intGroup, count);
                }

                arrayLum = new double[] { 0.88, 0.55, 0.78, 0.92, 0.7, 0.3 };

                for (int i = 0; i < 6; i++)
                {
                    objBaseColor[i] = ShadeColor(chosenColor, arrayLum[i]);
                }

                objColorReturn = BuildShades(objBaseColor, intGroup, count);
                break;
            case 2:

                objColorReturn = BuildShades(objBaseColor, intGroup, count);
                break;

            case 3:
                // Groups 3 to 7 each use one accent, accent1 through accent5, while group 0 uses
                // accent6.
                objColorReturn = new Color[] { objBaseColor[0] };
                objColorReturn = BuildShades(objColorReturn, intGroup, count);
                break;

            case 4:
                objColorReturn = new Color[] { objBaseColor[1] };
                objColorReturn = BuildShades(objColorReturn, intGroup, count);
                break;

            case 5:
                objColorReturn = new Color[] { objBaseColor[2] };
                objColorReturn = BuildShades(objColorReturn, intGroup, count);
                break;

            case 6:
                objColorReturn = new Color[] { objBaseColor[3] };
                objColorReturn = BuildShades(objColorReturn, intGroup, count);
                break;

            case 7:
                objColorReturn = new Color[] { objBaseColor[4] };
                objColorReturn = BuildShades(objColorReturn, intGroup, count);
                break;

            default:
                objColorReturn = BuildShades(objBaseColor, intGroup, count);
                break;
        }

        MakeOpaque(objColorReturn);

        return objColorReturn;
    }

    /// <summary>
    /// Group 1 or 2 needs six bases and group 0 or above 2 needs one; any other shape returns null.
    /// Each step's factor rises for tints in the first half and falls for shades after it. With one
    /// base and total 3: count is 3, half is 2, so tints at 0.65 and 1.00, then a shade at 0.65.
    /// </summary>
    private Color[] BuildShades(Color[] baseColors, int group, int total)
    {
        double dblLum;

        Color[] arrayReturn = new Color[total];

        #region Special cases

        int intNum;

        if ((group == 1 || group == 2) && baseColors.Length == 6)
        {
            // With six bases and fewer than six wanted, the bases are returned as they are,
            // without tinting.
            if (total < baseColors.Length)
            {
                for (intNum = 0; intNum < total; intNum++)
                {
                    arrayReturn[intNum] = baseColors[intNum];
                }

                return arrayReturn;
            }
        }
        else if (group == 0 || group > 2)
        {
            if (baseColors.Length != 1)
            {
                return null;
            }

            // Group 0 is left out here, so a single-color group 0 request still goes through the
            // loop and gets a tint at factor 1.00.
            if (group > 2 && total == 1)
            {
                arrayReturn[0] = baseColors[0];

                return arrayReturn;
            }
        }
        else
        {
            return null;
        }

        #endregion

        int count;

        // With six bases each step emits up to six colors, so count is the number of steps. For
        // total 8: count is 2, half is 1, six tints at 0.76 and then two shades at 0.77.
        if (baseColors.Length == 6)
        {
            count = (total / 6) + 1;
        }
        else
        {
            count = total;
        }

        // Rounds half of count up, so an odd count puts the middle step among the tints.
        int half = (int)(count / 2.0 + 0.5);

        int pos = 0;
        int step;

        // The pos check stops both loops once total colors are written, even partway through a
        // six-color step.
        for (step = 1; step <= half && pos < total; step++)
        {
            dblLum = Math.Floor(30 + 140.0 * step / (count + 1.0)) / 100.0;

            if (baseColors.Length == 6)
            {
                for (int inc = 0; inc < 6 && pos < total; inc++)
                {
                    arrayReturn[pos] = TintColor(baseColors[inc], dblLum);
                    pos++;
                }
            }
            else
            {
                arrayReturn[pos] = TintColor(baseColors[0], dblLum);
                pos++;
            }
        }

        for (; step <= count && pos < total; step++)
        {
            dblLum = Math.Ceiling(170 - 140.0 * step / (count + 1.0)) / 100.0;

            if (baseColors.Length == 6)
            {
                for (int inc = 0; inc < 6 && pos < total; inc++)
                {
                    arrayReturn[pos] = ShadeColor(baseColors[inc], dblLum);
                    pos++;
                }
            }
            else
            {
                arrayReturn[pos] = ShadeColor(baseColors[0], dblLum);
                pos++;
            }
        }

        return arrayReturn;
    }

    /// <summary>
    /// For a positive factor f each linear channel becomes c*f + (1-f), moving it toward full
    /// intensity as f shrinks; for example f 0.3 gives c*0.3 + 0.7. Otherwise the channel is
    /// multiplied by 2-f, and FromLinear clamps anything above 1. The result is fully opaque.
    /// </summary>
    internal Color ShadeColor(Color color, double factor)
    {
        double dblTemp;

        int[] arrayRGB = new int[]{ color.R,
                       color.G,
                       color.B};


        for (int i = 0; i < 3; i++)
        {
            dblTemp = ToLinear(arrayRGB[i]);

            if (factor > 0)
            {
                dblTemp = dblTemp * (1 - (1 - factor)) + (1 - factor);
            }
            else
            {
                dblTemp *= 1 + (1 - factor);
            }

            arrayRGB[i] = FromLinear(dblTemp);
        }

        return Color.FromArgb(arrayRGB[0], arrayRGB[1], arrayRGB[2]);
    }

    /// <summary>
    /// Scales each linear channel by factor and clamps to 0 to 1, so a factor of 1.0 gives back
    /// roughly the input and smaller factors darken it.
    /// </summary>
    internal Color TintColor(Color color, double factor)
    {
        int[] arrayRGB = new int[]{ color.R,
                       color.G,
                       color.B};


        double dblTemp;
        for (int i = 0; i < 3; i++)
        {
            dblTemp = ToLinear(arrayRGB[i]);

            dblTemp *= factor;

            if (dblTemp > 1.0)
            {
                dblTemp = 1.0;
            }
            else if (dblTemp < 0.0)
            {
                dblTemp = 0.0;
            }

            arrayRGB[i] = FromLinear(dblTemp);
        }


        return Color.FromArgb(arrayRGB[0], arrayRGB[1], arrayRGB[2]);
    }

    /// <summary>
    /// Converts an 8-bit sRGB channel to linear light using the standard sRGB curve, with a linear
    /// segment below 0.04045.
    /// </summary>
    private double ToLinear(int component)
    {
        double dblTemp = component / (double)255;

        double dblReturn;

        if (dblTemp > 1)
        {
            dblReturn = 1.0;
        }
        else if (dblTemp < 0)
        {
            dblReturn = 0.0;
        }
        else if (dblTemp <= 0.04045)
        {
            dblReturn = dblTemp / 12.92;
        }
        else
        {
            dblReturn = Math.Pow((dblTemp + 0.055) / 1.055, 2.4);
        }

        return dblReturn;
    }

    /// <summary>
    /// Inverse of ToLinear: clamps to 0 to 1, applies the sRGB encoding curve and rounds to 0 to
    /// 255 with midpoints away from zero.
    /// </summary>
    private int FromLinear(double value)
    {
        double dblTemp;

        if (value > 1.0)
        {
            dblTemp = 1.0;
        }
        else if (value < 0.0)
        {
            dblTemp = 0.0;
        }
        else if (value <= 0.0031308)
        {
            dblTemp = value * 12.92;
        }
        else
        {
            dblTemp = 1.055 * Math.Pow(value, 1 / (double)2.4) - 0.055;
        }

        return (int)Math.Round(dblTemp * (double)255, 0, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// Rewrites every entry with alpha 255 while keeping its RGB; a null array is ignored.
    /// </summary>
    private void MakeOpaque(Color[] colors)
    {
        if (null == colors)
        {
            return;
        }

        for (int intNum = 0; intNum < colors.Length; intNum++)
        {
            Color objTemp = colors[intNum];

            colors[intNum] = Color.FromArgb(0xff, objTemp);
        }
    }

    #endregion

    #region Properties
    /// <summary>
    /// Each Alt property returns the same slot as its partner, so the two always match.
    /// </summary>
    internal Color PrimaryColor
    {
        get
        {
            return themeColors[0];
        }
    }

    internal Color PrimaryColorAlt
    {
        get
        {
            return themeColors[0];
        }
    }

    internal Color SecondaryColor
    {
        get
        {
            return themeColors[1];
        } 
    }

    internal Color SecondaryColorAlt
    {
        get
        {
            return themeColors[1];
        }
    }

    internal Color TertiaryColor
    {
        get
        {
            return themeColors[2];
        }
    }

    internal Color TertiaryColorAlt
    {
        get
        {
            return themeColors[2];
        }
    }

    internal Color QuaternaryColor
    {
        get
        {
            return themeColors[3];
        } 
    }

    internal Color QuaternaryColorAlt
    {
        get
        {
            return themeColors[3];
        }
    }

    /// <summary>
    /// The ColorSlot properties expose slots 4 to 11 by index, which GetColorIndex maps to accent1
    /// through folHlink.
    /// </summary>
    internal Color ColorSlot4
    {
        get
        {
            return themeColors[4];
        }
    }

    internal Color ColorSlot5
    {
        get
        {
            return themeColors[5];
        }
    }

    internal Color ColorSlot6
    {
        get
        {
            return themeColors[6];
        }
    }

    internal Color ColorSlot7
    {
        get
        {
            return themeColors[7];
        }
    }

    internal Color ColorSlot8
    {
        get
        {
            return themeColors[8];
        }
    }

    internal Color ColorSlot9
    {
        get
        {
            return themeColors[9];
        }
    }

    internal Color ColorSlot10
    {
        get
        {
            return themeColors[10];
        }
    }

    internal Color ColorSlot11
    {
        get
        {
            return themeColors[11];
        }
    }
    #endregion
}
