/// <summary>
/// A record type that reports the fixed signature 61757 and passes all its construction arguments
/// straight to RecordBase2.
/// </summary>
internal class ExtendedRecord2 : RecordBase2
{
    internal const int SignatureCode = 61757;

    internal ExtendedRecord2() { }
    internal ExtendedRecord2(object parent, int version, int instance, int length, byte[] data) : base(parent, version, instance, length, data) { }
    internal override int GetSignature() { return SignatureCode; }
}
