/*
 * Supplies names by code. Each method passes an empty string and a fixed number to
 * RecordTableEnumerator.b and returns its result. NullName returns null.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class TableNameProvider : ElementNameProvider
{
  public string NameForCode3()
  {
    // Only this number differs between the NameForCode methods.
    int length = 3;
    return RecordTableEnumerator.b("", length);
  }

  public string NameForCode0()
  {
    int length1 = 0;
    return RecordTableEnumerator.b("", length1);
  }

  public string NameForCode10()
  {
    int length1 = 10;
    return RecordTableEnumerator.b("", length1);
  }

  public string NameForCode8()
  {
    int length1 = 8;
    return RecordTableEnumerator.b("", length1);
  }

  public string NameForCode15()
  {
    int length1 = 15;
    return RecordTableEnumerator.b("", length1);
  }

  public string NameForCode6()
  {
    int length1 = 6;
    return RecordTableEnumerator.b("", length1);
  }

  public string NameForCode2()
  {
    int length1 = 2;
    return RecordTableEnumerator.b("", length1);
  }

  public string NullName()
  {
    // Gives null rather than an empty string.
    return (string) null;
  }
}
