/*
 * Converts enum values to display text from their DescriptionAttribute and back again. Parsing
 * first matches the text against each value's description, then falls back to Enum.Parse.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

internal sealed partial class EnumHelper
{
    /// <summary>
    /// The private constructor stops instances being created outside the class, so members are
    /// called statically.
    /// </summary>
    private EnumHelper()
    {
    }

    internal static string GetDescription(Enum value)
    {
        FieldInfo field = value.GetType().GetField(value.ToString());
        DescriptionAttribute[] attributeArray = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
        // Without a description, the member name from ToString is the display text.
        if (attributeArray.Length > 0)
        {
            return attributeArray[0].Description;
        }
        return value.ToString();
    }

    internal static object ParseEnum(Type enumType, string text)
    {
        return ParseEnumValue(enumType, text, false);
    }

    internal static object ParseEnumValue(Type enumType, string text, bool ignoreCase)
    {
        if (ignoreCase)
        {
            // Both sides are lowercased with the current culture, so the equality test below
            // ignores case.
            text = text.ToLower();
        }
        IEnumerator enumerator = Enum.GetValues(enumType).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Enum current = (Enum)enumerator.Current;
                string description = GetDescription(current);
                if (ignoreCase)
                {
                    description = description.ToLower();
                }
                // When descriptions repeat, the first value in Enum.GetValues order wins.
                if (description == text)
                {
                    return current;
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Reached only when no description matches, so plain member names or numeric strings still
        // parse; Enum.Parse throws if the text fits neither.
        return Enum.Parse(enumType, text, ignoreCase);
    }
}
