internal partial class ArrayHelper2
{
  private ArrayHelper2()
  {
  }

  /// <summary>
  /// Checks lengths first, then stops at the first element that differs.
  /// </summary>
  public static bool ArraysEqual(char[] first, char[] second)
  {
    int index = 0;
    if (first.Length != second.Length)
      return false;
    while (index < first.Length)
    {
      if ((int) first[index] != (int) second[index])
        return false;
      ++index;
    }
    return true;
  }

  public static bool ArraysEqual(byte[] first, byte[] second)
  {
    int index = 0;
    if (first.Length != second.Length)
      return false;
    while (index < first.Length)
    {
      if ((int) first[index] != (int) second[index])
        return false;
      ++index;
    }
    return true;
  }

  /// <summary>
  /// Each float is widened to double before comparing, so NaN never equals itself and arrays
  /// holding NaN compare as unequal.
  /// </summary>
  public static bool ArraysEqual(float[] first, float[] second)
  {
    int index = 0;
    if (first.Length != second.Length)
      return false;
    while (index < first.Length)
    {
      if ((double) first[index] != (double) second[index])
        return false;
      ++index;
    }
    return true;
  }

  public static string ToHexString(byte[] bytes) => ArrayHelper2.ToHexString(bytes, 0, bytes.Length);

  /// <summary>
  /// Writes each byte as "0x" and two uppercase hex digits with no separator, so {0x0A, 0xFF} gives
  /// "0x0A0xFF".
  /// </summary>
  public static string ToHexString(byte[] bytes, int offset, int count)
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    while (count > 0)
    {
      stringBuilder.AppendFormat("0x{0:X2}", (object) bytes[offset]);
      ++offset;
      --count;
    }
    return stringBuilder.ToString();
  }

  /// <summary>
  /// Returns the index of value in the sorted range, or else the bitwise complement of the
  /// insertion point, which is negative: for {1,3,5} and 4, low goes to 2, high drops to 1, and ~2
  /// gives -3.
  /// </summary>
  public static int BinarySearch(int[] array, int index, int length, int value)
  {
    int low = index;
    int high = index + length - 1;
    while (low <= high)
    {
      int middle = low + high >> 1;
      int current = array[middle];
      if (current == value)
        return middle;
      if (current < value)
        low = middle + 1;
      else
        high = middle - 1;
    }
    return ~low;
  }

  /// <summary>
  /// Sets buffer[offset] through buffer[offset + count - 1], and writes nothing when count is zero
  /// or negative.
  /// </summary>
  public static void Fill(byte[] buffer, byte value, int offset, int count)
  {
    int num1 = 0;
    for (int index = 0; index < count; ++index)
    {
      buffer[num1 + offset] = value;
      ++num1;
    }
  }

  /// <summary>
  /// Only the first count elements are read, so an array shorter than count throws
  /// IndexOutOfRangeException.
  /// </summary>
  public static bool ArrayPrefixEquals(byte[] first, byte[] second, int count)
  {
    for (int index = 0; index < count; ++index)
    {
      if ((int) first[index] != (int) second[index])
        return false;
    }
    return true;
  }

  public static void Swap(ref byte first, ref byte second)
  {
    byte num = first;
    first = second;
    second = num;
  }
}
