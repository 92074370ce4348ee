/*
 * Parses enum values by first matching each member's Description attribute text, and only then
 * falling back to the member name through Enum.Parse.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;

internal sealed partial class EnumHelper
{
	private EnumHelper()
	{
	}

	internal static string GetDescription(Enum value)
	{
		// The description is read from the enum field named by ToString, so members without a
		// DescriptionAttribute fall back to their name.
		FieldInfo field = value.GetType().GetField(value.ToString());
		DescriptionAttribute[] array = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), inherit: false);
		if (array.Length > 0)
		{
			return array[0].Description;
		}
		return value.ToString();
	}

	internal static object ParseEnum(Type enumType, string value)
	{
		return EnumHelper.ParseEnum(enumType, value, ignoreCase: false);
	}

	internal static object ParseEnum(Type enumType, string value, bool ignoreCase)
	{
		if (ignoreCase)
		{
			value = value.ToLower();
		}
		IEnumerator enumerator = Enum.GetValues(enumType).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Enum item = (Enum)enumerator.Current;
				string text = EnumHelper.GetDescription(item);
				if (ignoreCase)
				{
					text = text.ToLower();
				}
				if (text == value)
				{
					return item;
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
		// If no description matches, Enum.Parse tries names and numeric text and throws
		// ArgumentException if neither fits; with ignoreCase it receives the already-lowercased
		// value.
		return Enum.Parse(enumType, value, ignoreCase);
	}
}
