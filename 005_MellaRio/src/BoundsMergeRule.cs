/// <summary>
/// Merges two area references into one range covering both, anchored at the given cell, taking the
/// smaller of the first two bounds and the larger of the last two; it reports record type 17 and
/// one operand.
/// </summary>
internal class BoundsMergeRule : RecordBase2
{
   public override byte RecordTypeCode()
   {
      return 17;
   }

   public override void AppendText(global::System.Text.StringBuilder A_0, EvalContext A_1)
   {
      A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
   }

   public override int OperandCount()
   {
      return 1;
   }

   protected override Expression Combine(AreaRef A_0, AreaRef A_1, CellAddress A_2, EvalContext A_3)
   {
      if (A_0.acru() && A_1.acru())
      {
         // For example, bounds (1,2,3,4) and (2,1,5,3) merge to (1,1,5,4).
         return new RangeReferenceToken(new AreaRef(
            A_2,
            global::System.Math.Min(A_0.acrl(), A_1.acrl()),
            global::System.Math.Min(A_0.acro(), A_1.acro()),
            global::System.Math.Max(A_0.acrr(), A_1.acrr()),
            global::System.Math.Max(A_0.acrt(), A_1.acrt())));
      }
      // If either area fails acru(), no range is built and the empty value is returned.
      return EmptyValue.tef;
   }

   public BoundsMergeRule()
   {
   }
}
