/*
 * Static helpers that reach services through an IVisitor or through context.yvj(). The read
 * methods check a CacheStore, then fall back to a DateTextParser and its date check. The separator
 * methods swap the nyn() separators with '.' and ',' only while ajgy() is false.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal partial class CacheLookup
{
	/// <summary>
	/// A non-null aclz hit returns store.acma(), not the found value. On a miss, the parser's value
	/// is cast to DateTime, so any other type throws. GetResultBuilder is returned unless atxt
	/// against nyk() is negative, and a NaN result also passes.
	/// </summary>
	public static SessionState2 ReadCachedItem(string key, IVisitor visitor)
	{
		CacheStore store = visitor.nyp();
		object value = store.aclz(key);
		if (value != null)
		{
			return store.acma();
		}
		DateTextParser parser = visitor.nyq();
		value = parser.__n5feceb66ffc86f38d952786c(key);
		if (value == null)
		{
			return null;
		}
		if (!(DateConverter3.atxt((DateTime)value, visitor.nyk()) < 0.0))
		{
			return parser.GetResultBuilder();
		}
		return null;
	}

	/// <summary>
	/// Same steps as ReadCachedItem, with the services taken from context.yvj() and the comparison
	/// date from yuc().
	/// </summary>
	public static SessionState2 ReadCachedItemForRequest(string key, CalculationContext context)
	{
		CacheStore store = context.yvj().nyp();
		object value = store.aclz(key);
		if (value != null)
		{
			return store.acma();
		}
		DateTextParser parser = context.yvj().nyq();
		value = parser.__n5feceb66ffc86f38d952786c(key);
		if (value == null)
		{
			return null;
		}
		if (!(DateConverter3.atxt((DateTime)value, context.yuc()) < 0.0))
		{
			return parser.GetResultBuilder();
		}
		return null;
	}

	public static CellWriter ResolveSetting(object value, string name, CalculationContext context)
	{
		return context.yvj().nyh(name, value, false);
	}

	public static CellWriter ResolveSettingById(object value, int id, CalculationContext context)
	{
		return context.yvj().nyh(id, value);
	}

	internal static string EncodeSeparators(string text, CalculationContext context)
	{
		if (!context.yvj().nyn().ajgy())
		{
			char decimalSeparator = context.yvj().nyn().ajgo();
			char listSeparator = context.yvj().nyn().ajgp();
			char[] array = text.ToCharArray();
			bool changed = false;
			int i = 0;
			while (i < array.Length)
			{
				// The decimal separator is tested first, so if both locale separators are the same
				// character, every match becomes '.'.
				if (array[i] == decimalSeparator)
				{
					array[i] = '.';
					changed = true;
					i++;
				}
				else if (array[i] == listSeparator)
				{
					array[i] = ',';
					changed = true;
					i++;
				}
				else
				{
					// gdm gives the next index to test, and the loop only ends if it moves past i.
					i = BufferHelper.gdm(array, i, array.Length);
				}
			}
			// Unchanged input is returned as the same string, with no copy.
			if (changed)
			{
				return new string(array);
			}
		}
		return text;
	}

	internal static bool IsFlagEnabled(CalculationContext context)
	{
		return context.yvj().nyn().ajgy();
	}

	/// <summary>
	/// Maps '.' and ',' back to the locale separators when ajgy() is false.
	/// </summary>
	internal static string DecodeSeparators(string text, CalculationContext context)
	{
		if (!context.yvj().nyn().ajgy())
		{
			char decimalSeparator = context.yvj().nyn().ajgo();
			char listSeparator = context.yvj().nyn().ajgp();
			char[] array = text.ToCharArray();
			bool changed = false;
			int i = 0;
			while (i < array.Length)
			{
				// Each character is rewritten once, so a '.' turned into a ',' decimal separator
				// is not then read as a list separator. With decimal ',' and list ';', "1.5,2"
				// becomes "1,5;2".
				if (array[i] == '.')
				{
					array[i] = decimalSeparator;
					changed = true;
					i++;
				}
				else if (array[i] == ',')
				{
					array[i] = listSeparator;
					changed = true;
					i++;
				}
				else
				{
					i = BufferHelper.gdm(array, i, array.Length);
				}
			}
			if (changed)
			{
				return new string(array);
			}
		}
		return text;
	}
}
