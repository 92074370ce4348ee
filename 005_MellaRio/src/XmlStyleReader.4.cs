/*
 * Reads one style element from an XML stream and applies what it finds to a CellFormat2 taken from
 * the read context. When the context also carries a DefaultLayout, the same pass copies each
 * recognised attribute string and child element into that record. Attributes are handled first,
 * then child elements. The ordering matters because the outline branch reads a value stored during
 * the attribute pass. ApplyAttributeStyles is the shared helper for child elements whose type,
 * value and tint attributes go to one of two setters on the same format.
 */
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Collections;
using MellaRio.Core.DocumentObject;
using MellaRio.Core.IO;
using MellaRio.Core.Number;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Borders;
using MellaRio.Core.Spreadsheet.CollectionInternal;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Collections.RecordNameIndex;
using MellaRio.Core.Spreadsheet.Diagram;
using MellaRio.Core.Spreadsheet.Exceptions;
using MellaRio.Core.Spreadsheet.Exceptions.OIException;
using MellaRio.Core.Spreadsheet.Exceptions.OIException.XMLSerializer;
using MellaRio.Core.Spreadsheet.Extended;
using MellaRio.Core.Spreadsheet.Fill;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Guru;
using MellaRio.Core.Spreadsheet.HelperInternal;
using MellaRio.Core.Spreadsheet.Interface;
using MellaRio.Core.Spreadsheet.Pivot;
using MellaRio.Core.Spreadsheet.Pivot.Collection;
using MellaRio.Core.Spreadsheet.Pivot.Collection.Display;
using MellaRio.Core.Spreadsheet.Pivot.Model;
using MellaRio.Core.Spreadsheet.PlotArea;
using MellaRio.Core.Spreadsheet.QueryTablesStream;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Group;
using MellaRio.Core.Spreadsheet.Stream.Helper;
using MellaRio.Core.Spreadsheet.Stream.Model;
using MellaRio.Core.Spreadsheet.Stream.Parts;
using MellaRio.Core.Spreadsheet.VariantValues;
using MellaRio.Core.Spreadsheet.Web;
using MellaRio.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

internal partial class XmlStyleReader
{
    /// <summary>
    /// Two passes over the node: a switch on attribute local names, then a loop over element
    /// children. Each recognised entry is mirrored into the optional layout record and, for some
    /// names, parsed into the cell format.
    /// </summary>
    private void ImportSheetElement(XmlElement node, ElementReadState context)
    {
        CellFormat2 color;
        string attributeName;
        string attributeValue;
        XmlNodeList childNodes;
        int i;
        XmlElement element;
        string localName;
        object value;
        string text;
        IEnumerator enumerator;
        IDisposable disposable;
        // The layout record exists only when the context chain's jwt is present. Otherwise it
        // stays null and every write to it is skipped, so parsing still updates the cell format.
        DefaultLayout format = null;
        if (context.afxn.fhr.alsn.jwt != null)
        {
            format = context.afxn.fhr.alsn.jwt.xbo.aajr;
        }
        // All parsed values in both passes go into this single CellFormat2 instance from fjd.
        color = context.afxn.fjd();
        // The enumerator is driven by hand and disposed in the finally block only if it implements
        // IDisposable. This matches the cleanup a foreach would perform.
        enumerator = node.Attributes.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                XmlAttribute attribute = (XmlAttribute) enumerator.Current;
                attributeName = attribute.LocalName;
                attributeValue = attribute.Value;
                // Matching uses LocalName, so a namespace prefix does not change which case runs.
                // Attributes not listed here are ignored.
                switch (attributeName)
                {
                    case "name":
                        if (format != null)
                        {
                            format.jwf = attributeValue;
                        }
                        // The name attribute is kept as raw text in the layout record and
                        // separately converted by alov before reaching the format.
                        color.absm(XmlHelper.alov(attributeValue));
                        break;

                    case "xfId":
                        if (format != null)
                        {
                            format.jwg = attributeValue;
                        }
                        break;

                    case "builtinId":
                        if (format != null)
                        {
                            format.jwe = attributeValue;
                        }
                        break;

                    case "bold":
                        if (format != null)
                        {
                            format.jwd = attributeValue;
                        }
                        // The bold attribute string goes through alpm and then alos, and the
                        // result is passed to absv.
                        color.absv(XmlHelper.alos(XmlHelper.alpm(attributeValue)));
                        break;
                }
            }
        }
        finally
        {
            disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        childNodes = node.ChildNodes;
        // This is an index loop over all child nodes. Text, comment and whitespace nodes fail the
        // XmlElement test and are skipped.
        for (i = 0; i < childNodes.Count; i++)
        {
            if (childNodes[i] is XmlElement)
            {
                element = (XmlElement) childNodes[i];
                localName = element.LocalName;
                if (localName == "builtinId")
                {
                    if (format != null)
                    {
                        format.jwh = ColorConverter3.mfu(element);
                    }
                    // A builtinId child always calls absm(false); its content is ignored apart
                    // from the mfu copy.
                    color.absm(false);
                    continue;
                }
                if (localName == "bold")
                {
                    if (format != null)
                    {
                        format.jwi = ColorConverter3.mfu(element);
                    }
                    // The element is re-read through its own text reader so ColorReader.azng can
                    // fill the ColorData instance. The returned palette value is resolved against
                    // the class's theme field, and the resulting integer is used as an ARGB
                    // colour.
                    XmlTextReader rd = CreateElementReader(element);
                    ColorData reader = new ColorData();
                    ColorValue palette = ColorReader.azng(rd, reader);
                    color.absm(System.Drawing.Color.FromArgb(palette.gpx(theme)));
                    // Tint is read from the same ColorData after azng has run. It is unboxed as an
                    // int and scaled by 100000, so 50000 becomes 0.5 and -25000 becomes -0.25.
                    // When no tint was found, absp is not called.
                    value = reader.qml(ValueKind.Tint);
                    if (value != null)
                    {
                        color.absp(((int) value) / 100000.0);
                    }
                    continue;
                }
                // The italic, strike, underline, fgColor, family and scheme children are only
                // captured into the layout record through mfu. They leave the cell format
                // untouched.
                if (localName == "italic")
                {
                    if (format != null)
                    {
                        format.jwj = ColorConverter3.mfu(element);
                    }
                    continue;
                }
                if (localName == "strike")
                {
                    if (format != null)
                    {
                        format.jwk = ColorConverter3.mfu(element);
                    }
                    continue;
                }
                if (localName == "underline")
                {
                    if (format != null)
                    {
                        format.jwl = ColorConverter3.mfu(element);
                    }
                    continue;
                }
                if (localName == "fgColor")
                {
                    if (format != null)
                    {
                        format.jwn = ColorConverter3.mfu(element);
                    }
                    continue;
                }
                if (localName == "family")
                {
                    if (format != null)
                    {
                        format.jwo = ColorConverter3.mfu(element);
                    }
                    continue;
                }
                if (localName == "scheme")
                {
                    if (format != null)
                    {
                        format.jwp = ColorConverter3.mfu(element);
                    }
                    continue;
                }
                if (localName == "color")
                {
                    if (format != null)
                    {
                        format.jwq = ColorConverter3.mfu(element);
                    }
                    // For a color child, alternate is true, which sends the type attribute to absm
                    // and the value and tint attributes to absp.
                    ApplyAttributeStyles(element, color, true);
                    continue;
                }
                if (localName == "")
                {
                    if (format != null)
                    {
                        format.jwr = ColorConverter3.mfu(element);
                    }
                    // This branch passes false, the reverse routing of the color branch above.
                    ApplyAttributeStyles(element, color, false);
                    continue;
                }
                if (localName == "outline")
                {
                    if (format != null)
                    {
                        format.jwm = ColorConverter3.mfu(element);
                    }
                    // The element's text is read with alnw, which is given an empty string as its
                    // second argument.
                    text = XmlHelper.alnw((XmlNode) element, "");
                    // For empty text, the alignment choice depends on the builtinId attribute
                    // string saved in the attribute pass. If it is present and empty, Justify is
                    // used; otherwise Distributed. Non-empty text is parsed by alox. A null result
                    // leaves the format unchanged.
                    if (text == "")
                    {
                        if (format.jwe != null && format.jwe == "")
                        {
                            color.absm(CellAlignment2.Justify);
                        }
                        else
                        {
                            color.absm(CellAlignment2.Distributed);
                        }
                    }
                    else if (text != null)
                    {
                        color.absm(XmlHelper.alox(text));
                    }
                    continue;
                }
                if (localName == "")
                {
                    if (format != null)
                    {
                        format.jws = ColorConverter3.mfu(element);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each attribute is parsed by its own helper: type by alqy, value by alra and tint by alqz.
    /// The flag only decides which setter receives each result. With true, type goes to absm and
    /// value and tint go to absp; with false, the pairing is swapped. Any other attribute is
    /// ignored.
    /// </summary>
    private void ApplyAttributeStyles(XmlElement element, CellFormat2 format, bool alternate)
    {
        string localName;
        string value;
        // Attributes are processed in document order. If two of them map to the same setter, the
        // one read last determines the final state.
        foreach (XmlAttribute attribute in element.Attributes)
        {
            localName = attribute.LocalName;
            value = attribute.Value;
            switch (localName)
            {
                case "type":
                    if (alternate)
                    {
                        format.absm(XmlHelper.alqy(value));
                    }
                    else
                    {
                        format.absp(XmlHelper.alqy(value));
                    }
                    break;

                case "value":
                    if (alternate)
                    {
                        format.absp(XmlHelper.alra(value));
                    }
                    else
                    {
                        format.absm(XmlHelper.alra(value));
                    }
                    break;

                case "tint":
                    if (alternate)
                    {
                        format.absp(XmlHelper.alqz(value));
                    }
                    else
                    {
                        format.absm(XmlHelper.alqz(value));
                    }
                    break;
            }
        }
    }
}
