internal partial class ArrayToken : ElementBase
{
		public ArrayToken(FormulaExpression[][] cells)
		{
				// The array is stored as given, not copied, so Cells and Value hand out this same
				// jagged array.
				alcy = cells;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public FormulaExpression[][] Cells()
		{
				return alcy;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override ValueKind Kind()
		{
				return ValueKind.Array;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override object Value()
		{
				return alcy;
		}
		public override ArgumentIndex GetValueType(EvalContext context)
		{
				return ArgumentIndex.Array;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public override byte __n5feceb66ffc86f38d952786c()
		{
				return 32;
		}
		public override FormulaExpression __nef2d127de37b942baad06145(EvalContext context)
		{
				// Needs at least one row with at least one cell; it yields the top-left cell.
				return alcy[0][0];
		}
		public override Binding __n5feceb66ffc86f38d952786c(EvalContext context, ArgumentIndex index)
		{
				return new ValueArray(alcy);
		}
		public override FormulaExpression __n5feceb66ffc86f38d952786c(int row, int column, EvalContext context)
		{
				// A row or column past the end, or a null row, yields EmptyValue.tdw; for a 2×3
				// array, row 2 returns the empty value.
				if (row < alcy.Length) {
						if (alcy[row] != null) {
								if (column < alcy[row].Length) {
										return alcy[row][column];
								}
						}
				}
				return EmptyValue.tdw;
		}
		public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, EvalContext context)
		{
				builder.Append('{');
				if (alcy != null) {
						// The defaults give text like {1,2;3,4}; a SemicolonSeparated context
						// switches them to '|' between rows and ';' between cells, as in
						// {1;2|3;4}.
						char rowSeparator = ';';
						char columnSeparator = ',';
						if (context != null) {
								if (context.gwk() == CellKind.SemicolonSeparated) {
										rowSeparator = '|';
										columnSeparator = ';';
								}
						}
						FormulaExpression[][] rows = alcy;
						int j = 0;
						while (j < rows.Length) {
								FormulaExpression[] row = rows[j];
								if (row != null) {
										int num = 0;
										while (num < row.Length) {
												FormulaExpression item = row[num];
												if (item != null) {
														// A null cell writes nothing, but its separator is
														// still added, so cell positions stay aligned.
														item.__n4ec9599fc203d176a301536c(builder, context);
												}
												builder.Append(columnSeparator);
												num++;
										}
										// Removes the column separator added after the row's last
										// cell.
										builder.Length--;
								}
								builder.Append(rowSeparator);
								j++;
						}
						// Removes the row separator added after the last row, just before the
						// closing brace.
						builder.Length--;
				}
				builder.Append('}');
		}
		public override bool __n5feceb66ffc86f38d952786c(FormulaExpression other)
		{
				// The kind check guards the cast below, so any non-array operand is simply
				// unequal.
				if (other.__nf5ca38f748a1d6eaf726b8a4() != ValueKind.Array) {
						return false;
				}
				ArrayToken token = (ArrayToken)other;
				// A null array and a zero-row array count as equal to each other.
				if (alcy == null || alcy.Length < 1) {
						return token.alcy == null || token.alcy.Length <= 0;
				}
				if (token.alcy == null || token.alcy.Length < 1) {
						return false;
				}
				if (alcy.Length != token.alcy.Length) {
						return false;
				}
				for (int i = 0; i < token.alcy.Length; i++) {
						// Rows are compared pairwise by ArrayHelper.astg; the first unequal row
						// stops the loop.
						if (!ArrayHelper.astg(alcy[i], token.alcy[i])) {
								return false;
						}
				}
				return true;
		}
}
