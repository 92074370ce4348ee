/*
 * Wraps an XML-backed DocumentNode and exposes two string properties (alias and identifier) and
 * five integer properties as getter and setter pairs over the node's attributes. Strings are read
 * with drr and written with base SetAttribute. Integers go through dru overloads. The static
 * constructor assigns the three namespace strings before any member uses them.
 */
using System.Xml;

internal class TableCellElement : DocumentNode
{
    internal static readonly string PrimaryNamespace;

    internal static readonly string SecondaryNamespace;

    internal static readonly string TertiaryNamespace;

    public TableCellElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
    {
    }

    public string Alias()
    {
        // Alias and Priority pass the element's own NamespaceURI as the second argument, while
        // Identifier uses TertiaryNamespace.
        return this.drr("", base.NamespaceURI, "");
    }

    public void SetAlias(string A_0)
    {
        base.SetAttribute("", base.NamespaceURI, A_0);
    }

    public int Priority()
    {
        // Each integer getter passes 0 as the last argument of dru.
        return this.dru("", base.NamespaceURI, 0);
    }

    public void SetPriority(int A_0)
    {
        // The setter passes the new value to dru and ignores any result.
        this.dru("", base.NamespaceURI, A_0);
    }

    public int Weight()
    {
        // Weight, Offset, Extent and Depth all use SecondaryNamespace as the second argument.
        return this.dru("", TableCellElement.SecondaryNamespace, 0);
    }

    public void SetWeight(int A_0)
    {
        this.dru("", TableCellElement.SecondaryNamespace, A_0);
    }

    public int Offset()
    {
        return this.dru("", TableCellElement.SecondaryNamespace, 0);
    }

    public void SetOffset(int A_0)
    {
        this.dru("", TableCellElement.SecondaryNamespace, A_0);
    }

    public int Extent()
    {
        return this.dru("", TableCellElement.SecondaryNamespace, 0);
    }

    public void SetExtent(int A_0)
    {
        this.dru("", TableCellElement.SecondaryNamespace, A_0);
    }

    public int Depth()
    {
        return this.dru("", TableCellElement.SecondaryNamespace, 0);
    }

    public void SetDepth(int A_0)
    {
        this.dru("", TableCellElement.SecondaryNamespace, A_0);
    }

    public string Identifier()
    {
        return this.drr("", TableCellElement.TertiaryNamespace, "");
    }

    public void SetIdentifier(string A_0)
    {
        // The write goes through the base class SetAttribute with the same arguments that
        // Identifier reads with.
        base.SetAttribute("", TableCellElement.TertiaryNamespace, A_0);
    }

    static TableCellElement()
    {
        TableCellElement.PrimaryNamespace = "";
        TableCellElement.SecondaryNamespace = "";
        TableCellElement.TertiaryNamespace = "";
    }
}
