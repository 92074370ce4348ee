internal partial class ValueConverter3
{
	/// <summary>
	/// Returns a numeric weight for the value's kind: 1.0 for null, Int32, Double, DateTime and any
	/// unlisted non-array type, 2.0 for strings, 4.0 for booleans, 16.0 for error values and 64.0
	/// for arrays.
	/// </summary>
	internal static object GetTypeWeight(object value)
	{
		if (value == null)
		{
			return 1.0;
		}
		if (value is ErrorValue)
		{
			return 16.0;
		}
		// Errors are tested before the type-code switch, and arrays after it, because neither kind
		// has a type code of its own among the listed cases.
		System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case System.TypeCode.Boolean:
			return 4.0;
		case System.TypeCode.Int32:
			return 1.0;
		case System.TypeCode.DateTime:
			return 1.0;
		case System.TypeCode.String:
			return 2.0;
		case System.TypeCode.Double:
			return 1.0;
		}
		if (value is System.Array)
		{
			return 64.0;
		}
		return 1.0;
	}

	/// <summary>
	/// Converts a scalar to a boxed double, returning error values unchanged; null and strings both
	/// become 0.0, true becomes 1.0, and arrays are turned into jagged rows by
	/// ConvertArrayToDoubles.
	/// </summary>
	internal static object ConvertToDouble(object value, bool date1904)
	{
		if (value == null)
		{
			return 0.0;
		}
		if (value is ErrorValue)
		{
			return value;
		}
		System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
		switch (typeCode)
		{
		case System.TypeCode.Boolean:
			if ((bool)value)
			{
				return 1.0;
			}
			return 0.0;
		case System.TypeCode.Int32:
			return (double)(int)value;
		case System.TypeCode.DateTime:
			// The date1904 flag is passed through so the date conversion can take the workbook's
			// date system into account.
			return DateConverter.avft((System.DateTime)value, date1904);
		case System.TypeCode.String:
			return 0.0;
		case System.TypeCode.Double:
			return value;
		}
		if (value is System.Array)
		{
			return ConvertArrayToDoubles((System.Array)value, date1904);
		}
		return 0.0;
	}

	/// <summary>
	/// Builds a jagged object array whose row count is the outer length and whose column count is
	/// taken from the first element alone.
	/// </summary>
	internal static object ConvertArrayToDoubles(System.Array values, bool date1904)
	{
		object value = values.GetValue(0);
		object[][] array = new object[values.Length][];
		// A nested first element means a two-dimensional input: every row gets that element's
		// length, and null rows are filled with 0.0. For example, {{1, true}, null} becomes {{1.0,
		// 1.0}, {0.0, 0.0}}.
		if (value is System.Array)
		{
			int length = ((System.Array)value).Length;
			for (int i = 0; i < values.Length; i++)
			{
				array[i] = new object[length];
				value = values.GetValue(i);
				if (value != null)
				{
					System.Array row = (System.Array)value;
					for (int j = 0; j < length; j++)
					{
						array[i][j] = ConvertToDouble(row.GetValue(j), date1904);
					}
				}
				else
				{
					for (int j = 0; j < length; j++)
					{
						array[i][j] = 0.0;
					}
				}
			}
		}
		else
		{
			// A flat input becomes a single column, so {2, "x"} yields {{2.0}, {0.0}}.
			for (int i = 0; i < values.Length; i++)
			{
				array[i] = new object[1] { ConvertToDouble(values.GetValue(i), date1904) };
			}
		}
		return array;
	}

	/// <summary>
	/// Maps each error value to a fixed number; any non-error input, or an unlisted error, gives
	/// ErrorValue.NA instead.
	/// </summary>
	internal static object GetValueKind(object value)
	{
		if (!(value is ErrorValue))
		{
			return ErrorValue.NA;
		}
		switch ((ErrorValue)value)
		{
		case ErrorValue.Div0:
			return 2.0;
		case ErrorValue.NA:
			return 7.0;
		case ErrorValue.Name:
			return 5.0;
		case ErrorValue.Null:
			return 1.0;
		case ErrorValue.Num:
			return 6.0;
		case ErrorValue.Ref:
			return 4.0;
		case ErrorValue.Value:
			return 3.0;
		default:
			return ErrorValue.NA;
		}
	}

	internal static object IsOddValue(object value, bool date1904)
	{
		// The result of amix is cast to double when it is not an error, and that double is
		// truncated toward zero before the parity test.
		value = ValueConverter.amix(value, date1904);
		if (!(value is ErrorValue))
		{
			int num = (int)(double)value;
			return num % 2 != 0;
		}
		return value;
	}

	internal static object IsEvenValue(object value, bool date1904)
	{
		value = ValueConverter.amix(value, date1904);
		if (!(value is ErrorValue))
		{
			int num = (int)(double)value;
			return num % 2 == 0;
		}
		return value;
	}

	/// <summary>
	/// Marks non-strings true and strings false, keeping the jagged shape; null outer rows stay
	/// null, null cells count as true, and a null input gives false.
	/// </summary>
	internal static object ToBoolArray(object value)
	{
		if (value != null)
		{
			if (!(value is System.Array))
			{
				if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.String)
				{
					return false;
				}
				return true;
			}
			System.Array array = (System.Array)value;
			object[][] array2 = new object[array.Length][];
			for (int i = 0; i < array.Length; i++)
			{
				if (array.GetValue(i) == null)
				{
					continue;
				}
				System.Array array3 = (System.Array)array.GetValue(i);
				array2[i] = new object[array3.Length];
				for (int j = 0; j < array3.Length; j++)
				{
					if (array3.GetValue(j) == null)
					{
						array2[i][j] = true;
						continue;
					}
					if (System.Type.GetTypeCode(array3.GetValue(j).GetType()) == System.TypeCode.String)
					{
						array2[i][j] = false;
					}
					else
					{
						array2[i][j] = true;
					}
				}
			}
			return array2;
		}
		return false;
	}

	/// <summary>
	/// Mirrors ToBoolArray with strings true and other values false, but a null input still gives
	/// false and null cells become false.
	/// </summary>
	internal static object ToInvertedBoolArray(object value)
	{
		if (value != null)
		{
			if (!(value is System.Array))
			{
				if (System.Type.GetTypeCode(value.GetType()) != System.TypeCode.String)
				{
					return false;
				}
				return true;
			}
			System.Array array = (System.Array)value;
			object[][] array2 = new object[array.Length][];
			for (int i = 0; i < array.Length; i++)
			{
				if (array.GetValue(i) == null)
				{
					continue;
				}
				System.Array array3 = (System.Array)array.GetValue(i);
				array2[i] = new object[array3.Length];
				for (int j = 0; j < array3.Length; j++)
				{
					if (array3.GetValue(j) == null)
					{
						array2[i][j] = false;
						continue;
					}
					if (System.Type.GetTypeCode(array3.GetValue(j).GetType()) == System.TypeCode.String)
					{
						array2[i][j] = true;
					}
					else
					{
						array2[i][j] = false;
					}
				}
			}
			return array2;
		}
		return false;
	}
}
