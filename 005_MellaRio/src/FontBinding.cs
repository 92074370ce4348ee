/*
 * Keeps a base FontDescriptor built at construction and a requested name, size and style stored by
 * SetFont. RebuildFont compares the request with tdb and with any current tdc, then either keeps
 * what it has or builds a new tdc and calls tdf. NeedsRefresh returns anmf, which SetFont clears
 * and RebuildFont sets again when no name is requested or tdb already matches the request.
 */
using System.Drawing;

internal partial class FontBinding : ControlBase
{
  internal FontBinding(string fontName, int size, FontStyle style, bool baseFlag)
    : base(baseFlag)
  {
    this.anmf = true;
    this.tdb = new FontDescriptor(fontName, size, style, true, (FontDescriptor) null);
    this.__n4b227777d4dd1fc61c6f884f();
  }

  internal void SetFont(string fontName, int size, FontStyle style)
  {
    this.anmg = true;
    this.anmf = false;
    this.anmh = fontName;
    this.anmi = size;
    this.anmj = style;
  }

  protected override bool NeedsRefresh()
  {
    return this.anmf;
  }

  protected override void OnInitialize()
  {
  }

  protected override void RebuildFont()
  {
    // With no name requested yet, nothing is rebuilt.
    if (this.anmh == null)
    {
      this.anmf = true;
      return;
    }
    if (this.tdb.jqw(this.anmh, this.anmj))
    {
      if (this.tdb.jqw() == this.anmi)
      {
        this.anmf = true;
        return;
      }
      if (this.tdc != null && this.tdc.jqw(this.anmh, this.anmj))
      {
        if (this.tdc.jqw() == this.anmi)
          return;
        if (this.tdc.jqz() != null)
        {
          this.tdc = new FontDescriptor(this.anmh, this.anmi, this.anmj, this.tdc.jqz());
          this.tdf();
          return;
        }
      }
    }
    this.tdc = new FontDescriptor(this.anmh, this.anmi, this.anmj, this.tdb.jqz());
    this.tdf();
  }

  public override double __n4e07408562bedb8b60ce05c1()
  {
    return this.anmk;
  }

  public void SetSize(double size)
  {
    this.anmk = size;
  }
}
