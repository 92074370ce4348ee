/*
 * Represents a constant array literal as a jagged array of rows of elements, reporting itself as
 * an array token with an array result class. Evaluating it yields an ArrayCopy built from the same
 * rows. Element lookups outside the stored bounds return a not-available error value instead of
 * throwing. Formula text is rebuilt inside braces, with separators chosen by the context's style.
 * Equality compares the row count and then each pair of rows.
 */
using System;
using System.Text;

internal class ArrayConstant : ReferenceBase {
	private ArrayElement[][] rows;

	public ArrayConstant(ArrayElement[][] rows) {
		this.rows = rows;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ArrayElement[][] Rows() {
		return this.rows;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override TokenKind TokenType() {
		return TokenKind.Array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object Value() {
		return this.rows;
	}

	public override BorderStyle GetResultClass(ParseContext context) {
		return BorderStyle.Array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override byte TokenCode() {
		return (byte)32;
	}

	public override ArrayElement GetFirstElement(ParseContext context) {
		// Needs at least one row holding at least one element; with an empty rows array this index
		// throws.
		ArrayElement[] firstRow = this.rows[0];
		return firstRow[0];
	}

	public override Expression2 Evaluate(ParseContext context, BorderStyle resultClass) {
		return new ArrayCopy(this.rows);
	}

	public override ArrayElement GetElement(int row, int column, ParseContext context) {
		// Only upper bounds and null rows are checked; in a 2-row array, row 2 returns
		// NotAvailable.
		if (row >= this.rows.Length || this.rows[row] == null || column >= this.rows[row].Length) {
			return ErrorValues.NotAvailable;
		}

		return this.rows[row][column];
	}

	public override void AppendFormula(StringBuilder builder, ParseContext context) {
		builder.Append('{');
		if (this.rows != null) {
			char rowSeparator = ';';
			char columnSeparator = ',';
			// The default uses ';' between rows and ',' between columns; the Regional style
			// switches to '|' between rows and ';' between columns.
			if (context != null && context.Style() == PageMeasure.Regional) {
				rowSeparator = '|';
				columnSeparator = ';';
			}

			foreach (ArrayElement[] row in this.rows) {
				if (row != null) {
					foreach (ArrayElement element in row) {
						if (element != null) {
							element.AppendTo(builder, context);
						}

						builder.Append(columnSeparator);
					}

					// Each element is followed by a column separator, so the trailing one is
					// dropped; a row {1,2} first writes "1,2," and then becomes "1,2".
					builder.Length = builder.Length - 1;
				}

				builder.Append(rowSeparator);
			}

			// The last row separator is trimmed the same way, so two rows give "{1,2;3,4}".
			builder.Length = builder.Length - 1;
		}

		builder.Append('}');
	}

	public override bool IsSameAs(ArrayElement other) {
		if (other.ElementKind() != TokenKind.Array) {
			return false;
		}

		ArrayConstant otherArray = (ArrayConstant)(object)other;
		// Null and zero-length rows both count as empty; two empty arrays are equal, but an empty
		// one never equals a non-empty one.
		bool isEmpty = this.rows == null || this.rows.Length < 1;
		bool otherIsEmpty = otherArray.rows == null || otherArray.rows.Length < 1;
		if (isEmpty || otherIsEmpty) {
			return isEmpty && otherIsEmpty;
		}

		if (this.rows.Length != otherArray.rows.Length) {
			return false;
		}

		for (int index = 0; index < this.rows.Length; index++) {
			if (!ArrayComparer.RowsEqual(this.rows[index], otherArray.rows[index])) {
				return false;
			}
		}

		return true;
	}
}
