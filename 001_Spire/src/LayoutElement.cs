/*
 * Registers selected XML elements with their owning document as they are created. The constructor
 * first hands construction to ElementNode. It then looks the element's local name up in a shared
 * table of eight names. On a match it stores the new element in the one ElementRegistry field that
 * the name's index selects, so the document can reach those elements directly afterwards.
 */
using System.Collections.Generic;
using System.Xml;
using Spire.Presentation.Collections;

internal class LayoutElement : ElementNode
{
    /// <summary>
    /// Nine names held in a static read-only array; the constructor does not consult it and keeps
    /// its own eight-entry table instead.
    /// </summary>
    internal static readonly string[] ElementNames = new string[] {
        TextLineFormatCollection.b("uyr~`nIq}brIx`s}",13),TextLineFormatCollection.b("Ur~ytuvty",13),TextLineFormatCollection.b("Mbrq}~ErsIx`s}",13),TextLineFormatCollection.b("Dnmqur|ErsIx`s}",13),TextLineFormatCollection.b("G{bruDu`trsGuqt",13),TextLineFormatCollection.b("EqGu}q}Iux|m~r|",13),TextLineFormatCollection.b("UtrUxB",13),TextLineFormatCollection.b("UxK",13),TextLineFormatCollection.b("UxL",13),};
    public LayoutElement(string prefix, string localName, string namespaceUri, XmlDocument document)
    : base(prefix, localName, namespaceUri, document)
    {
        // A null local name skips registration, leaving only the base construction.
        if (localName != null)
        {
            // The table is built by the first construction that reaches here, then reused by every
            // later instance through LookupTables.
            if (LookupTables.StringIndexTable018 == null)
            {
                Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(8);
                table.Add(TextLineFormatCollection.b("", 1), 0);
                table.Add(TextLineFormatCollection.b("", 1), 1);
                table.Add(TextLineFormatCollection.b("", 1), 2);
                table.Add(TextLineFormatCollection.b("", 1),
                3);
                table.Add(TextLineFormatCollection.b("", 1), 4);
                table.Add(TextLineFormatCollection.b("", 1), 5);
                table.Add(TextLineFormatCollection.b("", 1), 6);
                table.Add(TextLineFormatCollection.b("", 1),
                7);
                LookupTables.StringIndexTable018 = table;
            }
            int index;
            // Names missing from the table leave the document unchanged.
            if (LookupTables.StringIndexTable018.TryGetValue(localName, out index))
            {
                // Each index from 0 to 7 writes a different field, and a later element with the
                // same name overwrites the earlier one. The cast needs the document to be an
                // ElementRegistry and throws InvalidCastException otherwise.
                switch (index)
                {
                    case 4:
                        {
                            ((ElementRegistry)document).acyj = this;
                            break;
                        }
                    case 1:
                        {
                            ((ElementRegistry)document).acyg = this;
                            break;
                        }
                    case 6:
                        {
                            ((ElementRegistry)document).acyl = this;
                            break;
                        }
                    case 3:
                        {
                            ((ElementRegistry)document).acyi = this;
                            break;
                        }
                    case 7:
                        {
                            ((ElementRegistry)document).acym = this;
                            break;
                        }
                    case 0:
                        {
                            ((ElementRegistry)document).acyf = this;
                            break;
                        }
                    case 5:
                        {
                            ((ElementRegistry)document).acyk = this;
                            break;
                        }
                    case 2:
                        {
                            ((ElementRegistry)document).acyh = this;
                            break;
                        }
                }
            }
        }
    }
}
