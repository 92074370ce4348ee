internal partial class RecordEntry
{
	internal byte kind;

	internal ushort rowIndex;

	internal ushort columnIndex;

	internal bool isShared;

	internal byte level;

	internal string text;

	public RecordEntry() { }

	/// <summary>
	/// Both properties are false unless kind is 4. ushort.MaxValue in columnIndex separates the two
	/// cases.
	/// </summary>
	internal bool HasNoColumn {
		get {
			return this.kind == 4 && this.columnIndex == 65535;
		}
	}

	internal bool HasColumn {
		get {
			return this.kind == 4 && this.columnIndex != 65535;
		}
	}
}
