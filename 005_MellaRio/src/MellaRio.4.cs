/*
 * Builds two kinds of TokenBase nodes through static factory methods. Each factory fixes a
 * NodeKind4 value and passes its remaining inputs to the jsk, jsp and jsr members. ValueToken
 * covers flagged, literal and reference nodes, while ContentEntry also stores a label and covers
 * named, tagged, labeled, text, symbol and ranged nodes. The factories differ in whether name and
 * kind reach the base constructor or are supplied after a parameterless construction.
 */
using System;
using System.IO;

internal class ValueToken : TokenBase

{

    // Static Methods

    internal static ValueToken CreateWithFlags(string name, Argument argument, int flags)

    {
        // Kind comes from the constructor; flags are passed to jsk before argument.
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
        // Named, tagged and labeled entries differ only in the NodeKind4 given to jsk; each passes
        // name to jsp, then kind, then argument, and stores label directly.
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
        // Text and symbol entries take no Argument; name and kind go through the base constructor
        // and only label is set afterwards.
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
        // Name reaches both the base constructor and jsp; start goes to jsk and end to jsr, and
        // label stays null.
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


    /// <summary>
    /// Null for ranged entries and for entries made with the parameterless constructor alone.
    /// </summary>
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
