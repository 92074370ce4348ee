/*
 * Formats an int with Devanagari digits and left-pads it with the zero digit up to a minimum width
 * taken from the format string's leading ASCII digits.
 */
using System.Text;

#pragma warning disable 1591

internal class DevanagariNumerals : FieldFormatter
	{
		public static readonly DevanagariNumerals Instance = new DevanagariNumerals();

		private static readonly char[] digits =
		{
			'०', '१', '२', '३', '४', '५', '६', '७', '८', '९'
		};

		/// <summary>Formats the number with Devanagari digits.</summary>
		/// <param name="A_0">The format string; its leading digits give the minimum width.</param>
		/// <param name="A_1">The int value.</param>
		/// <returns>The formatted string.</returns>
		string FieldFormatter.__n5feceb66ffc86f38d952786c(string format, int value) { return Format(format, value); }

		public string Format(string A_0, int A_1)
		{
			var result = new StringBuilder();
			// Digits come out least significant first, so the buffer is reversed below. Zero or a
			// negative value appends nothing here and is left to the padding.
			while (A_1 > 0)
			{
				result.Append(digits[A_1 % 10]);
				A_1 /= 10;
			}

			int half = result.Length/2;
			for (int i = 0; i < half; i++)
			{
				char swap = result[i];
				result[i] = result[result.Length - 1 - i];
				result[result.Length - 1 - i] = swap;
			}
            // Width defaults to 1, so a value of 0 prints as a single zero digit. For format "3"
            // and value 42 the result is "०४२".
            int width = 1;
		    if (A_0 != null)
		    {
		        int length = 0;
		        while (length < A_0.Length && A_0[length] >= '0' && A_0[length] <= '9')
		            length++;
		        if (length > 0)
		            width = int.Parse(A_0.Substring(0, length));
		    }

		    if (width > result.Length)
		    {
		        result.Insert(0, new string(digits[0], width - result.Length));
		    }
		    return result.ToString();
		}
	}
