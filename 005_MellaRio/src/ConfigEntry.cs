/// <summary>
/// Holds a ConfigData object, three strings and a long bitmask of AttributeKind2 values.
/// ResolveField maps one AttributeKind2 value to one string in Config, read either directly or one
/// or two levels down through Config.ᜆ and Config.ᜇ. A kind whose bits overlap the mask is
/// suppressed, so ResolveField returns null for it. AddFlag hides kinds this way and ClearFlags
/// makes all of them resolvable again.
/// </summary>
internal class ConfigEntry
{
  internal ConfigData Config;
  internal string Title;
  internal string Subtitle;
  internal string Name;
  /// <summary>
  /// Each kind is cast to long, so AddFlag combines kinds by OR and HasFlag tests them by AND.
  /// </summary>
  private long flags;

  internal ConfigEntry()
  {
    // A new instance starts with Config null, so this creates an empty ConfigData. Code that
    // replaces or nulls the field later is handled by ResolveField's own check.
    if (this.Config != null)
      return;
    this.Config = new ConfigData();
  }

  internal bool HasFlag(AttributeKind2 kind)
  {
    // True when kind shares any bit with the mask, not only when all its bits are set. For
    // example, mask 0b0110 and kind 0b0010 gives true.
    return (this.flags & (long) kind) != 0L;
  }

  internal void AddFlag(AttributeKind2 kind)
  {
    this.flags |= (long) kind;
  }

  internal void ClearFlags()
  {
    this.flags = 0L;
  }

  internal string ResolveField(AttributeKind2 kind)
  {
    // A suppressed kind returns null even when Config holds a value for it.
    if (this.Config == null || this.HasFlag(kind))
      return null;

    // Kinds are matched by equality, so a value that combines several bits matches none of the
    // listed kinds and ends at the final null.
    if (kind == AttributeKind2.ᜃ)
      return this.Config.ᜃ;
    if (kind == AttributeKind2.ᜅ)
      return this.Config.ᜅ;
    if (kind == AttributeKind2.ᜂ)
      return this.Config.ᜂ;
    if (kind == AttributeKind2.ᜄ)
      return this.Config.ᜄ;
    if (kind == AttributeKind2.ᜆ)
      return this.Config.ᜈ;
    if (kind == AttributeKind2.ᜇ)
      return this.Config.ᜉ;

    if (kind == AttributeKind2.ᜈ)
      return this.Config.ᜆ != null ? this.Config.ᜆ.ᜁ : null;

    // These four kinds read from Config.ᜆ.ᜀ, and a missing link returns null instead of throwing.
    // ᜉ reaches the last return, series.ᜀ.
    if (kind == AttributeKind2.ᜯ || kind == AttributeKind2.ᜍ || kind == AttributeKind2.ᜎ || kind == AttributeKind2.ᜉ)
    {
      if (this.Config.ᜆ == null || this.Config.ᜆ.ᜀ == null)
        return null;
      var series = this.Config.ᜆ.ᜀ;
      if (kind == AttributeKind2.ᜯ)
        return series.ᜃ;
      if (kind == AttributeKind2.ᜍ)
        return series.ᜁ;
      if (kind == AttributeKind2.ᜎ)
        return series.ᜂ;
      return series.ᜀ;
    }

    // These sixteen kinds read from Config.ᜇ.ᜎ. The raw value 1073741824 reaches the final return,
    // details.ᜀ.
    if (kind == AttributeKind2.ᜡ || kind == AttributeKind2.ᜪ || kind == AttributeKind2.ᜟ || kind == AttributeKind2.ᜠ
        || kind == AttributeKind2.ᜦ || kind == AttributeKind2.ᜭ || kind == AttributeKind2.ᜤ || kind == AttributeKind2.ᜫ
        || kind == AttributeKind2.ᜨ || kind == AttributeKind2.ᜢ || kind == AttributeKind2.ᜥ || kind == AttributeKind2.ᜧ
        || kind == AttributeKind2.ᜩ || kind == AttributeKind2.ᜣ || kind == AttributeKind2.ᜬ || kind == (AttributeKind2) 1073741824L)
    {
      if (this.Config.ᜇ == null || this.Config.ᜇ.ᜎ == null)
        return null;
      var details = this.Config.ᜇ.ᜎ;
      if (kind == AttributeKind2.ᜡ)
        return details.ᜃ;
      if (kind == AttributeKind2.ᜪ)
        return details.ᜌ;
      if (kind == AttributeKind2.ᜟ)
        return details.ᜁ;
      if (kind == AttributeKind2.ᜠ)
        return details.ᜂ;
      if (kind == AttributeKind2.ᜦ)
        return details.ᜈ;
      if (kind == AttributeKind2.ᜭ)
        return details.ᜏ;
      if (kind == AttributeKind2.ᜤ)
        return details.ᜆ;
      if (kind == AttributeKind2.ᜫ)
        return details.ᜍ;
      if (kind == AttributeKind2.ᜨ)
        return details.ᜊ;
      if (kind == AttributeKind2.ᜢ)
        return details.ᜄ;
      if (kind == AttributeKind2.ᜥ)
        return details.ᜇ;
      if (kind == AttributeKind2.ᜧ)
        return details.ᜉ;
      if (kind == AttributeKind2.ᜩ)
        return details.ᜋ;
      if (kind == AttributeKind2.ᜣ)
        return details.ᜅ;
      if (kind == AttributeKind2.ᜬ)
        return details.ᜎ;
      return details.ᜀ;
    }

    // The remaining kinds read straight from Config.ᜇ, each guarding against that section being
    // null.
    var section = this.Config.ᜇ;
    if (kind == (AttributeKind2) 8388608L)
      return section != null ? section.ᜈ : null;
    if (kind == AttributeKind2.ᜏ)
      return section != null ? section.ᜀ : null;
    if (kind == AttributeKind2.ᜑ)
      return section != null ? section.ᜂ : null;
    if (kind == (AttributeKind2) 67108864L)
      return section != null ? section.ᜋ : null;
    if (kind == (AttributeKind2) 134217728L)
      return section != null ? section.ᜌ : null;
    if (kind == (AttributeKind2) 536870912L)
      return section != null ? section.ᜏ : null;
    if (kind == (AttributeKind2) 2097152L)
      return section != null ? section.ᜆ : null;
    if (kind == (AttributeKind2) 16777216L)
      return section != null ? section.ᜉ : null;
    if (kind == (AttributeKind2) 524288L)
      return section != null ? section.ᜄ : null;
    if (kind == (AttributeKind2) 4194304L)
      return section != null ? section.ᜇ : null;
    if (kind == (AttributeKind2) 262144L)
      return section != null ? section.ᜃ : null;
    if (kind == (AttributeKind2) 33554432L)
      return section != null ? section.ᜊ : null;
    if (kind == (AttributeKind2) 1048576L)
      return section != null ? section.ᜅ : null;
    if (kind == (AttributeKind2) 268435456L)
      return section != null ? section.ᜍ : null;
    if (kind == AttributeKind2.ᜐ)
      return section != null ? section.ᜁ : null;

    // Any kind not listed above yields null.
    return null;
  }
}
