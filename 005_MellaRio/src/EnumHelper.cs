/*
 * Converts between enum values and their text forms. Descriptions come from DescriptionAttribute,
 * or from the member name when a member has none. The generic parser tries descriptions first and
 * then member names. The two GradientType helpers map a fixed set of names by hand and fall back
 * to Rect.
 */
using MellaRio.Core.Spreadsheet.Shapes;
using System;

internal sealed partial class EnumHelper
{
    private EnumHelper()
    {
    }

    internal static string GetDescription(System.Enum value)
    {
        // Looks up the field whose name is the value's ToString() result and reads its
        // DescriptionAttribute.
        System.ComponentModel.DescriptionAttribute[] array = (System.ComponentModel.DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), inherit: false);
        if (array.Length != 0)
        {
            return array[0].Description;
        }

        return value.ToString();
    }

    internal static object ParseEnum(System.Type enumType, string text)
    {
        return ParseEnumByDescription(enumType, text, ignoreCase: false);
    }

    internal static object ParseEnumByDescription(System.Type enumType, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            text = text.ToLower();
        }

        foreach (System.Enum value in System.Enum.GetValues(enumType))
        {
            string description = GetDescription(value);
            if (ignoreCase)
            {
                description = description.ToLower();
            }

            if (description == text)
            {
                return value;
            }
        }

        // Runs when no description matched, so member names are still accepted with the same case
        // rule.
        return System.Enum.Parse(enumType, text, ignoreCase);
    }

    internal static GradientType ParseGradientType(string text, bool ignoreCase)
    {
        if (ignoreCase && text != null)
        {
            text = text.ToLower();
        }

        // Texts are compared with lowercase names, and unmatched or null text falls to Rect.
        if ("Circle".ToLower().Equals(text))
        {
            return GradientType.Circle;
        }

        if ("Liniar".ToLower().Equals(text))
        {
            return GradientType.Liniar;
        }

        if ("Shape".ToLower().Equals(text))
        {
            return GradientType.Shape;
        }

        return GradientType.Rect;
    }

    internal static string GradientTypeToString(GradientType gradientType)
    {
        if (GradientType.Circle == gradientType)
        {
            return "Circle";
        }

        if (GradientType.Liniar == gradientType)
        {
            return "Liniar";
        }

        if (GradientType.Shape == gradientType)
        {
            return "Shape";
        }

        // Any value other than the three named ones maps to "Rect", which ParseGradientType also
        // returns by default.
        return "Rect";
    }
}
