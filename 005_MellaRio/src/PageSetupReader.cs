/*
 * Reads a page-setup XML element with an XmlTextReader and passes each recognised child value to a
 * PageSetup2 taken from the parse context. ReadPage first calls ReadRoot, which checks the root
 * element's namespace and local name and throws FormulaException on a mismatch. It then walks the
 * children one at a time, looking up each child's local name in a static table built on first use
 * that maps it to a switch index. Text children are passed on as strings, numeric ones go through
 * ReadInt, and unknown or non-element nodes are skipped whole.
 */
using System.Collections.Generic;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

class PageSetupReader
{
    /// <summary>
    /// Supplies the PageSetup2 target through context.axgo.aenb().stl(); set once by the
    /// constructor.
    /// </summary>
    private ParseContext context;
    /// <summary>
    /// Holds the namespace string atomized in the reader's name table by ReadRoot, so it can be
    /// compared to NamespaceURI by reference.
    /// </summary>
    private string namespaceName;
    private string rootName;

    internal PageSetupReader(ParseContext book)
    {
        context = book;
    }

    /// <summary>
    /// Consumes the children of the current element; the loop stops when the reader reaches an end
    /// tag.
    /// </summary>
    internal void ReadPage(XmlTextReader xmlTextReader)
    {
        ReadRoot(xmlTextReader);
        // An empty root such as <x/> has no children and no end tag, so nothing more is read and
        // PageSetup2 is never fetched.
        if (xmlTextReader.IsEmptyElement)
        {
            return;
        }

        PageSetup2 stackManager = context.axgo.aenb().stl();
        // Steps from the start tag onto the first child node so the loop below begins inside the
        // element.
        xmlTextReader.Read();

        while (xmlTextReader.NodeType != XmlNodeType.EndElement)
        {
            // Moves past whitespace, comments and processing instructions to the next content
            // node.
            xmlTextReader.MoveToContent();

            // Non-element content, such as text directly under the root, is passed over with Skip.
            if (xmlTextReader.NodeType != XmlNodeType.Element)
            {
                xmlTextReader.Skip();
                continue;
            }

            string localName = xmlTextReader.LocalName;
            if (localName == null)
            {
                xmlTextReader.Skip();
                continue;
            }

            // The name-to-index table is built once and kept in a static field, so later calls and
            // other instances reuse it; its indices 0 to 13 match the switch cases below.
            if (LookupTables.bazs == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(14);
                table.Add(RecordTableEnumerator.b("", 3), 0);
                table.Add(RecordTableEnumerator.b("", 3), 1);
                table.Add(RecordTableEnumerator.b("", 3), 2);
                table.Add(RecordTableEnumerator.b("", 3), 3);
                table.Add(RecordTableEnumerator.b("", 3), 4);
                table.Add(RecordTableEnumerator.b("", 3), 5);
                table.Add(RecordTableEnumerator.b("", 3), 6);
                table.Add(RecordTableEnumerator.b("", 3), 7);
                table.Add(RecordTableEnumerator.b("", 3), 8);
                table.Add(RecordTableEnumerator.b("", 3), 9);
                table.Add(RecordTableEnumerator.b("", 3), 10);
                table.Add(RecordTableEnumerator.b("", 3), 11);
                table.Add(RecordTableEnumerator.b("", 3), 12);
                table.Add(RecordTableEnumerator.b("", 3), 13);
                LookupTables.bazs = table;
            }

            int index = -1;
            // A child whose name is not in the table is skipped together with its whole subtree,
            // so nested content does not disturb the loop.
            if (!LookupTables.bazs.TryGetValue(localName, out index))
            {
                xmlTextReader.Skip();
                continue;
            }

            switch (index)
            {
                case 0:
                {
                    // ReadElementString returns the element's text and moves past its end tag,
                    // which is what advances the loop in each handled case.
                    string title = xmlTextReader.ReadElementString();
                    stackManager.azsj(title);
                    break;
                }
                case 1:
                {
                    string application = xmlTextReader.ReadElementString();
                    stackManager.azsg(application);
                    break;
                }
                case 2:
                {
                    string doctitle = xmlTextReader.ReadElementString();
                    stackManager.azsn(doctitle);
                    break;
                }
                case 3:
                {
                    string author = xmlTextReader.ReadElementString();
                    stackManager.azsd(author);
                    break;
                }
                case 4:
                {
                    string numberText = xmlTextReader.ReadElementString();
                    // If the text does not convert, the exception is swallowed and the value is
                    // left unset.
                    try
                    {
                        stackManager.azsr((int)NumberFormatter3.amec(numberText));
                    }
                    catch
                    {
                    }
                    break;
                }
                case 5:
                {
                    int parts = ReadInt(xmlTextReader);
                    // A -1 from ReadInt means the text did not parse; a value that really is -1 is
                    // dropped the same way.
                    if (parts != -1)
                    {
                        stackManager.__n5feceb66ffc86f38d952786c(parts);
                    }
                    break;
                }
                case 6:
                {
                    string company = xmlTextReader.ReadElementString();
                    stackManager.azsw(company);
                    break;
                }
                case 7:
                {
                    int value7 = ReadInt(xmlTextReader);
                    if (value7 != -1)
                    {
                        stackManager.azsw(value7);
                    }
                    break;
                }
                case 8:
                {
                    int value8 = ReadInt(xmlTextReader);
                    if (value8 != -1)
                    {
                        stackManager.azsn(value8);
                    }
                    break;
                }
                case 9:
                {
                    int value9 = ReadInt(xmlTextReader);
                    if (value9 != -1)
                    {
                        stackManager.azsf(value9);
                    }
                    break;
                }
                case 10:
                {
                    int value10 = ReadInt(xmlTextReader);
                    if (value10 != -1)
                    {
                        stackManager.azsg(value10);
                    }
                    break;
                }
                case 11:
                {
                    int value11 = ReadInt(xmlTextReader);
                    if (value11 != -1)
                    {
                        stackManager.azsp(value11);
                    }
                    break;
                }
                case 12:
                {
                    int minutes = ReadInt(xmlTextReader);
                    if (minutes != -1)
                    {
                        // Dividing by 60d keeps the fraction, so 90 becomes 1.5, where integer
                        // division would give 1.
                        stackManager.__n5feceb66ffc86f38d952786c(minutes / 60d);
                    }
                    break;
                }
                case 13:
                {
                    int value13 = ReadInt(xmlTextReader);
                    if (value13 != -1)
                    {
                        stackManager.azsc(value13);
                    }
                    break;
                }
                default:
                    xmlTextReader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the element's text parsed by NumberFormatter3.amed, or -1 if parsing throws; the
    /// element is consumed either way.
    /// </summary>
    private int ReadInt(XmlTextReader xmlTextReader)
    {
        int parts = -1;
        string ta = xmlTextReader.ReadElementString();
        try
        {
            parts = NumberFormatter3.amed(ta);
        }
        catch
        {
            parts = -1;
        }

        return parts;
    }

    private void ReadRoot(XmlTextReader xmlTextReader)
    {
        // Significant handling stops the reader from reporting insignificant whitespace nodes, so
        // there are fewer nodes for MoveToContent and the child loop to pass over.
        xmlTextReader.WhitespaceHandling = WhitespaceHandling.Significant;
        XmlNameTable nameTable = xmlTextReader.NameTable;
        // Adding the strings to the reader's NameTable returns the atomized instances, which is
        // why the namespace check below can use ReferenceEquals.
        namespaceName = nameTable.Add(RecordTableEnumerator.b("", 5));
        rootName = nameTable.Add(RecordTableEnumerator.b("", 5));
        xmlTextReader.MoveToContent();

        // Fails with InvalidFormat when the first content node is not an element or lies in a
        // different namespace.
        if (xmlTextReader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(xmlTextReader.NamespaceURI, namespaceName))
        {
            throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 5));
        }

        // The local name is compared by value; only a match returns normally, and any other root
        // name throws.
        if (xmlTextReader.LocalName == RecordTableEnumerator.b("", 5))
        {
            return;
        }

        throw new FormulaException(ErrorCode2.InvalidFormat, RecordTableEnumerator.b("", 5));
    }
}
