/// <summary>
/// Holds a ushort index, an options value that starts at 1, and a width. The one-argument
/// constructor sets width to n*1024+1024, so n=2 gives 3072.
/// </summary>
internal class XfEntry
{
  private int options;

  private int width;

  private ushort xfIndex;

  internal XfEntry(int n)
  {
    this.xfIndex = (ushort) n;
    this.options = 1;
    this.width = n * 1024 + 1024;
  }

  internal XfEntry(int n, int nMaxTimes)
  {
    this.xfIndex = (ushort) n;
    this.options = 1;
    this.width = nMaxTimes;
  }

  internal void CopyFrom(XfEntry other)
  {
    this.xfIndex = other.xfIndex;
    this.width = other.width;
    this.options = other.options;
  }

  internal ushort XfIndex
  {
    get { return this.xfIndex; }
    set { this.xfIndex = value; }
  }

  internal int Options
  {
    get { return this.options; }
    set { this.options = value; }
  }

  internal int Width
  {
    get { return this.width; }
    set { this.width = value; }
  }

  internal void ShiftBy(ReferenceUpdater updater, int delta)
  {
    this.options = this.options + delta;
    this.width = this.width + delta;
    // Width takes the updater's result unless that result is -1; options keeps the value with
    // delta added.
    int newWidth = updater.ᜄ().ᜀ((int) this.xfIndex, delta);
    if (newWidth != -1)
      this.width = newWidth;
  }

  internal int GetSize() => 8;
}
