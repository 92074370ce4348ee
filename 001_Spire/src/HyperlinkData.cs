/*
 * Holds one hyperlink record read from an XML element node and writes it back to another node. The
 * reading constructor takes up to three optional child elements (click link, hover link, shape
 * action) plus several attributes. WriteTo clears the target node, then emits the same children
 * and attributes in the same order, so a parsed instance can be written straight back out.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed class HyperlinkData
{
    internal uint Id;

    internal string Address;

    internal string Action;

    internal string Description;

    internal bool IsExternal;

    internal ClickHyperlink ClickLink;

    internal ClickHyperlink HoverLink;

    private ShapeActionHandler actionHandler;

    internal HyperlinkData(XmlElementNode reader)
    {
        int key = 13;
        string ns = TextLineFormatCollection.DecryptString("", key);
        XmlElementNode child = reader.SelectChild(TextLineFormatCollection.DecryptString("", key), ns);
        if (child != null)
        {
            ClickLink = new ClickHyperlink(child);
        }
        child = reader.SelectChild(TextLineFormatCollection.DecryptString("", key), ns);
        if (child != null)
        {
            HoverLink = new ClickHyperlink(child);
        }
        child = reader.SelectChild(TextLineFormatCollection.DecryptString("", key), ns);
        if (child != null)
        {
            actionHandler = new ShapeActionHandler(child);
        }

        // The attribute is read as Int64 with a default of 0, then narrowed to uint, so a stored
        // value outside the uint range does not come through unchanged.
        Id = (uint)reader.ReadInt64Attribute(TextLineFormatCollection.DecryptString("", key), "", 0L);
        Address = reader.ReadStringAttribute(TextLineFormatCollection.DecryptString("", key), "", null);
        Action = reader.GetAttribute(TextLineFormatCollection.DecryptString("", key), "");
        Description = reader.GetAttribute(TextLineFormatCollection.DecryptString("", key), "");
        // An empty Action becomes null, so an empty attribute and an absent one leave the object
        // in the same state.
        if (Action != null && Action.Length == 0)
        {
            Action = null;
        }
        IsExternal = reader.ReadBooleanAttribute(TextLineFormatCollection.DecryptString("", key), "", false);
    }

    /// <summary>
    /// Builds a record from id and address alone. Links, action handler, Action and Description
    /// stay null, and IsExternal stays false.
    /// </summary>
    internal HyperlinkData(uint id, string address)
    {
        this.Id = id;
        this.Address = address;
    }

    internal void WriteTo(XmlElementNode writer)
    {
        int key = 1;
        string ns = TextLineFormatCollection.DecryptString("", key);
        // Clearing the node first means that writing again into a node that already holds data
        // replaces it, rather than adding duplicate children or attributes.
        writer.RemoveAll();

        if (ClickLink != null)
        {
            ClickLink.WriteTo(writer, TextLineFormatCollection.DecryptString("", key), ns);
        }
        if (HoverLink != null)
        {
            HoverLink.WriteTo(writer, TextLineFormatCollection.DecryptString("", key), ns);
        }
        if (actionHandler != null)
        {
            actionHandler.WriteTo(writer);
        }

        writer.WriteAttribute(TextLineFormatCollection.DecryptString("", key), "", (long)Id);
        writer.WriteAttribute(TextLineFormatCollection.DecryptString("", key), "", Address);
        writer.WriteOptionalAttribute(TextLineFormatCollection.DecryptString("", key), "", Action, null);
        // Only an empty-string Description is skipped here. A null Description, as left by the
        // id/address constructor, still reaches WriteOptionalAttribute.
        if (Description != "")
        {
            writer.WriteOptionalAttribute(TextLineFormatCollection.DecryptString("", key), "", Description, null);
        }
        writer.WriteOptionalAttribute(TextLineFormatCollection.DecryptString("", key), "", IsExternal, false);
    }
}
