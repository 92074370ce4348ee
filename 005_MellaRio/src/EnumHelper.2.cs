/*
 * Converts enum values to and from display text, preferring each member's DescriptionAttribute
 * over its name.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using Spire.License;
using Spire.License.Exceptions;
internal sealed partial class EnumHelper
{
    private EnumHelper()
    {
    }
    /// <summary>
    /// value must be a single named member, because its ToString text is used to look up the field;
    /// without a Description the name itself is returned.
    /// </summary>
    internal static string GetDescription(System.Enum value)
    {
        FieldInfo field = value.GetType().GetField(value.ToString());
        DescriptionAttribute[] attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
        if (attributes.Length > 0)
        {
            return attributes[0].Description;
        }
        return value.ToString();
    }
    internal static object ParseEnum(Type enumType, string value)
    {
        return FindEnumValue(enumType, value, false);
    }
    /// <summary>
    /// The first member in GetValues order whose description matches wins, with both sides
    /// lowercased when ignoreCase is set; otherwise Enum.Parse tries names and numbers and throws
    /// ArgumentException when nothing matches.
    /// </summary>
    internal static object FindEnumValue(Type enumType, string value, bool ignoreCase)
    {
        if (ignoreCase)
        {
            value = value.ToLower();
        }
        foreach (System.Enum item in System.Enum.GetValues(enumType))
        {
            string description = GetDescription(item);
            if (ignoreCase)
            {
                description = description.ToLower();
            }
            if (description == value)
            {
                return item;
            }
        }
        return System.Enum.Parse(enumType, value, ignoreCase);
    }
}
