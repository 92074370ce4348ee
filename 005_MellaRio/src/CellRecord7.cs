/*
 * Holds one rule with two operands, a formula and a value, each kept as source text and as encoded
 * bytes. Either form can be rebuilt from the other. Setting the bytes clears the cached text, so
 * the text getters decode it again at the context's anchor position. Setting the text encodes it
 * only once the context has ranges; until then SyncBytesFromText does that encoding. Records can
 * also be filled from a binary record (LoadFromBytes) or copied from another record, which rebases
 * the bytes between sheets. The resultKind chooses how ToFormulaString builds a formula and which
 * helper objects ApplyToRange shifts when rows or columns move.
 */
using System;
using System.Collections;
using System.Text;

internal partial class CellRecord7
{
    /// <summary>
    /// Supplies the ranges (bbco), the anchor position (bbda) and the sheet used for encoding,
    /// decoding and copying.
    /// </summary>
    internal CellRangeContext Context;

    /// <summary>
    /// Comparison kind. The default is Between, and only Between and NotBetween make LoadFromBytes
    /// read a second operand into valueBytes.
    /// </summary>
    internal CellKind2 valueKind;

    /// <summary>
    /// Chooses the branch taken by ToFormulaString and ApplyToRange. The constructor sets CellIs.
    /// </summary>
    internal CellKind4 resultKind;

    /// <summary>
    /// Encoded first operand, paired with formulaText. Either one may be null while the other holds
    /// the operand.
    /// </summary>
    private byte[] formulaBytes;

    /// <summary>
    /// Encoded second operand, paired with valueText in the same way as formulaBytes and
    /// formulaText.
    /// </summary>
    private byte[] valueBytes;

    /// <summary>
    /// The constructor sets a fixed prefix followed by a new Guid, so each instance gets a
    /// different name.
    /// </summary>
    private string uniqueName;

    internal string formulaText;

    internal string valueText;

    /// <summary>
    /// Created on first read of Expression. LoadFromBytes fills it through ahdl.
    /// </summary>
    internal CellStyle4 expressionStack;

    private bool isCalculated;

    private int options;

    /// <summary>
    /// Set to -1 by the constructor until a caller assigns a position.
    /// </summary>
    private int index;

    private ArgumentList evaluator;

    private ConditionalRule validation;

    private AxisSettings formatting;

    private CellReference style;

    private AnnotationSet annotations;

    private CellFormat11 format;

    /// <summary>
    /// The setter clears formulaText, so the next FormulaText read decodes the new bytes instead of
    /// returning stale text.
    /// </summary>
    internal byte[] FormulaBytes
    {
        get { return formulaBytes; }
        set
        {
            formulaBytes = value;
            formulaText = null;
        }
    }

    internal string UniqueName
    {
        get { return uniqueName; }
        set { uniqueName = value; }
    }

    /// <summary>
    /// The setter clears valueText for the same reason the FormulaBytes setter clears formulaText.
    /// </summary>
    internal byte[] ValueBytes
    {
        get { return valueBytes; }
        set
        {
            valueBytes = value;
            valueText = null;
        }
    }

    /// <summary>
    /// The Guid makes each record's name different. The two kinds are set here because
    /// LoadFromBytes only overwrites them for the codes it recognises.
    /// </summary>
    internal CellRecord7(CellRangeContext context)
    {
        Guid g = Guid.NewGuid();
        uniqueName = "{302B5D82-7907-4c28-AA06-49A11D0B" + g.ToString() + "}";
        index = -1;
        Context = context;
        resultKind = CellKind4.CellIs;
        valueKind = CellKind2.Between;
    }

    /// <summary>
    /// Deep-copies source into this record. The source's anchor gives the row and column; without
    /// an anchor, 0,0 is used. Byte operands are rebased by mcb from the source sheet to the target
    /// sheet. When cellFormat is non-null, abza is false and abzd is set, aoxr also applies abzd to
    /// the rebased bytes. Text is copied only when the source has no bytes. Helper objects are
    /// rebuilt as new instances that copy from the source's ones. Any field whose source
    /// counterpart is null keeps its current value.
    /// </summary>
    internal void CopyFrom(CellRecord7 source, CellFormat9 cellFormat)
    {
        SheetContext3 sourceSheet, targetSheet;
        int row, column;
        sourceSheet = source.Context.bbcm.apgd.lmu();
        targetSheet = Context.bbcm.apgd.lmu();
        int[] position = source.Context.bbda();
        if (position != null)
        {
            row = position[0];
            column = position[1];
        }
        else
        {
            row = 0;
            column = 0;
        }
        if (source.formulaBytes != null)
        {
            // A source formulaBytes is passed to mcb together with -1 and the anchor row and
            // column, so the rebased bytes fit the target sheet.
            formulaBytes = BinaryCodec.mcb(sourceSheet, targetSheet, source.formulaBytes, -1, row, column);
            if (cellFormat != null && !cellFormat.abza && cellFormat.abzd != null)
                CellWriter2.aoxr(formulaBytes, -1, formulaBytes.Length, cellFormat.abzd, targetSheet);
        }
        else if (source.formulaText != null)
            formulaText = source.formulaText;
        if (source.valueBytes != null)
        {
            valueBytes = BinaryCodec.mcb(sourceSheet, targetSheet, source.valueBytes, -1, row, column);
            if (cellFormat != null && !cellFormat.abza && cellFormat.abzd != null)
                CellWriter2.aoxr(valueBytes, -1, valueBytes.Length, cellFormat.abzd, targetSheet);
        }
        else if (source.valueText != null)
            valueText = source.valueText;
        // source.Expression is read only after the null check, so this read never creates a stack
        // on the source.
        if (source.expressionStack != null)
        {
            expressionStack = new CellStyle4(Context.bbcm.apgd.lmu());
            expressionStack.apaw(source.Expression);
        }
        resultKind = source.resultKind;
        valueKind = source.valueKind;
        options = source.options;
        isCalculated = source.isCalculated;
        if (source.annotations != null)
        {
            annotations = new AnnotationSet();
            annotations.mil(source.annotations);
        }
        if (source.formatting != null)
        {
            formatting = new AxisSettings(Context.bbcm.apgd.lmu().tby(), this);
            formatting.axyy(source.formatting, cellFormat, row, column);
        }
        if (source.validation != null)
        {
            validation = new ConditionalRule(Context.bbcm.apgd.lmu().tby(), this);
            validation.rfg(source.validation, cellFormat, row, column);
        }
        if (source.evaluator != null)
        {
            evaluator = new ArgumentList(this);
            evaluator.opq(source.evaluator, cellFormat, row, column);
        }
        // format is assigned directly rather than rebuilt like the other helper fields.
        format = source.format;
        if (source.style != null)
        {
            style = new CellReference();
            style.axyn(source.style);
        }
    }

    /// <summary>
    /// Same copy as the other overload, but with no cellFormat step, and null is passed to the
    /// helper copies. This overload has no 0,0 fallback, so the source context must return a
    /// position from bbda.
    /// </summary>
    internal void CopyFrom(CellRecord7 source)
    {
        SheetContext3 sourceSheet, targetSheet;
        int row, column;
        sourceSheet = source.Context.bbcm.apgd.lmu();
        targetSheet = Context.bbcm.apgd.lmu();
        int[] position = source.Context.bbda();
        row = position[0];
        column = position[1];
        if (source.formulaBytes != null)
            formulaBytes = BinaryCodec.mcb(sourceSheet, targetSheet, source.formulaBytes, -1, row, column);
        else if (source.formulaText != null)
            formulaText = source.formulaText;
        if (source.valueBytes != null)
            valueBytes = BinaryCodec.mcb(sourceSheet, targetSheet, source.valueBytes, -1, row, column);
        else if (source.valueText != null)
            valueText = source.valueText;
        if (source.expressionStack != null)
        {
            expressionStack = new CellStyle4(Context.bbcm.apgd.lmu());
            expressionStack.apaw(source.Expression);
        }
        resultKind = source.resultKind;
        valueKind = source.valueKind;
        options = source.options;
        isCalculated = source.isCalculated;
        if (source.annotations != null)
        {
            annotations = new AnnotationSet();
            annotations.mil(source.annotations);
        }
        if (source.formatting != null)
        {
            formatting = new AxisSettings(Context.bbcm.apgd.lmu().tby(), this);
            formatting.axyy(source.formatting, null, row, column);
        }
        if (source.validation != null)
        {
            validation = new ConditionalRule(Context.bbcm.apgd.lmu().tby(), this);
            validation.rfg(source.validation, null, row, column);
        }
        if (source.evaluator != null)
        {
            evaluator = new ArgumentList(this);
            evaluator.opq(source.evaluator, null, row, column);
        }
        format = source.format;
        if (source.style != null)
        {
            style = new CellReference();
            style.axyn(source.style);
        }
    }

    /// <summary>
    /// The getter decodes formulaBytes lazily at the anchor cell and caches the result. Without an
    /// anchor it returns null even when bytes exist.
    /// </summary>
    public string FormulaText
    {
        get
        {
            if (formulaText == null && formulaBytes != null)
            {
                int[] position = Context.bbda();
                if (position != null)
                    formulaText = DecodeString(formulaBytes, -1, position[0], position[1]);
            }
            return formulaText;
        }
        set
        {
            // Null, empty and this one fixed string all clear both forms of the operand.
            if (value == null || value == "" || value == "c467")
            {
                formulaText = null;
                formulaBytes = null;
                return;
            }
            formulaText = value;
            formulaBytes = null;
            // With no ranges yet, only the text is kept. SyncBytesFromText encodes it later.
            if (Context.bbco.Count == 0)
                return;
            formulaBytes = EncodeFormula(value);
            // When aoxr returns true for the new bytes, the text cache is dropped, so the getter
            // later returns the decoded bytes instead of the text as typed.
            if (CellWriter2.aoxr(Context.bbcr.lmu(), formulaBytes, -1, false))
                formulaText = null;
        }
    }

    /// <summary>
    /// Returns the formula decoded relative to the given cell, but only if some range contains that
    /// cell; otherwise it returns null. The result bypasses the formulaText cache.
    /// </summary>
    public string GetTextAt(int row, int column)
    {
        bool found = false;
        int con;
        for (con = 0; con < Context.bbco.Count; ++con)
        {
            CellRange4 range = (CellRange4)Context.bbco[con];
            // Row is checked against FirstColumn..aedg and column against FirstRow..aedi.
            // AppendRange also treats these fields as the row and column bounds.
            if (!(row < range.FirstColumn || row > range.aedg || column < range.FirstRow || column > range.aedi))
            {
                found = true;
                break;
            }
        }
        if (!found)
            return null;
        return DecodeString(formulaBytes, -1, row, column);
    }

    /// <summary>
    /// Mirrors FormulaText for the second operand, with the same lazy decode, clearing rules and
    /// deferred encoding.
    /// </summary>
    public string ValueText
    {
        get
        {
            if (valueText == null && valueBytes != null)
            {
                int[] position = Context.bbda();
                if (position != null)
                    valueText = DecodeString(valueBytes, -1, position[0], position[1]);
            }
            return valueText;
        }
        set
        {
            if (value == null || value == "" || value == "c467")
            {
                valueText = null;
                valueBytes = null;
                return;
            }
            valueText = value;
            valueBytes = null;
            if (Context.bbco.Count == 0)
                return;
            valueBytes = EncodeFormula(value);
            if (CellWriter2.aoxr(Context.bbcr.lmu(), valueBytes, -1, false))
                valueText = null;
        }
    }

    /// <summary>
    /// Mirrors GetTextAt but decodes valueBytes. It uses the same containment test against every
    /// range in bbco.
    /// </summary>
    public string GetValueTextAt(int row, int column)
    {
        bool found = false;
        int con;
        for (con = 0; con < Context.bbco.Count; ++con)
        {
            CellRange4 range = (CellRange4)Context.bbco[con];
            if (!(row < range.FirstColumn || row > range.aedg || column < range.FirstRow || column > range.aedi))
            {
                found = true;
                break;
            }
        }
        if (!found)
            return null;
        return DecodeString(valueBytes, -1, row, column);
    }

    public CellKind2 Kind
    {
        get { return valueKind; }
        set { valueKind = value; }
    }

    public bool IsCalculated
    {
        get { return isCalculated; }
        set { isCalculated = value; }
    }

    public int Options
    {
        get { return options; }
        set { options = value; }
    }

    internal int Index
    {
        get { return index; }
        set { index = value; }
    }

    /// <summary>
    /// Resolved through bbcr.lmu(). CopyFrom reaches its sheets through bbcm.apgd.lmu() instead.
    /// </summary>
    internal SheetContext3 Sheet
    {
        get { return Context.bbcr.lmu(); }
    }

    /// <summary>
    /// On first read, creates a stack on Sheet and seeds it with apat(0x00), so callers never get
    /// null.
    /// </summary>
    public CellStyle4 Expression
    {
        get
        {
            if (expressionStack == null)
            {
                expressionStack = new CellStyle4(Sheet);
                expressionStack.apat(0x00);
            }
            return expressionStack;
        }
        set { expressionStack = value; }
    }

    public CellKind4 Result
    {
        get { return resultKind; }
        set { resultKind = value; }
    }

    /// <summary>
    /// Byte 0 is the type (1 or 2), byte 1 the comparison code (0 to 8), bytes 2 and 4 are Int16
    /// operand lengths, and ahdl parses from offset 6 into Expression. ahdl returns where the
    /// operand data starts. Unrecognised codes leave the current kinds unchanged. Each operand is
    /// stored with a 2-byte length prefix, so a length of 5 gives a 7-byte formulaBytes. The fields
    /// are written directly, so cached text is not cleared.
    /// </summary>
    internal void LoadFromBytes(byte[] data, int offset)
    {
        byte type = data[0];
        switch (type)
        {
            case 0x01:
                Result = CellKind4.CellIs;
                break;
            case 0x02:
                Result = CellKind4.Expression;
                break;
        }
        byte comparison = data[1];
        switch (comparison)
        {
            case 0x00:
                valueKind = CellKind2.None;
                break;
            case 0x01:
                valueKind = CellKind2.Between;
                break;
            case 0x02:
                valueKind = CellKind2.NotBetween;
                break;
            case 0x03:
                valueKind = CellKind2.Equal;
                break;
            case 0x04:
                valueKind = CellKind2.NotEqual;
                break;
            case 0x05:
                valueKind = CellKind2.Greater;
                break;
            case 0x06:
                valueKind = CellKind2.Less;
                break;
            case 0x07:
                valueKind = CellKind2.GreaterOrEqual;
                break;
            case 0x08:
                valueKind = CellKind2.LessOrEqual;
                break;
        }
        int length = BitConverter.ToInt16(data, 2);
        int position = ByteOffsetCalculator.ahdl(data, 6, Expression);
        // The buffer is length + 2 bytes: the first two bytes of the length's little-endian
        // encoding, then the operand data copied from position.
        byte[] buffer = new byte[length + 2];
        Array.Copy(BitConverter.GetBytes(length), 0, buffer, 0, 2);
        Array.Copy(data, position, buffer, 2, length);
        formulaBytes = buffer;
        // The second operand starts right after the first. With a first length of 5 it is read
        // from position + 5, using the Int16 at byte 4.
        if (valueKind == CellKind2.Between || valueKind == CellKind2.NotBetween)
        {
            position += length;
            length = BitConverter.ToInt16(data, 4);
            buffer = new byte[length + 2];
            Array.Copy(BitConverter.GetBytes(length), 0, buffer, 0, 2);
            Array.Copy(data, position, buffer, 2, length);
            valueBytes = buffer;
        }
    }

    /// <summary>
    /// Encodes a constant operand. Text for which bbis is false becomes a 0x17 string token. When
    /// afof is true it has a 2-byte character count and UTF-16 data. Otherwise it has a 1-byte
    /// count, then a flag byte of 0 if the bbio output is as long as the text and 1 if not, then
    /// that output. Other text is parsed as a number. Whole numbers from 0 to 65535 take 3 bytes,
    /// for example "42" gives 1E 2A 00. Any other number takes 9 bytes, for example "2.5" or "-1"
    /// gives 1F followed by the 8-byte double.
    /// </summary>
    internal byte[] EncodeValue(string text)
    {
        double number;
        byte[] result;
        if (Sheet.tby().afof())
        {
            if (!TextHelper2.bbis(text))
            {
                byte[] unicode = Encoding.Unicode.GetBytes(text);
                result = new byte[unicode.Length + 3];
                result[0] = 0x17;
                Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, result, 1, 2);
                Array.Copy(unicode, 0, result, 3, unicode.Length);
                return result;
            }
        }
        else if (!TextHelper2.bbis(text))
        {
            byte[] compressed = TextHelper2.bbio(text);
            result = new byte[compressed.Length + 3];
            result[0] = 0x17;
            // The count is cast to a byte, so text longer than 255 characters wraps in this field.
            result[1] = (byte)text.Length;
            result[2] = (byte)(compressed.Length == text.Length ? 0x00 : 0x01);
            Array.Copy(compressed, 0, result, 3, compressed.Length);
            return result;
        }
        // double.Parse uses the current culture and throws if the text cannot be parsed.
        number = double.Parse(text);
        if (number == (int)number && number >= 0 && number <= ushort.MaxValue)
        {
            result = new byte[3];
            result[0] = 0x1E;
            Array.Copy(BitConverter.GetBytes((ushort)number), 0, result, 1, 2);
            return result;
        }
        result = new byte[9];
        result[0] = 0x1F;
        Array.Copy(BitConverter.GetBytes(number), 0, result, 1, 8);
        return result;
    }

    /// <summary>
    /// Null or empty text throws. Text starting with '=' is parsed as a formula by tdd().mcb at the
    /// anchor cell with relative references, which requires bbcz() to be at least 1. Any other text
    /// becomes a constant from EncodeValue with a length prefix. When afof is true, the prefix is 4
    /// bytes and the buffer has 4 more zero bytes at the end; otherwise the prefix is 2 bytes. For
    /// example, "42" without afof gives 03 00 1E 2A 00.
    /// </summary>
    internal byte[] EncodeFormula(string text)
    {
        if (text == null || text.Equals(""))
            throw new SpreadsheetException(ErrorCode.InvalidArgument, "xva");
        bool isValue = !(text[0] == '=');
        if (!isValue)
        {
            if (Context.bbcz() >= 1)
            {
                int[] position = Context.bbda();
                return Sheet.tdd().mcb(text, position[0], position[1], BreakMode.None, ReferenceKind.Relative, true, true);
            }
            throw new SpreadsheetException(ErrorCode.InvalidArgument, "xvb");
        }
        byte[] encoded = EncodeValue(text);
        byte[] result;
        if (Sheet.tby().afof())
        {
            result = new byte[encoded.Length + 8];
            Array.Copy(BitConverter.GetBytes(encoded.Length), 0, result, 0, 4);
            Array.Copy(encoded, 0, result, 4, encoded.Length);
            return result;
        }
        result = new byte[encoded.Length + 2];
        Array.Copy(BitConverter.GetBytes(encoded.Length), 0, result, 0, 2);
        Array.Copy(encoded, 0, result, 2, encoded.Length);
        return result;
    }

    /// <summary>
    /// Returns null for null data. aoxy renders the bytes as text for the given cell. When aoxr
    /// reports true, the first character is dropped, and if a quote follows, the outer quotes are
    /// also dropped. For example, rendered ="abc" becomes "abc" and then abc.
    /// </summary>
    internal string DecodeString(byte[] data, int offset, int row, int column)
    {
        if (data == null)
            return null;
        bool quoted = CellWriter2.aoxr(Sheet, data, offset, true);
        string text = Sheet.tbe().aoxy(offset, data, row, column, true);
        if (!quoted)
            return text;
        text = text.Substring(1);
        // Drops the first and last characters together, assuming the closing quote is the last
        // character.
        if (text.Length > 0 && text[0] == '"')
            text = text.Substring(1, text.Length - 2);
        return text;
    }

    /// <summary>
    /// Encodes any operand that has text but no bytes, such as one set before the context had
    /// ranges. It throws under the same conditions as EncodeFormula.
    /// </summary>
    internal void SyncBytesFromText()
    {
        if (formulaText != null && formulaBytes == null)
            formulaBytes = EncodeFormula(formulaText);
        if (valueText != null && valueBytes == null)
            valueBytes = EncodeFormula(valueText);
    }

    /// <summary>
    /// Never returns null. A null body gives "", a leading '=' is removed, and any other body is
    /// wrapped in quotes with inner quotes doubled, for example a"b becomes "a""b".
    /// </summary>
    private string QuoteFormulaBody()
    {
        string body = FormulaBody;
        if (body == null)
            return "";
        if (body.Length > 0 && body[0] == '=')
            return body.Substring(1);
        return "\"" + EscapeQuotes(body) + "\"";
    }

    /// <summary>
    /// Returns null when there is no anchor, when the resultKind has no branch here, or when a
    /// branch appends nothing. The anchor's address is inserted into each branch's output.
    /// </summary>
    internal string ToFormulaString()
    {
        int[] position = Context.bbda();
        if (position == null)
            return null;
        string address = AddressParser.avfc(position[0], position[1]);
        StringBuilder frp = new StringBuilder();
        string text;
        switch (resultKind)
        {
            case CellKind4.TopBottom:
                // GetStyle is used so that building the string never creates a style. TopBottom
                // also requires exactly one range.
                CellReference rank = GetStyle();
                if (rank == null || Context.bbco.Count != 1)
                    break;
                string ranges = JoinRanges(Context.bbco);
                // axyo chooses between the two layouts, axyp chooses '-' or '+' at each sign, and
                // axyn supplies the factor that is appended.
                if (rank.axyo())
                {
                    frp.Append("AVERAGE(");
                    frp.Append(ranges);
                    frp.Append(')');
                    frp.Append('*');
                    frp.Append(rank.axyn());
                    frp.Append("+");
                    frp.Append(rank.axyp() ? "-" : "+");
                    frp.Append(ranges);
                    frp.Append(',');
                    frp.Append("AVERAGE(");
                    frp.Append(ranges);
                    frp.Append(')');
                    frp.Append('*');
                    frp.Append(rank.axyn());
                    frp.Append("+");
                    frp.Append(rank.axyp() ? "-" : "+");
                    frp.Append(ranges);
                    frp.Append("+");
                    frp.Append(rank.axyp() ? "-" : "+");
                    frp.Append(address);
                    break;
                }
                frp.Append("");
                frp.Append(rank.axyp() ? "-" : "+");
                frp.Append(ranges);
                frp.Append("");
                frp.Append(rank.axyn());
                frp.Append("");
                frp.Append(ranges);
                frp.Append("");
                frp.Append(rank.axyp() ? "-" : "+");
                frp.Append(address);
                break;
            case CellKind4.UniqueValues:
                // UniqueValues and DuplicateValues share BuildRangeFormula and differ only in the
                // '=' or '>' symbol.
                return BuildRangeFormula('=', address);
            case CellKind4.DuplicateValues:
                return BuildRangeFormula('>', address);
            case CellKind4.ContainsText:
                // QuoteFormulaBody never returns null, so this check always passes.
                text = QuoteFormulaBody();
                if (text != null)
                {
                    frp.Append("");
                    frp.Append(text);
                    frp.Append("");
                    frp.Append(address);
                    frp.Append("");
                }
                break;
            case CellKind4.NotContainsText:
                text = QuoteFormulaBody();
                if (text != null)
                {
                    frp.Append("");
                    frp.Append(text);
                    frp.Append("");
                    frp.Append(address);
                    frp.Append("");
                }
                break;
            case CellKind4.BeginsWith:
                text = QuoteFormulaBody();
                if (text != null)
                {
                    frp.Append("");
                    frp.Append(address);
                    frp.Append("");
                    frp.Append(text);
                    frp.Append("");
                    frp.Append(text);
                }
                break;
            case CellKind4.EndsWith:
                text = QuoteFormulaBody();
                if (text != null)
                {
                    frp.Append("");
                    frp.Append(address);
                    frp.Append("");
                    frp.Append(text);
                    frp.Append("");
                    frp.Append(text);
                }
                break;
            case CellKind4.ContainsBlanks:
                frp.Append("");
                frp.Append(address);
                frp.Append("");
                break;
            case CellKind4.NotContainsBlanks:
                frp.Append("");
                frp.Append(address);
                frp.Append("");
                break;
            case CellKind4.ContainsErrors:
                frp.Append("");
                frp.Append(address);
                frp.Append("");
                break;
            case CellKind4.NotContainsErrors:
                frp.Append("");
                frp.Append(address);
                frp.Append("");
                break;
            case CellKind4.TimePeriod:
                // The time-period branch depends on Format. An unmatched value appends nothing, so
                // the method returns null.
                switch (Format)
                {
                    case CellFormat11.Today:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.Yesterday:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.Tomorrow:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.Last7Days:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.ThisMonth:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.LastMonth:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.NextMonth:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.ThisWeek:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.LastWeek:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                    case CellFormat11.NextWeek:
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        frp.Append(address);
                        frp.Append("");
                        break;
                }
                break;
        }
        if (frp.Length == 0)
            return null;
        return frp.ToString();
    }

    /// <summary>
    /// Doubles each quote so the text can sit inside a quoted formula literal.
    /// </summary>
    private string EscapeQuotes(string text)
    {
        return text.Replace("\"", "\"\"");
    }

    /// <summary>
    /// For each range, appends the quoted absolute range, the address and ')', with '+' between
    /// entries, then the symbol and the address. With no ranges, only the opening brace, symbol and
    /// address remain.
    /// </summary>
    private string BuildRangeFormula(char symbol, string address)
    {
        StringBuilder frp = new StringBuilder();
        frp.Append("{");
        for (int con = 0; con < Context.bbco.Count; ++con)
        {
            CellRange4 range = (CellRange4)Context.bbco[con];
            frp.Append("\"");
            AppendRange(range, frp);
            frp.Append("\"");
            frp.Append(address);
            frp.Append(')');
            if (con != Context.bbco.Count - 1)
                frp.Append('+');
        }
        frp.Append(symbol);
        frp.Append("");
        frp.Append(address);
        frp.Append("");
        return frp.ToString();
    }

    /// <summary>
    /// Parentheses appear only with more than one range. For example, one range gives $A$1:$B$3,
    /// two give ($A$1:$B$3,$D$1:$D$2), and none gives an empty string.
    /// </summary>
    private string JoinRanges(ArrayList ranges)
    {
        StringBuilder frp = new StringBuilder();
        if (ranges.Count > 1)
            frp.Append('(');
        for (int con = 0; con < ranges.Count; ++con)
        {
            CellRange4 range = (CellRange4)ranges[con];
            AppendRange(range, frp);
            if (con != ranges.Count - 1)
                frp.Append(',');
        }
        if (ranges.Count > 1)
            frp.Append(')');
        return frp.ToString();
    }

    /// <summary>
    /// Column letters come from avfd of FirstRow and aedi. Row numbers are FirstColumn + 1 and aedg
    /// + 1, because the stored rows are zero-based. With FirstRow 0, FirstColumn 0, aedi 1 and aedg
    /// 2, and avfd giving A and B, the result is $A$1:$B$3.
    /// </summary>
    private void AppendRange(CellRange4 range, StringBuilder frp)
    {
        frp.Append("$");
        frp.Append(AddressParser.avfd(range.FirstRow));
        frp.Append("$");
        frp.Append(range.FirstColumn + 1);
        frp.Append(":");
        frp.Append("$");
        frp.Append(AddressParser.avfd(range.aedi));
        frp.Append("$");
        frp.Append(range.aedg + 1);
    }

    /// <summary>
    /// Created on first read through ArgumentList.opq, so reading it also attaches a new helper to
    /// this record.
    /// </summary>
    public ArgumentList Evaluator
    {
        get
        {
            if (evaluator == null)
                evaluator = ArgumentList.opq(this);
            return evaluator;
        }
        internal set { evaluator = value; }
    }

    /// <summary>
    /// Created on first read through ConditionalRule.rfg with the sheet's tby() and this record.
    /// </summary>
    public ConditionalRule Validation
    {
        get
        {
            if (validation == null)
                validation = ConditionalRule.rfg(Sheet.tby(), this);
            return validation;
        }
        internal set { validation = value; }
    }

    /// <summary>
    /// Created on first read through AxisSettings.axyy, in the same way as Validation.
    /// </summary>
    public AxisSettings Formatting
    {
        get
        {
            if (formatting == null)
                formatting = AxisSettings.axyy(Sheet.tby(), this);
            return formatting;
        }
        internal set { formatting = value; }
    }

    public CellReference Style
    {
        get
        {
            if (style == null)
                style = new CellReference();
            return style;
        }
        internal set { style = value; }
    }

    /// <summary>
    /// Returns the raw field, which may be null, unlike Style, which creates a style on first
    /// access.
    /// </summary>
    internal CellReference GetStyle()
    {
        return style;
    }

    public AnnotationSet Annotations
    {
        get
        {
            if (annotations == null)
                annotations = new AnnotationSet();
            return annotations;
        }
    }

    /// <summary>
    /// Strips a leading =" and the final character when the value text is longer than 2 characters,
    /// so ="abc" gives abc. Shorter values and values without that prefix are returned as they are.
    /// </summary>
    public string FormulaBody
    {
        get
        {
            string body = ValueText;
            if (body != null && body != "" && body.Length > 2 && body[0] == '=' && body[1] == '"')
                body = body.Substring(2, body.Length - 3);
            return body;
        }
    }

    /// <summary>
    /// Goes through the ValueText setter, so the same clearing and encoding rules apply.
    /// </summary>
    public void AssignValueText(string text)
    {
        ValueText = text;
    }

    public CellFormat11 Format
    {
        get { return format; }
        set { format = value; }
    }

    /// <summary>
    /// True only for IconSet rules whose category is one of the three listed. Reading Evaluator
    /// here creates one if none exists.
    /// </summary>
    internal bool HasTextValue()
    {
        if (Result == CellKind4.IconSet)
        {
            ValueCategory category = Evaluator.zalnenor();
            if (category == ValueCategory.ThreeStars || category == ValueCategory.ThreeTriangles || category == ValueCategory.FiveBoxes)
                return true;
            return false;
        }
        return false;
    }

    /// <summary>
    /// True only when the result kind is DataBar.
    /// </summary>
    internal bool IsBoolean()
    {
        return Result == CellKind4.DataBar;
    }

    /// <summary>
    /// Shifts the rule after rows or columns are inserted or removed. Text-only operands are
    /// encoded first so they shift too. The byte setters then clear the cached text, so it is
    /// decoded again from the shifted bytes.
    /// </summary>
    internal void ApplyToRange(bool isRow, int position, int count)
    {
        CellRecord7 record = this;
        record.SyncBytesFromText();
        if (record.FormulaBytes != null)
            record.FormulaBytes = BufferCodecs.Convert(isRow, record.FormulaBytes, -1, position, count, true);
        if (record.ValueBytes != null)
            record.ValueBytes = BufferCodecs.Convert(isRow, record.ValueBytes, -1, position, count, true);
        // The helper getters used below create empty helpers when none exist, so this step can add
        // helper objects to the record.
        switch (record.resultKind)
        {
            case CellKind4.ColorScale:
                if (record.Formatting.axys != null)
                    record.Formatting.axys.keq(isRow, position, count);
                if (record.Formatting.axyr != null)
                    record.Formatting.axyr.keq(isRow, position, count);
                if (record.Formatting.axyq != null)
                    record.Formatting.axyq.keq(isRow, position, count);
                break;
            case CellKind4.DataBar:
                if (record.Validation.req != null)
                    record.Validation.req.keq(isRow, position, count);
                if (record.Validation.rep != null)
                    record.Validation.rep.keq(isRow, position, count);
                break;
            case CellKind4.IconSet:
                // The shift is applied to every value in the evaluator's opr() collection, reading
                // the count again on each pass.
                for (int con = 0; con < record.Evaluator.opr().Count; ++con)
                {
                    CellValue5 value = record.Evaluator.opr().auem(con);
                    value.keq(isRow, position, count);
                }
                break;
        }
    }
}
