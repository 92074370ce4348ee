/// <summary>
/// Container record of type 4116 whose only accessor, Path, returns its child of type 4081 cast to
/// ExtendedRecord.
/// </summary>
internal class MotionEffect : RecordBase {
   internal const int TypeCode = 4116;

   internal MotionEffect() {
      RecordType = 4116;
   }

   internal MotionEffect(object owner, int flags, int type, int length,
                    byte[] data) : base(owner, flags, type, length, data) {
   }

   internal override int GetRecordType() {
      return 4116;
   }

   internal ExtendedRecord Path() {
      return (ExtendedRecord) FindChild(4081);
   }
}
