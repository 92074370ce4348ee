/// <summary>
/// Describes a cell area whose first and last columns are stored as single bytes, while the
/// reference and any start and end boundaries go to the base constructor. The column getters widen
/// the bytes to ints, and the area always reports itself as not external.
/// </summary>
internal class CellArea : AreaBase {
	private byte firstColumn;
	private byte lastColumn;

	public CellArea(BorderStyle reference, byte firstColumn, byte lastColumn) : base(reference) {
		this.firstColumn = firstColumn;
		this.lastColumn = lastColumn;
	}

	public CellArea(BorderStyle reference, BorderStyle start, BorderStyle end, byte firstColumn, byte lastColumn) : base(reference, start, end) {
		this.firstColumn = firstColumn;
		this.lastColumn = lastColumn;
	}

	public CellArea(BorderStyle reference, BorderStyle[] starts, BorderStyle[] ends, byte firstColumn, byte lastColumn) : base(reference, starts, ends) {
		this.firstColumn = firstColumn;
		this.lastColumn = lastColumn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int LastColumn() {
		// Masking with 255 keeps the result between 0 and 255, so a stored byte of 200 returns
		// 200.
		return (int)this.lastColumn & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int FirstColumn() {
		return (int)this.firstColumn & 255;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override bool IsExternal() {
		return false;
	}
}
