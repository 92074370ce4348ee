/*
 * Holds one color as a kind code plus a 24-bit value, with an optional list of modifier
 * extensions, and turns it into a System.Drawing Color or a workbook palette index. ResolveColor
 * is the hub: it looks the value up as a literal RGB, a theme slot or a palette slot, then applies
 * any extensions. ToBgr, ResolveArgb and the palette searches build on it. The comparison methods
 * come in exact complementary pairs (IsSameAs/IsDifferentFrom,
 * IsSameWithContext/IsDifferentWithContext). Tint is stored in one of two encodings chosen by the
 * lock bit.
 */
using System;
using System.Drawing;

internal class ColorSpec
{
  /// <summary>
  /// Low 24 bits hold a literal RGB value, a theme slot or a palette index, depending on Kind.
  /// SetColor keeps the top byte as it is.
  /// </summary>
  private uint colorValue;
  /// <summary>
  /// Low four bits are the kind code (0 None, 1 Rgb, 2 Theme, 3 Indexed, 4 System) and bit 0x10 is
  /// the lock bit. Each setter masks only its own bits, so the lock survives kind changes and the
  /// kind survives lock changes.
  /// </summary>
  private byte flags;
  private bool isAutomatic;
  /// <summary>
  /// A null list and an empty list are treated alike by ResolveColor and HasSameExtensions.
  /// </summary>
  private ExtensionCollection extensions;

  /// <summary>
  /// The kind code starts at 0, so a new instance reads as None and IsBasic.
  /// </summary>
  internal ColorSpec(bool locked)
  {
    this.IsLocked = locked;
  }

  /// <summary>
  /// None returns defaultIndex, and System and Indexed return the stored 24-bit value as is. Rgb
  /// and Theme are converted with ToBgr and matched exactly against palette entries; on a miss,
  /// found becomes false and defaultIndex is returned.
  /// </summary>
  internal int ReadColorIndex(
    Workbook2 book,
    int defaultIndex,
    out bool found)
  {
    found = true;
    switch (this.Kind)
    {
      case BorderSide2.None:
        return defaultIndex;
      case BorderSide2.System:
        return this.GetRgb();
      case BorderSide2.Indexed:
        return this.GetRgb();
      default:
        int bgr = this.ToBgr(book.GetWorkbook());
        IndexTable palette = book.GetPalette();
        // Slots 8 to 63 are searched before 0 to 7, so a color present in both ranges yields its
        // index from the upper range.
        for (int index = 8; index <= 63; ++index)
        {
          if (bgr == (int) palette.GetColors()[index])
            return index;
        }
        for (int index = 0; index < 8; ++index)
        {
          if (bgr == (int) palette.GetColors()[index])
            return index;
        }
        found = false;
        return defaultIndex;
    }
  }

  /// <summary>
  /// Same lookup as ReadColorIndex, except a miss appends the color to the palette and returns
  /// AddColor's result instead of a default.
  /// </summary>
  internal int ReadIndexedColor(
    Workbook2 book,
    int defaultIndex,
    out bool found)
  {
    found = true;
    switch (this.Kind)
    {
      case BorderSide2.None:
        return defaultIndex;
      case BorderSide2.System:
        return this.GetRgb();
      case BorderSide2.Indexed:
        return this.GetRgb();
      default:
        int bgr = this.ToBgr(book.GetWorkbook());
        IndexTable palette = book.GetPalette();
        for (int index = 8; index <= 63; ++index)
        {
          if (bgr == (int) palette.GetColors()[index])
            return index;
        }
        for (int index = 0; index < 8; ++index)
        {
          if (bgr == (int) palette.GetColors()[index])
            return index;
        }
        found = false;
        return palette.AddColor(bgr);
    }
  }

  /// <summary>
  /// Getter is true for None and System, and for the unmapped codes that Kind reads as None.
  /// Setting false selects kind 1 (Rgb) without touching the stored value; setting true selects
  /// kind 0 (None).
  /// </summary>
  internal bool IsBasic
  {
    get
    {
      if (this.Kind != BorderSide2.None)
        return this.Kind == BorderSide2.System;
      return true;
    }
    set
    {
      this.flags &= (byte) 240;
      if (!value)
        this.flags |= (byte) 1;
    }
  }

  internal BorderSide2 Kind
  {
    get
    {
      // Codes 5 to 15 fall to the default and read as None.
      switch ((int) this.flags & 15)
      {
        case 0:
          return BorderSide2.None;
        case 1:
          return BorderSide2.Rgb;
        case 2:
          return BorderSide2.Theme;
        case 3:
          return BorderSide2.Indexed;
        case 4:
          return BorderSide2.System;
        default:
          return BorderSide2.None;
      }
    }
  }

  internal bool IsLocked
  {
    get
    {
      return ((int) this.flags & 16) != 0;
    }
    set
    {
      this.flags &= (byte) 239;
      if (value)
        this.flags |= (byte) 16;
    }
  }

  internal int GetRgb()
  {
    return (int) this.colorValue & 16777215;
  }

  internal bool IsAutomatic
  {
    get
    {
      return this.isAutomatic;
    }
    set
    {
      this.isAutomatic = value;
    }
  }

  /// <summary>
  /// Swaps the low and high bytes of the resolved 24-bit value, for example 0x123456 becomes
  /// 0x563412. This is the form matched against palette entries.
  /// </summary>
  internal int ToBgr(Workbook3 workbook)
  {
    int kind = (int) this.flags & 15;
    // Kinds 0 and 4 have nothing to resolve and give -1, which cannot equal a 24-bit palette
    // value.
    if (kind == 0 || kind == 4)
      return -1;
    int argb = this.ResolveArgb(workbook);
    int red = argb & (int) byte.MaxValue;
    int green = (argb & 65280) >> 8;
    int blue = (argb & 16711680) >> 16;
    return (red << 16) + (green << 8) + blue;
  }

  internal Color ResolveColor(Workbook3 workbook)
  {
    switch (this.Kind)
    {
      case BorderSide2.None:
      case BorderSide2.System:
        return Color.Empty;
    }
    Color color = Color.Empty;
    int rgb = (int) this.colorValue & 16777215;
    switch ((int) this.flags & 15)
    {
      case 0:
        return Color.Empty;
      case 1:
        // The masked value leaves the alpha byte at zero. ResolveArgb and the comparisons mask to
        // 24 bits, so alpha never takes part.
        color = Color.FromArgb(rgb);
        break;
      case 2:
        color = workbook.Theme.GetColor(rgb);
        break;
      case 3:
        color = workbook.GetBook().GetPalette().GetColor(rgb);
        break;
      case 4:
        return Color.Empty;
    }
    // Extensions are applied to the base color last, and the lock bit is passed along so they can
    // be read in the same encoding Tint uses.
    if (this.extensions == null || this.extensions.Count == 0)
      return color;
    return this.extensions.Apply(color, this.IsLocked);
  }

  internal int ResolveArgb(Workbook3 workbook)
  {
    return this.ResolveColor(workbook).ToArgb() & 16777215;
  }

  internal void ClearExtensions()
  {
    this.extensions = (ExtensionCollection) null;
  }

  /// <summary>
  /// Clears the kind code and low 24 bits, then writes the new value. For None the value is stored
  /// but the kind stays 0. The lock bit and the top value byte are kept.
  /// </summary>
  internal void SetColor(BorderSide2 kind, int rgb)
  {
    this.flags &= (byte) 240;
    this.colorValue &= 4278190080U;
    switch (kind)
    {
      case BorderSide2.None:
        this.colorValue |= (uint) rgb;
        break;
      case BorderSide2.System:
        this.colorValue |= (uint) rgb;
        this.flags |= (byte) 4;
        break;
      case BorderSide2.Rgb:
        this.colorValue |= (uint) rgb;
        this.flags |= (byte) 1;
        break;
      case BorderSide2.Indexed:
        this.colorValue |= (uint) rgb;
        this.flags |= (byte) 3;
        break;
      case BorderSide2.Theme:
        this.colorValue |= (uint) rgb;
        this.flags |= (byte) 2;
        break;
    }
  }

  /// <summary>
  /// A negative tint scales toward black, a positive tint moves toward 255 by the fraction tint.
  /// For channel 100: tint -0.5 gives 50, tint 0.5 gives 50 + 127.5, truncated to 177.
  /// </summary>
  internal static int ShadeChannel(int channel, double tint)
  {
    if (tint < 0.0)
      return (int) ((double) channel * (1.0 + tint));
    if (tint > 0.0)
      return (int) ((double) channel * (1.0 - tint) + (255.0 - 255.0 * (1.0 - tint)));
    return channel;
  }

  /// <summary>
  /// All basic colors count as equal whatever their stored value. Otherwise kind, 24-bit value and
  /// extensions must match. The lock bit and top value byte are ignored.
  /// </summary>
  internal bool IsSameAs(ColorSpec other)
  {
    if (this.IsBasic)
      return other.IsBasic;
    if (other.IsBasic)
      return false;
    if (this.Kind != other.Kind)
      return false;
    if ((this.colorValue & 16777215U) != (other.colorValue & 16777215U))
      return false;
    return this.HasSameExtensions(other);
  }

  /// <summary>
  /// An Rgb color and an Indexed color are compared by resolving each through its own workbook.
  /// Theme colors match only other Theme colors with the same slot and extensions.
  /// </summary>
  internal bool IsSameWithContext(
    ColorSpec other,
    Workbook3 thisBook,
    Workbook3 otherBook)
  {
    BorderSide2 otherKind = other.Kind;
    switch (this.Kind)
    {
      case BorderSide2.None:
      case BorderSide2.System:
        return otherKind == BorderSide2.None || otherKind == BorderSide2.System;
      case BorderSide2.Rgb:
        switch (otherKind)
        {
          case BorderSide2.None:
          case BorderSide2.System:
            return false;
          case BorderSide2.Rgb:
            if ((this.colorValue & 16777215U) != (other.colorValue & 16777215U))
              return false;
            return this.HasSameExtensions(other);
          case BorderSide2.Indexed:
            return this.ResolveArgb(thisBook) == other.ResolveArgb(otherBook);
          default:
            return false;
        }
      case BorderSide2.Indexed:
        switch (otherKind)
        {
          case BorderSide2.None:
          case BorderSide2.System:
            return false;
          case BorderSide2.Rgb:
            return this.ResolveArgb(thisBook) == other.ResolveArgb(otherBook);
          case BorderSide2.Indexed:
            // The same palette index means the same color only within one workbook, so across
            // workbooks the resolved colors are compared.
            if (thisBook != otherBook)
              return this.ResolveArgb(thisBook) == other.ResolveArgb(otherBook);
            return (this.colorValue & 16777215U) == (other.colorValue & 16777215U);
          default:
            return false;
        }
      case BorderSide2.Theme:
        switch (otherKind)
        {
          case BorderSide2.Theme:
            if ((this.colorValue & 16777215U) != (other.colorValue & 16777215U))
              return false;
            return this.HasSameExtensions(other);
          default:
            return false;
        }
      // Reached only for Kind values this switch does not name; these count as equal.
      default:
        return true;
    }
  }

  /// <summary>
  /// A null list and an empty list match each other; otherwise ExtensionCollection decides.
  /// </summary>
  internal bool HasSameExtensions(ColorSpec other)
  {
    if (this.extensions == null || this.extensions.Count == 0)
      return other.extensions == null || other.extensions.Count == 0;
    if (other.extensions == null || other.extensions.Count == 0)
      return false;
    return this.extensions.IsSameAs(other.extensions);
  }

  /// <summary>
  /// For a basic spec, an empty color always matches, else the two Colors are compared with Color's
  /// == operator. Otherwise this spec's resolved 24-bit value is compared with color, or with other
  /// when color is empty.
  /// </summary>
  internal bool AreColorsEqual(Color color, Color other, Workbook3 workbook)
  {
    if (this.IsBasic)
    {
      if (color.IsEmpty)
        return true;
      return color == other;
    }
    Color resolved = this.ResolveColor(workbook);
    if (!color.IsEmpty)
      return (resolved.ToArgb() & 16777215) == (color.ToArgb() & 16777215);
    return (resolved.ToArgb() & 16777215) == (other.ToArgb() & 16777215);
  }

  /// <summary>
  /// Exact negation of IsSameAs, branch by branch.
  /// </summary>
  internal bool IsDifferentFrom(ColorSpec other)
  {
    if (this.IsBasic)
      return !other.IsBasic;
    if (other.IsBasic)
      return true;
    if (this.Kind != other.Kind)
      return true;
    if ((this.colorValue & 16777215U) != (other.colorValue & 16777215U))
      return true;
    return !this.HasSameExtensions(other);
  }

  /// <summary>
  /// Exact negation of IsSameWithContext, including the default branch returning false.
  /// </summary>
  internal bool IsDifferentWithContext(ColorSpec other, Workbook3 thisBook, Workbook3 otherBook)
  {
    BorderSide2 otherKind = other.Kind;
    switch (this.Kind)
    {
      case BorderSide2.None:
      case BorderSide2.System:
        return otherKind != BorderSide2.None && otherKind != BorderSide2.System;
      case BorderSide2.Rgb:
        switch (otherKind)
        {
          case BorderSide2.None:
          case BorderSide2.System:
            return true;
          case BorderSide2.Rgb:
            if ((this.colorValue & 16777215U) != (other.colorValue & 16777215U))
              return true;
            return !this.HasSameExtensions(other);
          case BorderSide2.Indexed:
            return this.ResolveArgb(thisBook) != other.ResolveArgb(otherBook);
          default:
            return true;
        }
      case BorderSide2.Indexed:
        switch (otherKind)
        {
          case BorderSide2.None:
          case BorderSide2.System:
            return true;
          case BorderSide2.Rgb:
            return this.ResolveArgb(thisBook) != other.ResolveArgb(otherBook);
          case BorderSide2.Indexed:
            if (thisBook != otherBook)
              return this.ResolveArgb(thisBook) != other.ResolveArgb(otherBook);
            return (this.colorValue & 16777215U) != (other.colorValue & 16777215U);
          default:
            return true;
        }
      case BorderSide2.Theme:
        switch (otherKind)
        {
          case BorderSide2.Theme:
            if ((this.colorValue & 16777215U) != (other.colorValue & 16777215U))
              return true;
            return !this.HasSameExtensions(other);
          default:
            return true;
        }
      default:
        return false;
    }
  }

  /// <summary>
  /// With no extensions the tint is 0. When locked, the tint is derived from LumMod/LumOff entries.
  /// When unlocked, it is read from a Tint entry scaled by 100000.
  /// </summary>
  internal double Tint
  {
    get
    {
      if (this.extensions == null)
        return 0.0;
      if (this.IsLocked)
        return this.ComputeTint();
      return (double) ((float) this.ExtensionList.GetValue(ExtensionKind.Tint) / 100000f);
    }
    // Unlocked values are stored as value*100000 plus 0.5, truncated, so 0.25 becomes 25000.
    set
    {
      if (this.IsLocked)
        this.ApplyTint(value);
      else
        this.ExtensionList.SetValue(ExtensionKind.Tint, (int) (value * 100000.0 + 0.5));
    }
  }

  /// <summary>
  /// Reads back the shapes ApplyTint writes, with FullScale as the scale. A lone LumMod gives a
  /// tint of zero or below, for example LumMod at 0.6·FullScale gives -0.4. Any other shape gives
  /// 0.
  /// </summary>
  internal double ComputeTint()
  {
    ExtensionCollection list = this.ExtensionList;
    if (list.Count == 1)
    {
      ColorStop single = list.GetAt(0);
      if (single.Kind != ExtensionKind.LumMod)
        return 0.0;
      return (double) (single.Value - ValueConstants.FullScale) * 1.0 / (double) ValueConstants.FullScale;
    }
    if (list.Count != 2)
      return 0.0;
    ColorStop lumMod = (ColorStop) null;
    ColorStop lumOff = (ColorStop) null;
    for (int index = 0; index < list.Count; ++index)
    {
      ColorStop stop = list.GetAt(index);
      if (stop.Kind == ExtensionKind.LumMod)
        lumMod = stop;
      else if (stop.Kind == ExtensionKind.LumOff)
        lumOff = stop;
    }
    if (lumMod == null || lumOff == null)
      return 0.0;
    // The pair counts as a lightening only when LumMod and LumOff sum to FullScale, for example
    // 0.6·FullScale plus 0.4·FullScale gives 0.4.
    if (lumMod.Value + lumOff.Value != ValueConstants.FullScale)
      return 0.0;
    return (double) (ValueConstants.FullScale - lumMod.Value) * 1.0 / (double) ValueConstants.FullScale;
  }

  /// <summary>
  /// Sets the lock bit and creates the list if needed, so the tint is stored as luminance entries
  /// from here on.
  /// </summary>
  internal void ApplyTint(double tint)
  {
    this.IsLocked = true;
    ExtensionCollection list = this.ExtensionList;
    // Removes every existing luminance, gray, shade and tint entry first so only one encoding
    // remains. The index is stepped back after each removal so the entry that slides into the same
    // slot is still checked.
    for (int index = 0; index < list.Count; ++index)
    {
      ColorStop stop = list.GetAt(index);
      if (stop.Kind == ExtensionKind.Lum || stop.Kind == ExtensionKind.Gray || stop.Kind == ExtensionKind.LumMod || stop.Kind == ExtensionKind.LumOff || stop.Kind == ExtensionKind.Shade || stop.Kind == ExtensionKind.Tint)
        list.RemoveAt(index--);
    }
    // A zero tint leaves no luminance entries at all, which ComputeTint reads back as 0.
    if (tint == 0.0)
      return;
    // For 0.4, LumMod 60000 and LumOff 40000 are added. For -0.4, only LumMod 60000 is added.
    if (tint > 0.0)
    {
      list.Add(ExtensionKind.LumMod, 100000 - (int) (tint * 100000.0));
      list.Add(ExtensionKind.LumOff, (int) (tint * 100000.0));
    }
    else
      list.Add(ExtensionKind.LumMod, 100000 - (int) (Math.Abs(tint) * 100000.0));
  }

  internal ExtensionCollection GetExtensions()
  {
    return this.extensions;
  }

  /// <summary>
  /// Creates an empty list on first access, so reading this property makes GetExtensions non-null
  /// from then on.
  /// </summary>
  internal ExtensionCollection ExtensionList
  {
    get
    {
      if (this.extensions == null)
        this.extensions = new ExtensionCollection();
      return this.extensions;
    }
  }

  /// <summary>
  /// Copies the value, kind code and lock bit into a fresh list holding the other spec's entries,
  /// so later adds or removes on either list do not affect the other. IsAutomatic keeps this
  /// instance's own value.
  /// </summary>
  internal void CopyFrom(ColorSpec other)
  {
    this.colorValue = other.colorValue;
    this.flags = other.flags;
    if (other.extensions != null)
    {
      this.extensions = new ExtensionCollection();
      this.extensions.AddRange(other.extensions);
    }
    else
      this.extensions = (ExtensionCollection) null;
  }
}
