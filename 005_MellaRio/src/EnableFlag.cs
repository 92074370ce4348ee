/// <summary>
/// Holds a bool flag, false by default, which Enable sets true.
/// </summary>
internal class EnableFlag
{
  internal bool IsEnabled;

    public void Enable()
  {
    this.IsEnabled = true;
  }
}
