/// <summary>
/// Holds a product's label, summary and description, plus a nested info object, and answers
/// per-capability value lookups against it. A bit set in a long lets callers hide individual
/// capabilities. GetValue picks the field for the requested capability, walks the nested objects to
/// reach it, and returns null when the capability is hidden or any object on the way is missing.
/// Suppress, IsSuppressed and ClearSuppressed share that bit set, so a hide stays in force for
/// later lookups until it is cleared.
/// </summary>
internal class ProductDetails {
internal ProductInfo Info;
internal string Label;
internal string Summary;
internal string Description;
/// <summary>
/// Holds the bits of every capability hidden so far, OR-ed together. Zero means nothing is hidden.
/// </summary>
private long suppressed;
/// <summary>
/// Leaves Info non-null after construction, so a fresh instance passes the first check in GetValue.
/// Info is a writable field, though, so GetValue still guards it.
/// </summary>
internal ProductDetails()
{
  if (Info==null){
    Info=new ProductInfo();
  }
}
/// <summary>
/// Returns true if any bit of A_0 is also set in the mask. For example, a mask of 0b0101 and an
/// argument of 0b0100 give 0b0100, which is non-zero, so the result is true. An argument of zero
/// always gives false.
/// </summary>
internal bool IsSuppressed(Capability A_0)
{
  return (suppressed&(long)A_0)!=0;
}
/// <summary>
/// OR-ing in the bits makes repeated calls harmless. Earlier hides stay set, because nothing but
/// ClearSuppressed removes bits.
/// </summary>
internal void Suppress(Capability A_0)
{
  suppressed|=(long)A_0;
}
/// <summary>
/// Unhides every capability at once; the class gives no way to unhide a single one.
/// </summary>
internal void ClearSuppressed()
{
  suppressed=0;
}
/// <summary>
/// Tests for one exact capability per branch using ==, so a value that combines several
/// capabilities matches no branch and returns null. A caller gets the same null for a hidden value
/// as for a missing one and cannot tell the two apart.
/// </summary>
internal string GetValue(Capability A_0)
{
  if (Info==null){
    return null;
  }
  // These first branches read fields straight off Info, so the only checks they need are Info
  // itself and the capability's hide bit.
  if (A_0==Capability.ᜃ){
    if (IsSuppressed(Capability.ᜃ)){
      return null;
    }
    return Info.ᜃ;
  }
  if (A_0==Capability.ᜅ){
    if (IsSuppressed(Capability.ᜅ)){
      return null;
    }
    return Info.ᜅ;
  }
  if (A_0==Capability.ᜂ){
    if (IsSuppressed(Capability.ᜂ)){
      return null;
    }
    return Info.ᜂ;
  }
  if (A_0==Capability.ᜄ){
    if (IsSuppressed(Capability.ᜄ)){
      return null;
    }
    return Info.ᜄ;
  }
  // The capability and the field it returns need not share a name. This one reads Info.ᜈ, and the
  // next one reads Info.ᜉ.
  if (A_0==Capability.ᜆ){
    if (IsSuppressed(Capability.ᜆ)){
      return null;
    }
    return Info.ᜈ;
  }
  if (A_0==Capability.ᜇ){
    if (IsSuppressed(Capability.ᜇ)){
      return null;
    }
    return Info.ᜉ;
  }
  // From here on the value sits inside Info.ᜆ. That object is checked for null before the hide
  // bit, so a missing object can never cause a null dereference.
  if (A_0==Capability.ᜈ){
    if (Info.ᜆ==null||IsSuppressed(Capability.ᜈ)){
      return null;
    }
    return Info.ᜆ.ᜁ;
  }
  // These four branches reach one level deeper, through Info.ᜆ.ᜀ, so both links must be non-null.
  if (A_0==Capability.ᜯ){
    if (Info.ᜆ==null||Info.ᜆ.ᜀ==null||IsSuppressed(Capability.ᜯ)){
      return null;
    }
    return Info.ᜆ.ᜀ.ᜃ;
  }
  if (A_0==Capability.ᜍ){
    if (Info.ᜆ==null||Info.ᜆ.ᜀ==null||IsSuppressed(Capability.ᜍ)){
      return null;
    }
    return Info.ᜆ.ᜀ.ᜁ;
  }
  if (A_0==Capability.ᜎ){
    if (Info.ᜆ==null||Info.ᜆ.ᜀ==null||IsSuppressed(Capability.ᜎ)){
      return null;
    }
    return Info.ᜆ.ᜀ.ᜂ;
  }
  if (A_0==Capability.ᜉ){
    if (Info.ᜆ==null||Info.ᜆ.ᜀ==null||IsSuppressed(Capability.ᜉ)){
      return null;
    }
    return Info.ᜆ.ᜀ.ᜀ;
  }
  // This group reads through Info.ᜇ.ᜎ, and each branch repeats the same two null checks before its
  // hide-bit test.
  if (A_0==Capability.ᜡ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜡ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜃ;
  }
  if (A_0==Capability.ᜪ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜪ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜌ;
  }
  if (A_0==Capability.ᜟ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜟ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜁ;
  }
  if (A_0==Capability.ᜠ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜠ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜂ;
  }
  if (A_0==Capability.ᜦ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜦ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜈ;
  }
  if (A_0==Capability.ᜭ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜭ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜏ;
  }
  if (A_0==Capability.ᜤ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜤ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜆ;
  }
  if (A_0==Capability.ᜫ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜫ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜍ;
  }
  if (A_0==Capability.ᜨ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜨ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜊ;
  }
  if (A_0==Capability.ᜢ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜢ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜄ;
  }
  if (A_0==Capability.ᜥ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜥ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜇ;
  }
  if (A_0==Capability.ᜧ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜧ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜉ;
  }
  if (A_0==Capability.ᜩ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜩ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜋ;
  }
  if (A_0==Capability.ᜣ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜣ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜅ;
  }
  if (A_0==Capability.ᜬ){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed(Capability.ᜬ)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜎ;
  }
  // A capability written as a cast number is matched and hidden exactly like a named one.
  if (A_0==(Capability)1073741824L){
    if (Info.ᜇ==null||Info.ᜇ.ᜎ==null||IsSuppressed((Capability)1073741824L)){
      return null;
    }
    return Info.ᜇ.ᜎ.ᜀ;
  }
  // These branches read fields directly on Info.ᜇ, so they only need that one object to be
  // non-null.
  if (A_0==(Capability)8388608L){
    if (Info.ᜇ==null||IsSuppressed((Capability)8388608L)){
      return null;
    }
    return Info.ᜇ.ᜈ;
  }
  if (A_0==Capability.ᜏ){
    if (Info.ᜇ==null||IsSuppressed(Capability.ᜏ)){
      return null;
    }
    return Info.ᜇ.ᜀ;
  }
  if (A_0==Capability.ᜑ){
    if (Info.ᜇ==null||IsSuppressed(Capability.ᜑ)){
      return null;
    }
    return Info.ᜇ.ᜂ;
  }
  if (A_0==(Capability)67108864L){
    if (Info.ᜇ==null||IsSuppressed((Capability)67108864L)){
      return null;
    }
    return Info.ᜇ.ᜋ;
  }
  if (A_0==(Capability)134217728L){
    if (Info.ᜇ==null||IsSuppressed((Capability)134217728L)){
      return null;
    }
    return Info.ᜇ.ᜌ;
  }
  if (A_0==(Capability)536870912L){
    if (Info.ᜇ==null||IsSuppressed((Capability)536870912L)){
      return null;
    }
    return Info.ᜇ.ᜏ;
  }
  if (A_0==(Capability)2097152L){
    if (Info.ᜇ==null||IsSuppressed((Capability)2097152L)){
      return null;
    }
    return Info.ᜇ.ᜆ;
  }
  if (A_0==(Capability)16777216L){
    if (Info.ᜇ==null||IsSuppressed((Capability)16777216L)){
      return null;
    }
    return Info.ᜇ.ᜉ;
  }
  if (A_0==(Capability)524288L){
    if (Info.ᜇ==null||IsSuppressed((Capability)524288L)){
      return null;
    }
    return Info.ᜇ.ᜄ;
  }
  if (A_0==(Capability)4194304L){
    if (Info.ᜇ==null||IsSuppressed((Capability)4194304L)){
      return null;
    }
    return Info.ᜇ.ᜇ;
  }
  if (A_0==(Capability)262144L){
    if (Info.ᜇ==null||IsSuppressed((Capability)262144L)){
      return null;
    }
    return Info.ᜇ.ᜃ;
  }
  if (A_0==(Capability)33554432L){
    if (Info.ᜇ==null||IsSuppressed((Capability)33554432L)){
      return null;
    }
    return Info.ᜇ.ᜊ;
  }
  if (A_0==(Capability)1048576L){
    if (Info.ᜇ==null||IsSuppressed((Capability)1048576L)){
      return null;
    }
    return Info.ᜇ.ᜅ;
  }
  if (A_0==(Capability)268435456L){
    if (Info.ᜇ==null||IsSuppressed((Capability)268435456L)){
      return null;
    }
    return Info.ᜇ.ᜍ;
  }
  if (A_0==Capability.ᜐ){
    if (Info.ᜇ==null||IsSuppressed(Capability.ᜐ)){
      return null;
    }
    return Info.ᜇ.ᜁ;
  }
  // This is reached by any capability without a branch of its own, including combined values and
  // zero.
  return null;
}
}
