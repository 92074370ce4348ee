/*
 * Turns a format string into a writer's parsed state and turns values into FormatPart output. The
 * constructor hands the format's characters to the derived ParseChars. Its token helpers
 * (ReadQuoted, ReadIdentifier, SkipIdentifier, TryUnescape) share one rule: quoted or bracketed
 * runs stay whole, and '*', '\\' and '_' each take the next character with them. Write fills the
 * one shared Output part, and Source supplies the color and the date system.
 */
using System;
using System.Text;

internal abstract partial class ValueWriterBase : IRecordWriter
{
    protected ColorValueParser Source;

    public abstract ValueTag Encoding
    {
        get;
    }

    public abstract void Read(ColorPalette2 palette);

    protected abstract void ParseChars(char[] chars, int start, int end);

    /// <summary>
    /// Created by the field initializer, so it exists before the constructor body calls ParseChars.
    /// Each Write resets and returns this same instance.
    /// </summary>
    protected FormatPart Output = new FormatPart();

    internal ValueWriterBase(ColorValueParser source, string format)
    {
        this.Source = source;
        // With no format given, the source's name is parsed instead.
        if (format == null)
        {
            format = source.Name();
        }
        char[] array = format.ToCharArray();
        // A virtual call from the base constructor, so the derived ParseChars runs before any
        // derived constructor body.
        this.ParseChars(array, 0, array.Length);
    }

    public virtual FormatPart Write(ValueDescriptor descriptor, object value)
    {
        // GetType is called on value, so a null value throws here.
        return this.Write(descriptor, Type.GetTypeCode(value.GetType()), value);
    }

    public virtual FormatPart Write(ValueDescriptor descriptor, TypeCode typeCode, object value)
    {
        // The returned part is reused, so a caller must use it before the next Write.
        this.Output.Reset();
        // Plain text is written as one literal, and the source color is not added.
        if (typeCode == TypeCode.String && DateConverter2.IsPlainText((string)value))
        {
            this.Output.Add(ValueTag.Literal, value.ToString());
            return this.Output;
        }
        if (!CharHelper.IsNullOrEmpty(this.Source.ParsedColor()))
        {
            this.Output.Add(this.Source.ParsedColor());
        }
        return this.Output;
    }

    public ColorValueParser Context
    {
        get
        {
            return this.Source;
        }
    }

    internal virtual int[] Offsets
    {
        get
        {
            return null;
        }
    }

    ColorValueParser IRecordWriter.Header()
    {
        return this.Context;
    }

    protected void WriteObject(object value, TypeCode typeCode, FormatPart part)
    {
        if (typeCode == TypeCode.Boolean)
        {
            // The two strings come from ASCII bytes in EncodedStrings, chosen by the boolean.
            part.Add(ValueTag.Literal, (bool)value ? System.Text.Encoding.ASCII.GetString(EncodedStrings.First) : System.Text.Encoding.ASCII.GetString(EncodedStrings.Second));
            return;
        }
        part.Add(ValueTag.Literal, value.ToString());
    }

    protected void WriteScalar(object value, FormatPart part)
    {
        if (value is bool)
        {
            part.Add(ValueTag.Literal, (bool)value ? System.Text.Encoding.ASCII.GetString(EncodedStrings.First) : System.Text.Encoding.ASCII.GetString(EncodedStrings.Second));
            return;
        }
        part.Add(ValueTag.Literal, value.ToString());
    }

    protected DateTime ToDateTime(double value)
    {
        // Passes the palette's 1904 flag, so the date depends on the palette's date system.
        return DateConverter2.FromOADate(value, this.Source.Palette().IsDate1904());
    }

    protected double ToOADate(DateTime value)
    {
        return DateConverter2.ToOADate(value, this.Source.Palette().IsDate1904());
    }

    /// <summary>
    /// Maps each item's offset into the target, shifted by the builder's length before the append.
    /// Example: length 5, item offsets 0 and 3, index 2 sets slot 2 to 5 and slot 3 to 8, then
    /// returns 4.
    /// </summary>
    protected int AppendItems(FormatPart target, FormatPart items, StringBuilder builder, int index)
    {
        int length = builder.Length;
        int count = items.Count();
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                target.SetOffset(index, length + items.OffsetAt(i));
                index++;
            }
        }
        builder.Append(items.Text());
        return index;
    }

    protected virtual int ReadQuoted(char[] chars, int index, int end, StringBuilder builder)
    {
        char c = chars[index];
        // Copies the quoted text without its quotes and returns the index after the closing quote.
        // If no quote closes it, the copy runs to end and returns end.
        if (c == '"')
        {
            index++;
            int start = index;
            while (index < end)
            {
                if (chars[index] == '"')
                {
                    StringBufferWriter.Append(builder, chars, start, index);
                    return index + 1;
                }
                index++;
            }
            StringBufferWriter.Append(builder, chars, start, index);
            return index;
        }
        if (c == '[')
        {
            return this.Source.ParseColorAt(chars, index, end, builder, true);
        }
        // A backslash is dropped and the next character is written. A backslash at the very end
        // writes nothing.
        if (c == '\\')
        {
            index++;
            if (index >= end)
            {
                return index;
            }
        }
        StringBufferWriter.Append(builder, chars[index]);
        return index + 1;
    }

    protected virtual int ReadToken(char[] chars, int index, int end, StringBuilder builder)
    {
        return ValueWriterBase.ReadIdentifier(chars, index, end, builder);
    }

    /// <summary>
    /// Unlike ReadQuoted, this keeps the delimiters and escape characters in the builder. It
    /// returns the index just past the token.
    /// </summary>
    internal static int ReadIdentifier(char[] chars, int index, int end, StringBuilder builder)
    {
        char c = chars[index];
        if (c == '"' || c == '[')
        {
            char close = c == '"' ? '"' : ']';
            builder.Append(c);
            index++;
            while (index < end)
            {
                builder.Append(chars[index]);
                if (chars[index] == close)
                {
                    return index + 1;
                }
                index++;
            }
            return index;
        }
        if (c == '*' || c == '\\' || c == '_')
        {
            builder.Append(c);
            index++;
            if (index < end)
            {
                builder.Append(chars[index]);
                index++;
            }
            return index;
        }
        builder.Append(c);
        return index + 1;
    }

    /// <summary>
    /// Advances like ReadIdentifier but copies nothing.
    /// </summary>
    internal static int SkipIdentifier(char[] chars, int index, int end)
    {
        char c = chars[index];
        if (c == '"' || c == '[')
        {
            char close = c == '"' ? '"' : ']';
            index++;
            while (index < end && chars[index] != close)
            {
                index++;
            }
            return index + 1;
        }
        if (c == '*' || c == '\\' || c == '_')
        {
            index++;
            if (index < end)
            {
                index++;
            }
            return index;
        }
        return index + 1;
    }

    /// <summary>
    /// Replaces, in place, each occurrence of find that lies outside quotes and is not an escaped
    /// character. Returns true if any was replaced.
    /// </summary>
    internal static bool TryUnescape(char[] chars, int index, int end, char find, char replacement)
    {
        bool result = false;
        while (index < end)
        {
            char c = chars[index];
            if (c == '"')
            {
                index++;
                while (index < end && chars[index] != '"')
                {
                    index++;
                }
                index++;
            }
            else if (c == '*' || c == '\\' || c == '_')
            {
                // Skips the escape character and the one after it, so an escaped find is left as
                // it is.
                index += 2;
            }
            else
            {
                if (c == find)
                {
                    result = true;
                    chars[index] = replacement;
                }
                index++;
            }
        }
        return result;
    }
}
