internal partial class CellFormat4
{
	internal object Owner;
	internal byte Kind;

	internal bool IsCompressed;

	internal byte[] Data;

	internal int Offset;

	internal int Length;

	internal FieldRecord Field;
	/// <summary>
	/// Only the owner and kind are set here; data, offset, length, compression flag and field keep
	/// their defaults until assigned later.
	/// </summary>
	internal CellFormat4(object owner, byte kind) {
		Owner = owner;
		Kind = kind;
	}
}
