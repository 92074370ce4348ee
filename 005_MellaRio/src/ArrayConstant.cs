/// <summary>
/// Holds an array constant as a jagged grid of nodes and exposes it as a formula token. Evaluate
/// yields the top-left element. GetValue returns the not-available error when the row index is past
/// the last row, the row is null, or the column is past that row's end. AppendTo wraps rows in
/// braces, writing a separator after each item and row and then shortening the builder by one to
/// drop the last one. For example, rows {1,2} and {3} give "{1,2;3}", or "{1;2|3}" when the context
/// reports the alternative argument kind. IsEqualTo treats null and empty grids as equal and
/// otherwise compares same-length grids row by row.
/// </summary>
internal class ArrayConstant:ElementSettings {
	private IWorkbookNode[][] values;
	public ArrayConstant(IWorkbookNode[][] rows)
	{
		this.values=rows;
	}
	public IWorkbookNode[][] Values
	{
		get { return values; }
	}
	public override TokenKind3 Kind
	{
		get { return TokenKind3.Array; }
	}
	public override object Content
	{
		get { return this.values; }
	}
	public override TextAlignment2 ResolveType(ParseContext2 context)
	{
		return TextAlignment2.Array;
	}
	public override byte Code
	{
		get { return 32; }
	}
	public override IWorkbookNode Evaluate(ParseContext2 context)
	{
		return this.values[0][0];
	}
	public override RangeBase ToRange(ParseContext2 context, TextAlignment2 alignment)
	{
		return new ArrayView(this.values);
	}
	public override IWorkbookNode GetValue(int row, int column, ParseContext2 context)
	{
		if (row>=this.values.Length) {
			return ErrorToken.NotAvailable;
		}
		if (this.values[row]==null) {
			return ErrorToken.NotAvailable;
		}
		if (column>=this.values[row].Length) {
			return ErrorToken.NotAvailable;
		}
		return this.values[row][column];
	}
	public override void AppendTo(System.Text.StringBuilder builder, ParseContext2 context)
	{
		builder.Append('{');
		if (this.values!=null) {
			char rowSeparator=';';
			char columnSeparator=',';
			if (context!=null && context.GetArgumentKind()==ArgumentKind2.Alternative) {
				rowSeparator='|';
				columnSeparator=';';
			}
			IWorkbookNode[][] rows=this.values;
			for (int rowIndex=0; rowIndex<rows.Length; rowIndex++) {
				IWorkbookNode[] row=rows[rowIndex];
				if (row!=null) {
					for (int columnIndex=0; columnIndex<row.Length; columnIndex++) {
						IWorkbookNode item=row[columnIndex];
						if (item!=null) {
							item.AppendTo(builder, context);
						}
						builder.Append(columnSeparator);
					}
					builder.Length=builder.Length-1;
				}
				builder.Append(rowSeparator);
			}
			builder.Length=builder.Length-1;
		}
		builder.Append('}');
	}
	public override bool IsEqualTo(IWorkbookNode other)
	{
		if (other.Kind!=TokenKind3.Array) {
			return false;
		}
		ArrayConstant array=(ArrayConstant)(object)other;
		if (this.values==null || this.values.Length<1) {
			return array.values==null || array.values.Length<=0;
		}
		if (array.values==null || array.values.Length<1) {
			return false;
		}
		if (this.values.Length!=array.values.Length) {
			return false;
		}
		for (int index=0; index<this.values.Length; index++) {
			if (!FormulaEvaluator7.SequenceEqualTokens(this.values[index], array.values[index])) {
				return false;
			}
		}
		return true;
	}
}
