/*
 * Reads the parts of a spreadsheet worksheet's XML that point to data stored elsewhere in the
 * package, following relationship ids from the XmlReader into the sheet's data holder. Each reader
 * method expects the reader to be on a specific element, checks the element's local name and
 * required attributes, and throws XmlException when they are absent. Each method leaves the reader
 * past the element it handled, so a caller can keep reading the sibling nodes. The `ignoredErrors`
 * path is the only one that decodes stored bytes into text, through ReadRelatedText.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MellaRio;
using MellaRio.Collections;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Expects the reader on an `ignoredErrors` element and the sheet to be non-null, and adds one
    /// custom property to the sheet for each `ignoredError` child element.
    /// </summary>
    private void ReadCustomProperties(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        if (reader != null)
        {
            if (sheet == null)
            {
                throw new System.ArgumentNullException("workSheet");
            }
            if (reader.LocalName != "ignoredErrors")
            {
                throw new System.Xml.XmlException();
            }
            if (!reader.IsEmptyElement)
            {
                reader.Read();
                // Each pass consumes at least one node: ReadCustomProperty skips past its element,
                // and Skip moves past any other child, including whitespace and text. The loop
                // ends on the parent's end tag.
                while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "ignoredError")
                    {
                        this.ReadCustomProperty(reader, sheet);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }
            // Moves past either the parent's end tag or a self-closing `ignoredErrors` element,
            // which has no separate end tag.
            reader.Read();
        }
        else
        	throw new System.ArgumentNullException("reader");
    }
    
    /// <summary>
    /// Requires an `ignoredError` element with both a `sqref` attribute and an `errorType`
    /// attribute in the relationships namespace, and throws XmlException if either is missing.
    /// </summary>
    private void ReadCustomProperty(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet)
    {
        string attrName;
        string attrValue;
        MellaRio.Core.ICustomProperty cp;
        if (reader == null)
        {
            throw new System.ArgumentNullException("reader");
        }
        if (sheet == null)
        {
            throw new System.ArgumentNullException("workSheet");
        }
        if (reader.LocalName != "ignoredError")
        {
            throw new System.Xml.XmlException();
        }
        if(reader.MoveToAttribute("sqref")){
            attrName = reader.Value;
        }else{
            throw new System.Xml.XmlException();
        }
        
        // The value of this attribute is used as a relationship id, and ReadRelatedText resolves
        // it to the property's text.
        if(reader.MoveToAttribute("errorType", "http://schemas.openxmlformats.org/officeDocument/2006/relationships")){
            attrValue = reader.Value;
        }else{
            throw new System.Xml.XmlException();
        }
        // The `sqref` text becomes the property's name, and its value is the text loaded through
        // the relationship.
        cp = sheet.CustomProperties.Add(attrName);
        cp.Value = this.ReadRelatedText(attrValue, sheet.DataHolder);
        
        // After MoveToAttribute the reader is on an attribute node. It must return to the element
        // so that Skip passes over the whole element and its content.
        reader.MoveToElement();
        reader.Skip();
    }
    
    /// <summary>
    /// Text without a leading "0x" is parsed as an unsigned 32-bit number and then cast to int. The
    /// prefix check is case-sensitive.
    /// </summary>
    private static int ParseIntValue(string value)
    {
        if(!value.StartsWith("0x"))
        {
            return (int)System.Xml.XmlConvert.ToUInt32(value);
        }
        return System.Xml.XmlConvert.ToInt32(value);
    }
    
    
    /// <summary>
    /// Looks up the relation for the given id in the holder's relations collection and removes that
    /// entry. It then loads the related bytes relative to the folder of the holder's main path and
    /// decodes them as text.
    /// </summary>
    private string ReadRelatedText(string relationId , WorksheetDataHolder dataHolder)
    {
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = dataHolder.uah();
        RelationEntry relation = relations[relationId];
        relations.Remove(relationId);
        string mainPath = dataHolder.uab().alwi();
        // For a main path of "xl/worksheets/sheet1.xml", this yields "xl/worksheets". The Replace
        // keeps forward slashes even where GetDirectoryName returns backslashes.
        mainPath = System.IO.Path.GetDirectoryName(mainPath);
        mainPath = mainPath.Replace('\\', '/');
        byte[] b = dataHolder.uaa().ajup(relation, mainPath, true);
        // The bytes are decoded as UTF-16 little-endian. GetString does not strip a byte-order
        // mark, so a leading mark remains as U+FEFF in the result.
        return System.Text.Encoding.Unicode.GetString(b, 0, b.Length);
    }

    /// <summary>
    /// Static entry point that hands the `r:id` of a `rid` element to the sheet's data holder
    /// together with the sheet's header/footer shape collection and the given relations.
    /// </summary>
    internal static void ReadHeaderFooterShapes(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if(reader != null)
        {
            if(sheet == null)
            {
                throw new System.ArgumentNullException("workSheet");
            }
            // A wrong element name and a missing `id` attribute both raise XmlException with the
            // message "rid".
            if(reader.LocalName == "rid")
            {
                if(reader.MoveToAttribute("id","http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                {
                    string relationId = reader.Value;
                    WorksheetDataHolder dataHolder = sheet.DataHolder;
                    dataHolder.uam(relationId);
                    dataHolder.uac(sheet.HeaderFooterShapes, relationId, relations);
                    // Returns from the attribute to the element before skipping, so the reader
                    // ends after the whole `rid` element.
                    reader.MoveToElement();
                    reader.Skip();
                }
                else
                {
                    throw new System.Xml.XmlException("rid");
                }
            }
            else
            {
                throw new System.Xml.XmlException("rid");
            }
        }else{
            throw new System.ArgumentNullException("reader");
        }
    }
    
    /// <summary>
    /// Reads a `rid` element's relationship id and passes the sheet, the id and the caller's
    /// dictionary to the data holder. It then ends after the element, in the same way as
    /// ReadHeaderFooterShapes.
    /// </summary>
    private void ReadWorksheetDataValues(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet sheet, System.Collections.Generic.Dictionary<string, object> values)
    {
        if(reader != null)
        {
            if(sheet == null)
            {
                throw new System.ArgumentNullException("workSheet");
            }
            if(reader.LocalName == "rid")
            {
				if(reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships")){
				    string relationId = reader.Value;
				    WorksheetDataHolder dataHolder = sheet.DataHolder;
                    dataHolder.uac(sheet, relationId, values);
                    dataHolder.uap(relationId);
                    reader.MoveToElement();
                    reader.Skip();
                }else{
                    throw new System.Xml.XmlException("rid");
                }
            }
            else
            {
                throw new System.Xml.XmlException("rid");
            }
        }else
            throw new System.ArgumentNullException("reader");
    }
    
    /// <summary>
    /// Reads the `r:id` of a `drawing` element and passes it to the data holder along with the
    /// sheet's inner shape collection. Unlike the `rid` readers, its error message is "drawing".
    /// </summary>
    private void ReadInnerShapes(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheetBase sheet)
    {
        if(reader != null)
        {
            if(sheet == null)
            {
                throw new System.ArgumentNullException("workSheet");
            }
            if(reader.LocalName == "drawing")
            {
                if(reader.MoveToAttribute("id","http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                {
                    string relationId = reader.Value;
                    WorksheetDataHolder dataHolder = sheet.DataHolder;
                    // No relations collection is passed here, unlike ReadHeaderFooterShapes, which
                    // forwards the caller's collection.
                    dataHolder.uac(sheet.InnerShapes, relationId, null);
                    dataHolder.ual(relationId);
                    reader.MoveToElement();
                    reader.Skip();
                }
                else
                {
                    throw new System.Xml.XmlException("drawing");
                }
            }
            else
            {
                throw new System.Xml.XmlException("drawing");
            }
        }else
            throw new System.ArgumentNullException("reader");
    }
}
