internal partial class ArrayConstant : ArrayTokenBase {
    /// <summary>
    /// The jagged array is stored by reference as given; rows may be null or have different
    /// lengths, and the cell lookup and text writer below both allow for that.
    /// </summary>
    public ArrayConstant(Token[][] values) {
        aldh = values;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Token[][] GetValues() {
        return aldh;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override TokenKind GetTokenKind() {
        // This is the same kind code that the equality method requires of the other token before
        // it casts that token to ArrayConstant.
        return (TokenKind)6;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object GetRawValue() {
        return aldh;
    }
    public override EvalFlags GetValueKind(ParseContext context) {
        return (EvalFlags)2;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override byte __n5feceb66ffc86f38d952786c() {
        return 32;
    }
    public override Token __nef2d127de37b942baad06145(ParseContext context) {
        // Returns the top-left element, so it needs at least one non-null, non-empty first row.
        return aldh[0][0];
    }
    public override Expression __n5feceb66ffc86f38d952786c(ParseContext context, EvalFlags flags) {
        return new ArrayValueView(aldh);
    }
    /// <summary>
    /// A row or column past the end, or a null row, gives EmptyValue.tdv instead of throwing; for
    /// example, row 3 of a two-row array returns the empty value.
    /// </summary>
    public override Token __n5feceb66ffc86f38d952786c(int row, int column, ParseContext context) {
        if (row >= aldh.Length) {
            return EmptyValue.tdv;
        }
        if (aldh[row] == null) {
            return EmptyValue.tdv;
        }
        if (column >= aldh[row].Length) {
            return EmptyValue.tdv;
        }
        return aldh[row][column];
    }
    /// <summary>
    /// Each element is followed by the column separator and each row by the row separator, and the
    /// trailing one is cut by shortening the builder; rows {1,2} and {3} give "{1,2;3}" by default.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, ParseContext context) {
        builder.Append('{');
        if (aldh != null) {
            char rowSeparator = ';';
            char columnSeparator = ',';
            // When the context reports this type, rows are split by '|' and columns by ';'
            // instead.
            if (context != null && context.gvm() == (TokenType2)14) {
                rowSeparator = '|';
                columnSeparator = ';';
            }
            Token[][] rows = aldh;
            for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++) {
                Token[] row = rows[rowIndex];
                if (row != null) {
                    foreach (Token token in row) {
                        if (token != null) {
                            token.__n785f3ec7eb32f30b90cd0fcf(builder, context);
                        }
                        builder.Append(columnSeparator);
                    }
                    // Drops the column separator that was appended after the row's last element.
                    builder.Length = builder.Length - 1;
                }
                builder.Append(rowSeparator);
            }
            builder.Length = builder.Length - 1;
        }
        builder.Append('}');
    }
    /// <summary>
    /// The kinds must match before the cast. Null or empty arrays equal only each other. Otherwise
    /// the row counts must agree, and each pair of rows is compared with CellFactory.astu.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(Token token) {
        if (token.__nc2356069e9d1e79ca9243781() != (TokenKind)6) {
            return false;
        }
        ArrayConstant other = (ArrayConstant)token;
        if (aldh == null || aldh.Length < 1) {
            return other.aldh == null || other.aldh.Length <= 0;
        }
        if (other.aldh == null || other.aldh.Length < 1) {
            return false;
        }
        if (aldh.Length != other.aldh.Length) {
            return false;
        }
        for (int index = 0; index < aldh.Length; index++) {
            if (!CellFactory.astu(aldh[index], other.aldh[index])) {
                return false;
            }
        }
        return true;
    }
}
