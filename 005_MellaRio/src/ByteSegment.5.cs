using System;
using System.Text;

/// <summary>
/// Formula token that refers to a slice of raw record data.
/// </summary>
internal class ByteSegment : ArrayBase
{
    #region Variables

    private byte[] data;
    private int offset;
    private int recordSize;

    #endregion Variables

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ByteSegment"/> class.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="recordSize">Size of the record.</param>
    public ByteSegment(byte[] data, int offset, int recordSize)
        : base()
    {
        this.data = data;
        this.offset = offset;
        this.recordSize = recordSize;
    }

    #endregion Constructors

    #region Properties
    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <value>The data.</value>
    public byte[] Bytes
    {
        get { return this.data; }
    }

    /// <summary>
    /// Gets the offset.
    /// </summary>
    /// <value>The offset.</value>
    public int Offset
    {
        get { return this.offset; }
    }
    #endregion Properties

    #region Token Members
    /// <summary>
    /// Gets the type of the token.
    /// </summary>
    /// <value>The type of the token.</value>
    public override TokenKind TokenType
    {
        get { return TokenKind.Extended; }
    }
    /// <summary>
    /// Gets the value of the token.
    /// </summary>
    /// <returns>The value of the token.</returns>
    public override object GetValue()
    {
        return null;
    }
    /// <summary>
    /// Gets the tag.
    /// </summary>
    /// <value>The tag.</value>
    public override byte Tag
    {
        get { return this.data[this.offset]; }
    }

    /// <summary>
    /// Parses the token into an element.
    /// </summary>
    /// <param name="context">The evaluation context.</param>
    /// <returns>The parsed element, or <c>null</c> if the token is not extended.</returns>
    public override Element ParseToken(EvalContext context)
    {
        byte tag = data[offset];
        if (tag != 0x18)
            return null;

        byte subTag = data[offset + 1];
        if (subTag == 0x07)
        {
            int row = BitConverter.ToUInt16(data, offset + 2) + 1;
            int column = data[offset + 4] & 0xFF;
            return new ExpressionToken(new AreaRange(null, row, column, 65535, column));
        }

        return new EmptyValue(ErrorCode.NA);
    }

    /// <summary>
    /// Appends the string representation of the token.
    /// </summary>
    /// <param name="tokenText">Current StringBuilder with filled formula tokens text items.</param>
    /// <param name="context">The evaluation context.</param>
    public override void AppendTo(StringBuilder tokenText, EvalContext context)
    {
        byte tag = data[offset];
        if (tag != 0x18)
            return;

        byte subTag = data[offset + 1];
        if (subTag == 0x07)
        {
            CellValueHolder holder = context.Sheet.GetCells().GetValueHolder(BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 0xFF);
            if (holder != null)
            {
                string text = holder.GetValue() as string;
                if (text != null)
                {
                    tokenText.Append(text);
                    return;
                }
            }
        }
        else if (subTag == 0x1D && context != null && context.ResultKind == ValueKind.Pivot)
        {
            int index = BitConverter.ToInt32(data, offset + 2);
            if (context.Formatter is NameFormatter)
            {
                ((NameFormatter)context.Formatter).AppendName(tokenText, index, context.GetOptions());
                return;
            }
            if (context.Formatter is ReferenceFormatter)
            {
                ((ReferenceFormatter)context.Formatter).AppendName(tokenText, index);
                return;
            }
        }

        tokenText.Append("#NAME?");
    }

    /// <summary>
    /// Compares the specified element.
    /// </summary>
    /// <param name="element">The element.</param>
    /// <returns>
    ///   <c>true</c> if equals, otherwise, <c>false</c>.
    /// </returns>
    public override bool MatchesOperand(Element element)
    {
        if (element.TokenType != TokenKind.Extended)
            return false;

        ByteSegment series = (ByteSegment)element;
        if (recordSize != series.recordSize)
            return false;
        if (data == series.data && offset == series.offset)
            return true;

        for (int i = 0; i < recordSize; i++)
        {
            if (data[offset + i] != series.data[series.offset + i])
            {
                return false;
            }
        }
        return true;
    }

    #endregion Token Members
}
