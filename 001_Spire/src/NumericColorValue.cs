/*
 * Holds an attribute value made of three space-separated parts: a number, a unit and a color. Load
 * reads the raw text from an element, or a fixed fallback string when the element is null. It
 * splits the text on spaces and parses the number with the invariant culture. Save writes the
 * three parts back through a format string, but only when the number is not NaN and both texts are
 * non-empty. Color text is parsed as hex on read and rebuilt from R, G and B on write.
 */
using Spire.Presentation.Collections;
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;

internal class NumericColorValue
{
    protected string RawText;
    /// <summary>
    /// A NaN here makes Save write nothing; the parameterless constructor leaves it at 0.
    /// </summary>
    protected double NumberValue;
    protected string UnitText;
    protected string ColorText;

    public NumericColorValue()
    {
    }

    public NumericColorValue(PresentationXmlElement2 A_0, string A_1, string A_2)
    {
        // A null element leaves every field at its default instead of loading the fallback text.
        if (A_0 != null)
        {
            this.Load(A_0, A_1, A_2);
        }
    }

    internal void Load(PresentationXmlElement2 A_0, string A_1, string A_2)
    {
        if (A_0 == null)
        {
            this.RawText = AnimationEffectCollection.b("", 7);
        }
        else
        {
            this.RawText = A_0.GetStringAttribute(A_1, A_2, AnimationEffectCollection.b("", 7));
        }
        // Parts [0], [1] and [2] become the number, unit and color text; any further parts are
        // ignored.
        string[] strArray = this.RawText.Split(new char[] { ' ' });
        // The invariant culture makes '.' the decimal separator whatever the thread culture, so
        // "1.5" parses as 1.5.
        this.NumberValue = double.Parse(strArray[0], CultureInfo.InvariantCulture);
        this.UnitText = strArray[1];
        this.ColorText = strArray[2];
    }

    internal void Save(PresentationXmlElement2 A_0, string A_1, string A_2)
    {
        if (!double.IsNaN(this.NumberValue) && ((this.UnitText != "") && (this.ColorText != "")))
        {
            // The number is printed with the invariant culture so that Load's parse reads it back
            // unchanged.
            string str = string.Format(AnimationEffectCollection.b("", 6), this.NumberValue.ToString(CultureInfo.InvariantCulture), this.UnitText, this.ColorText);
            A_0.SetAttribute(A_1, A_2, str);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double GetNumber()
    {
        return this.NumberValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetNumber(double value)
    {
        this.NumberValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetUnit()
    {
        return this.UnitText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetUnit(string value)
    {
        this.UnitText = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Color GetColor()
    {
        return ParseHexColor(this.ColorText);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColor(Color value)
    {
        this.ColorText = ToHexColor(value);
    }

    private static Color ParseHexColor(string A_0)
    {
        int num;
        int num2;
        int num3;
        if (A_0.IndexOf('#') != -1)
        {
            A_0 = A_0.Replace(AnimationEffectCollection.b("", 11), "");
        }
        // The three-digit form doubles each digit: "f80" becomes ff, 88 and 00, giving R 255, G
        // 136, B 0.
        if (A_0.Length == 3)
        {
            num = int.Parse(A_0[0].ToString() + A_0[0].ToString(), NumberStyles.AllowHexSpecifier);
            num2 = int.Parse(A_0[1].ToString() + A_0[1].ToString(), NumberStyles.AllowHexSpecifier);
            num3 = int.Parse(A_0[2].ToString() + A_0[2].ToString(), NumberStyles.AllowHexSpecifier);
            return Color.FromArgb(num, num2, num3);
        }
        // Any length other than 3 or 6 gives black instead of parsing.
        if (A_0.Length != 6)
        {
            return Color.FromArgb(0, 0, 0);
        }
        // The six-digit form reads pairs: "ff8000" gives R 255, G 128, B 0.
        num = int.Parse(A_0.Substring(0, 2), NumberStyles.AllowHexSpecifier);
        num2 = int.Parse(A_0.Substring(2, 2), NumberStyles.AllowHexSpecifier);
        num3 = int.Parse(A_0.Substring(4, 2), NumberStyles.AllowHexSpecifier);
        return Color.FromArgb(num, num2, num3);
    }

    private static string ToHexColor(Color A_0)
    {
        // Alpha is dropped; only R, G and B are encoded.
        int r = A_0.R;
        int g= A_0.G;
        int b= A_0.B;
        // Convert.ToString with base 16 gives lowercase digits without padding, so 10 becomes "a"
        // and gets the prefix below.
        string str = Convert.ToString(r, 0x10);
        string str2 = Convert.ToString(g, 0x10);
        string str3 = Convert.ToString(b, 0x10);
        if (str.Length == 1)
        {
            str = AnimationEffectCollection.b("", 4) + str;
        }
        if (str2.Length == 1)
        {
            str2 = AnimationEffectCollection.b("", 4) + str2;
        }
        if (str3.Length == 1)
        {
            str3 = AnimationEffectCollection.b("", 4) + str3;
        }
        return (AnimationEffectCollection.b("", 4) + str + str2 + str3);
    }
}
