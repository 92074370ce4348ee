using System;
using System.IO;

internal class ValueToken : TokenBase

{

    // Static Methods

    internal static ValueToken CreateWithFlags(string name, Argument argument, int flags)

    {
        ValueToken token = new ValueToken(name, NodeKind4.Flagged);
        token.jsk(flags);
        token.jsk(argument);
        return token;
    }


    internal static ValueToken CreateLiteral(string name)

    {
        return new ValueToken(name, NodeKind4.Literal);
    }


    internal static ValueToken CreateReference(string name)

    {
        return new ValueToken(name, NodeKind4.Reference);
    }

    internal ValueToken()
    {
    }

    private ValueToken(string name, NodeKind4 kind)
       : base(name, kind)
    {
    }
}
internal class ContentEntry : TokenBase

{

    // Fields
    private int index;
    private string label;

    // Static Methods
    internal static ContentEntry CreateNamed(string name, Argument argument, string label)
    {
        ContentEntry entry = new ContentEntry();
        entry.jsp(name);
        entry.jsk(NodeKind4.Named);
        entry.jsk(argument);
        entry.label = label;
        return entry;
    }


    internal static ContentEntry CreateTagged(string name, Argument argument, string label)

    {
        ContentEntry entry = new ContentEntry();
        entry.jsp(name);
        entry.jsk(NodeKind4.Tagged);
        entry.jsk(argument);
        entry.label = label;
        return entry;
    }


    internal static ContentEntry CreateLabeled(string name, Argument argument, string label)

    {
        ContentEntry entry = new ContentEntry();
        entry.jsp(name);
        entry.jsk(NodeKind4.Labeled);
        entry.jsk(argument);
        entry.label = label;
        return entry;
    }



    internal static ContentEntry CreateText(string name, string label)

    {
        return new ContentEntry(name, NodeKind4.Text)
               {
                   label = label
               };
    }


    internal static ContentEntry CreateSymbol(string name, string label)

    {
        return new ContentEntry(name, NodeKind4.Symbol)
               {
                   label = label
               };
    }


    internal static ContentEntry CreateRanged(string name, Argument argument, long start, long end)

    {
        ContentEntry entry = new ContentEntry(name, NodeKind4.Ranged);
        entry.jsp(name);
        entry.jsk(argument);
        entry.jsk(start);
        entry.jsr(end);
        return entry;
    }


    public int Index
    {
        get
        {
            return index;
        }
    }


    public string Label
    {
        get
        {
            return label;
        }
    }

    internal ContentEntry(string name, NodeKind4 kind)
       : base(name, kind)
    {
    }

    internal ContentEntry()
    {
    }

}
internal partial class StreamHelper

{

    // Static Methods
    public static void CopyStream(Stream source, Stream destination)

    {
        if (source == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u202A\u2067\u202E\u200E\u206E", 11));
        }
        if (destination == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\u202A\u2067\u202E\u200E\u206E", 11));
        }
        byte[] buffer = new byte[4096];
        int num = source.Read(buffer, 0, buffer.Length);
        while (num > 0)
        {
            destination.Write(buffer, 0, num);
            num = source.Read(buffer, 0, buffer.Length);
        }
    }

    internal static byte[] ReadStreamBytes(Stream stream, bool closeStream)
    {
        int num2 = (int)stream.Length;
        byte[] buffer = null;
        if (num2 != 0)
        {
            buffer = new byte[num2];
            if (stream.CanSeek)
            {
                stream.Position = 0L;
            }
            stream.Read(buffer, 0, num2);
            if (closeStream)
            {
                stream.Close();
            }
            return buffer;
        }
        if (stream.CanSeek)
        {
            stream.Position = 0L;
        }
        buffer = new byte[4096];
        MemoryStream memoryStream = new MemoryStream();
        int num = stream.Read(buffer, 0, buffer.Length);
        while (num > 0)
        {
            memoryStream.Write(buffer, 0, num);
            num = stream.Read(buffer, 0, buffer.Length);
        }
        return memoryStream.ToArray();
    }

    internal static byte[] ReadFileBytes(string path)
    {
        byte[] result;
        using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            result = new byte[(int)fileStream.Length];
            fileStream.Read(result, 0, result.Length);
        }
        return result;
    }
}
