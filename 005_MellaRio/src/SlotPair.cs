/// <summary>
/// Stores a source slot and a target slot alongside reference kinds passed to OperandToken; each
/// constructor stores the two slots in alds and aldt, which the overrides read back as integers.
/// </summary>
internal class SlotPair : OperandToken
{
  public SlotPair(ReferenceKind kind, byte sourceSlot, byte targetSlot)
    : base(kind)
  {
    alds = sourceSlot;
    aldt = targetSlot;
  }

  public SlotPair(
    ReferenceKind kind,
    ReferenceKind firstKind,
    ReferenceKind secondKind,
    byte sourceSlot,
    byte targetSlot)
    : base(kind, firstKind, secondKind)
  {
    alds = sourceSlot;
    aldt = targetSlot;
  }

  public SlotPair(
    ReferenceKind kind,
    ReferenceKind[] firstKinds,
    ReferenceKind[] secondKinds,
    byte sourceSlot,
    byte targetSlot)
    : base(kind, firstKinds, secondKinds)
  {
    alds = sourceSlot;
    aldt = targetSlot;
  }

  public override int TargetSlot()
  {
    // Masking with 255 keeps the result within 0 to 255, so a stored 200 returns 200.
    return aldt & (int) byte.MaxValue;
  }

  public override int SourceSlot()
  {
    return alds & (int) byte.MaxValue;
  }

  /// <summary>
  /// Tokens of this type always report themselves as not reserved.
  /// </summary>
  public override bool IsReserved() => false;
}
