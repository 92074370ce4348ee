/*
 * Turns a pattern string into literal pieces split at '@' markers plus recorded fill positions,
 * then formats a value by stitching those pieces around the value's text or by emitting the first
 * piece alone. ParseFormat runs first and fills segments, totalLength and the fill arrays;
 * FormatValueCore then routes values by type to FormatText or FormatNumber, which write into a
 * FormatWriter from the base class. FormatText and CopySegment share writePosition and fillIndex,
 * which FormatText resets before each use. The file also holds BinaryFormulaNode, a two-operand
 * formula node whose operands are built from expression nodes and can be reduced into a new node.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal partial class FormatPatternParser : CaseInsensitiveMatcher
{
    internal FormatPatternParser(FormatContext A_0, string A_1) : base(A_0, A_1)
    {
    }

    internal override int[] GetSegmentLengths()
    {
        return fillValues;
    }

    internal int GetTotalLength()
    {
        return totalLength;
    }

    /// <summary>
    /// Every parse adds one final entry, so segments is never empty; a length of 1 means the
    /// pattern had no '@'.
    /// </summary>
    internal bool IsSingleSegment()
    {
        return segments.Length < 2;
    }

    /// <summary>
    /// Scans A_0 from A_1 up to A_2. Each '@' closes the current piece, and an empty piece is
    /// stored as null. For example, "Name: "@ (with quotes) yields segments ["Name: ", null] and
    /// totalLength 6.
    /// </summary>
    protected override void ParseFormat(char[] A_0, int A_1, int A_2)
    {
        // arrayList holds the pieces; the three lazily created lists run in parallel: segment
        // index, offset within that piece, and fill value of each fill marker.
        ArrayList arrayList = new ArrayList(3);
        ArrayList arrayList2 = null;
        ArrayList arrayList3 = null;
        ArrayList arrayList4 = null;
        StringBuilder stringBuilder = new StringBuilder(A_2 - A_1);
        while (A_1 < A_2)
        {
            switch (A_0[A_1])
            {
                case '@':
                    if (stringBuilder.Length > 0)
                    {
                        arrayList.Add(stringBuilder.ToString());
                        stringBuilder.Length = 0;
                    }
                    else
                    {
                        arrayList.Add(null);
                    }
                    break;

                case '[':
                    // The index SkipBracket returns is used as is, so the shared advance at the
                    // loop's end is skipped.
                    A_1 = FormatUtil.SkipBracket(A_0, A_1, A_2, null, true);
                    continue;

                case '\\':
                    // The character after a backslash is taken literally; a trailing backslash
                    // adds nothing.
                    A_1++;
                    if (A_1 < A_2)
                    {
                        stringBuilder.Append(A_0[A_1]);
                    }
                    break;

                case '"':
                    // The loop stops on the closing quote, which the shared advance then steps
                    // past; an unterminated quote takes the rest of the pattern.
                    A_1++;
                    while (A_1 < A_2 && A_0[A_1] != '"')
                    {
                        stringBuilder.Append(A_0[A_1]);
                        A_1++;
                    }
                    break;

                case '*':
                case '_':
                    // A '*' or '_' uses the next character as its fill argument and consumes it;
                    // as the last character it is dropped with no fill.
                    if (A_1 + 1 < A_2)
                    {
                        if (arrayList2 == null)
                        {
                            arrayList2 = new ArrayList(3);
                            arrayList3 = new ArrayList(3);
                            arrayList4 = new ArrayList(3);
                        }
                        // Fills are recorded in scan order, so their segment indexes never
                        // decrease, which CopySegment relies on.
                        arrayList2.Add(arrayList.Count);
                        arrayList3.Add(stringBuilder.Length);
                        arrayList4.Add(FormatWriter.SelectFill(A_0[A_1] == '*', stringBuilder.Length, A_0[A_1 + 1]));
                        A_1++;
                    }
                    break;

                default:
                    stringBuilder.Append(A_0[A_1]);
                    break;
            }
            A_1++;
        }
        // The trailing piece is always added, even when empty, so a pattern ending in '@' still
        // has a piece after the value.
        if (stringBuilder.Length > 0)
        {
            arrayList.Add(stringBuilder.ToString());
        }
        else
        {
            arrayList.Add(null);
        }
        segments = new char[arrayList.Count][];
        totalLength = 0;
        for (int i = 0; i < segments.Length; i++)
        {
            object obj = arrayList[i];
            if (obj != null)
            {
                this.segments[i] = ((string)obj).ToCharArray();
                this.totalLength += this.segments[i].Length;
            }
        }
        // Without fill markers, the fill arrays are left as they were and later code skips fill
        // handling when fillValues is null.
        if (arrayList4 == null)
        {
            return;
        }
        this.fillValues = new int[arrayList4.Count];
        this.fillSegmentIndexes = new int[this.fillValues.Length];
        this.fillOffsets = new int[this.fillValues.Length];
        for (int i = 0; i < this.fillValues.Length; i++)
        {
            this.fillSegmentIndexes[i] = (int)arrayList2[i];
            this.fillOffsets[i] = (int)arrayList3[i];
            this.fillValues[i] = (int)arrayList4[i];
        }
    }

    public override FormatWriter FormatValue(FormatSource A_0, TypeCode A_1, object A_2)
    {
        return this.FormatValueCore(A_0, A_1, A_2, false);
    }

    internal FormatWriter FormatValueCore(FormatSource A_0, TypeCode A_1, object A_2, bool A_3)
    {
        // The base writer may already have formatted the value; only an Unformatted result is
        // handled here.
        FormatWriter writer = base.CreateWriter(A_0, A_1, A_2);
        if (writer.GetValueKind() != ValueKind3.Unformatted)
        {
            return writer;
        }
        switch (A_1)
        {
            case TypeCode.Boolean:
                // Boolean values are written as upper-case text.
                this.FormatText(A_0, A_2.ToString().ToUpper(), writer, A_3);
                return writer;

            case TypeCode.Int32:
                this.FormatNumber(A_0, (double)(int)A_2, writer, A_3);
                return writer;

            case TypeCode.Double:
                this.FormatNumber(A_0, (double)A_2, writer, A_3);
                return writer;

            case TypeCode.DateTime:
                this.ToSerialDate((DateTime)A_2);
                this.FormatNumber(A_0, this.ToSerialDate((DateTime)A_2), writer, A_3);
                return writer;

            default:
                this.FormatText(A_0, A_2.ToString(), writer, A_3);
                return writer;
        }
    }

    private void FormatNumber(FormatSource A_0, double A_1, FormatWriter A_2, bool A_3)
    {
        // With no '@' in the pattern, the number itself is not shown: only the literal piece is
        // written (with a sign if negative), or scientific text in the "mac" compatibility mode.
        if (this.IsSingleSegment())
        {
            if (FormatUtil.GetCompatibilityMode() != null && FormatUtil.GetCompatibilityMode().ToLower().Equals("mac"))
            {
                this.WriteScientific(A_2, A_1);
                return;
            }
            this.WriteLiteral(A_2, A_1 < 0.0);
            return;
        }
        string text = "";
        if (!A_3)
        {
            // With '@' present, the number is rendered through the general format and the pieces
            // are ignored; when A_3 is true an empty string is written.
            text = ((CaseInsensitiveMatcher)FormatUtil.GetFormatTable().GetGeneralFormat()).CreateWriter(A_0, TypeCode.Double, A_1).GetText();
        }
        this.WriteText(A_2, text);
    }

    private void WriteScientific(FormatWriter A_0, double A_1)
    {
        string text = ToScientific(A_1);
        A_0.SetValue(ValueKind3.String, text);
    }

    private static string ToScientific(double A_0)
    {
        // E6 gives six fraction digits; the first regex then trims trailing zeros from the
        // mantissa.
        string text = A_0.ToString("E6");
        text = Regex.Replace(text, "(\\.\\d*[1-9])0*E", "$1E");
        return Regex.Replace(text, "E(-?\\d*)0*$", new MatchEvaluator(ExpandExponent));
    }

    private void FormatText(FormatSource A_0, string A_1, FormatWriter A_2, bool A_3)
    {
        if (this.IsSingleSegment())
        {
            if (A_3)
            {
                this.WriteLiteral(A_2, false);
                return;
            }
            this.WriteText(A_2, A_1);
            return;
        }
        if (this.fillValues != null)
        {
            A_2.SetFills(this.fillValues);
        }
        char[] array = A_1.ToCharArray();
        // The buffer holds every piece plus one copy of the value per gap; with the example above
        // and "Bob", 6 + 3 * 1 = 9 characters, "Name: Bob".
        char[] array2 = new char[this.totalLength + array.Length * (this.segments.Length - 1)];
        // Both counters must be reset here, since CopySegment advances them across calls.
        this.writePosition = 0;
        this.fillIndex = 0;
        this.CopySegment(array2, 0, A_2);
        for (int i = 1; i < this.segments.Length; i++)
        {
            Array.Copy(array, 0, array2, this.writePosition, array.Length);
            this.writePosition += array.Length;
            this.CopySegment(array2, i, A_2);
        }
        A_2.SetValue(ValueKind3.String, array2);
    }

    private void WriteText(FormatWriter A_0, string A_1)
    {
        // Plain text output clears any fills and colour the writer already held.
        A_0.SetFills(null);
        A_0.SetColor(Color.Empty);
        A_0.SetValue(ValueKind3.String, A_1);
    }

    private void WriteLiteral(FormatWriter A_0, bool A_1)
    {
        // Only segment 0 exists on this path, so each fill's offset is its final position; a
        // leading '-' shifts every fill right by one.
        if (this.fillValues != null)
        {
            A_0.SetFills(this.fillValues);
            int num = 0;
            for (int i = 0; i < this.fillValues.Length; i++)
            {
                if (A_1)
                {
                    A_0.SetFillPosition(num, 1 + this.fillOffsets[i]);
                }
                else
                {
                    A_0.SetFillPosition(num, this.fillOffsets[i]);
                }
                num++;
            }
        }
        char[] array;
        if (this.segments[0] != null)
        {
            if (A_1)
            {
                array = new char[this.segments[0].Length + 1];
                Array.Copy(this.segments[0], 0, array, 1, this.segments[0].Length);
                array[0] = '-';
            }
            else
            {
                array = this.segments[0];
            }
        }
        else if (A_1)
        {
            array = new char[]
            {
                '-'
            };
        }
        else
        {
            array = new char[0];
        }
        A_0.SetValue(ValueKind3.String, array);
    }

    private void CopySegment(char[] A_0, int A_1, FormatWriter A_2)
    {
        if (this.fillValues != null)
        {
            // Fills belonging to piece A_1 are placed at the current write position plus their
            // offset, before the piece's characters are copied.
            while (this.fillIndex < this.fillSegmentIndexes.Length && this.fillSegmentIndexes[this.fillIndex] == A_1)
            {
                A_2.SetFillPosition(this.fillIndex, this.writePosition + this.fillOffsets[this.fillIndex]);
                this.fillIndex++;
            }
        }
        char[] array = this.segments[A_1];
        if (array != null)
        {
            Array.Copy(array, 0, A_0, this.writePosition, array.Length);
            this.writePosition += array.Length;
        }
    }

    public override ValueKind3 GetResultKind()
    {
        return ValueKind3.String;
    }

    public override void Accept(FormatVisitor A_0)
    {
    }

    private static string ExpandExponent(Match A_0)
    {
        char c = "EKMOQS"[(int)(A_0.Value[0] - '-')];
        return c.ToString().Replace("", "");
    }
}

internal partial class BinaryFormulaNode : FormulaBase
{
    /// <summary>
    /// Builds both operands from the token's left and right operand nodes and keeps its operator
    /// code.
    /// </summary>
    public BinaryFormulaNode(FunctionToken A_0, ParseContext A_1, CellValue A_2) : base(A_1, BinaryFormulaNode.BuildOperands(A_0.GetLeftOperand(), A_0.GetRightOperand(), A_1, A_2))
    {
        this.cellValue = A_2;
        this.operatorCode = A_0.GetOperatorCode();
    }

    public BinaryFormulaNode(byte A_0, ExpressionNode A_1, ExpressionNode A_2, ParseContext A_3, CellValue A_4) : base(A_3, BinaryFormulaNode.BuildOperands(A_1, A_2, A_3, A_4))
    {
        this.cellValue = A_4;
        this.operatorCode = A_0;
    }

    private BinaryFormulaNode(byte A_0, ParseContext A_1, CellCollection2 A_2, CellCollection2 A_3, CellValue A_4) : base(A_1, new CellCollection2[]
    {
        A_2,
        A_3
    })
    {
        this.cellValue = A_4;
        this.operatorCode = A_0;
    }

    /// <summary>
    /// A null expression node leaves its slot null, so later code checks each operand before use.
    /// </summary>
    private static CellCollection2[] BuildOperands(ExpressionNode A_0, ExpressionNode A_1, ParseContext A_2, CellValue A_3)
    {
        CellCollection2[] array = new CellCollection2[2];
        if (A_0 != null)
        {
            array[0] = A_0.Build(A_2, A_3);
        }
        if (A_1 != null)
        {
            array[1] = A_1.Build(A_2, A_3);
        }
        return array;
    }

    public override TokenKind GetKind()
    {
        return TokenKind.BinaryOperation;
    }

    public override CellCollection2 Reduce(int A_0)
    {
        if (this.reduceMode != 1)
        {
            // Unless reduceMode is 1, returns a new node with the same operator, context and cell
            // value whose operands are each reduced with A_0; otherwise this node is returned
            // unchanged.
            return new BinaryFormulaNode(this.operatorCode, this.parseContext, (this.operands[0] == null) ? null : this.operands[0].ApplyReduce(A_0), (this.operands[1] == null) ? null : this.operands[1].ApplyReduce(A_0), this.cellValue);
        }
        return this;
    }

    public override CellCollection2 ReduceReversed(int A_0)
    {
        // Mirrors Reduce, but uses reversedReduceMode and each operand's ApplyReduceReversed.
        if (this.reversedReduceMode != 1)
        {
            return new BinaryFormulaNode(this.operatorCode, this.parseContext, (this.operands[0] == null) ? null : this.operands[0].ApplyReduceReversed(A_0), (this.operands[1] == null) ? null : this.operands[1].ApplyReduceReversed(A_0), this.cellValue);
        }
        return this;
    }
}
