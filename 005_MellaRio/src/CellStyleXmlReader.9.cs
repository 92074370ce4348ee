/*
 * Fills an ImageInfo from an XML element. ParseElement takes one of two paths depending on
 * info.ahlu. When ahlu is set, it finds a target element, either the element itself or one nested
 * in a container, and reads four integer fields from two of the target's children. Otherwise it
 * stores the element's local name and a value read through angc, then walks the child elements;
 * two kinds of child go to ParseChildElements, which fills either the isFrom-true or the
 * isFrom-false set of ImageInfo fields. GetRecords hands out the class's pendingItems list.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleXmlReader
{
    /// <summary>
    /// On the ahlu path this method returns false on every exit. On the other path it returns true
    /// only if some child matches the last name test, and once set the flag stays true for the rest
    /// of the loop.
    /// </summary>
    private bool ParseElement(XmlElement element, ImageInfo info)
    {
        // Every RecordTableEnumerator.b call in this method uses this key. ParseChildElements sets
        // its own key.
        int key = 17;
        bool result = false;

        if (info.ahlu)
        {
            info.ahlv = RecordTableEnumerator.b("", key);
            XmlElement target = null;
            if (element.LocalName == RecordTableEnumerator.b("", key))
            {
                target = ValueFormatter.angb(element, RecordTableEnumerator.b("", key));
            }
            else
            {
                XmlElement container = ValueFormatter.angb(element, RecordTableEnumerator.b("", key));
                // The second lookup runs only when the first finds nothing, so the first container
                // name wins when both are present.
                if (container == null)
                {
                    container = ValueFormatter.angb(element, RecordTableEnumerator.b("", key));
                }
                if (container != null)
                {
                    target = ValueFormatter.angb(container, RecordTableEnumerator.b("", key));
                }
            }

            // Without a target, the only change this call makes to info is ahlv.
            if (target == null)
            {
                return result;
            }

            XmlElement firstElement = ValueFormatter.angb(target, RecordTableEnumerator.b("", key));
            // Any exception while reading ahlo and ahlp is caught and ignored. The method then
            // still goes on to read ahlq and ahlr from the second element.
            try
            {
                if (firstElement != null)
                {
                    string firstValue = ValueFormatter.angc(firstElement, RecordTableEnumerator.b("", key));
                    if (firstValue != null)
                    {
                        info.ahlo = ValueFormatter.anhs(firstValue);
                    }

                    string secondValue = ValueFormatter.angc(firstElement, RecordTableEnumerator.b("", key));
                    double dValue = ValueFormatter.anhr(secondValue);
                    // Values at or above Int32.MaxValue are skipped and leave ahlp as it was.
                    // Smaller values are cast, which truncates toward zero: 250.7 becomes 250.
                    if (dValue < Int32.MaxValue)
                    {
                        info.ahlp = (int)dValue;
                    }
                }
            }
            catch
            {
            }

            XmlElement secondElement = ValueFormatter.angb(target, RecordTableEnumerator.b("", key));
            // If there is no second element, ahlo and ahlp may already be set while ahlq and ahlr
            // keep their earlier values.
            if (secondElement == null)
            {
                return result;
            }

            string widthValue = ValueFormatter.angc(secondElement, RecordTableEnumerator.b("", key));
            if (widthValue != null)
            {
                info.ahlq = ValueFormatter.anhs(widthValue);
            }

            string heightValue = ValueFormatter.angc(secondElement, RecordTableEnumerator.b("", key));
            if (heightValue != null)
            {
                info.ahlr = ValueFormatter.anhs(heightValue);
            }

            return result;
        }

        info.ahlv = element.LocalName;
        info.ahkz = ValueFormatter.angc(element, RecordTableEnumerator.b("", key));

        XmlNodeList lstChildNodes = element.ChildNodes;
        // Text, whitespace and comment nodes fail the as-cast and are skipped by the null check
        // below.
        for (int sInd = 0; sInd < lstChildNodes.Count; sInd++)
        {
            XmlElement objChild = lstChildNodes[sInd] as XmlElement;
            if (objChild == null)
                continue;

            string strChildType = objChild.LocalName;
            if (strChildType == RecordTableEnumerator.b("", key))
            {
                ParseChildElements(objChild, info, true);
            }
            else if (strChildType == RecordTableEnumerator.b("", key))
            {
                ParseChildElements(objChild, info, false);
            }
            else if (strChildType == RecordTableEnumerator.b("", key))
            {
                string strFirst = ValueFormatter.angc(objChild, RecordTableEnumerator.b("", key));
                if (strFirst != null)
                {
                    int iFirst = ValueFormatter.anhs(strFirst);
                    // The int from anhs is combined with the indexOffset field through this angc
                    // overload before it is stored. The offsets in ParseChildElements are handled
                    // the same way.
                    info.ahlm = ValueFormatter.angc(iFirst, indexOffset);
                }

                string strSecond = ValueFormatter.angc(objChild, RecordTableEnumerator.b("", key));
                if (strSecond != null)
                {
                    int iSecond = ValueFormatter.anhs(strSecond);
                    info.ahln = ValueFormatter.angc(iSecond, indexOffset);
                }
            }
            else if (strChildType == RecordTableEnumerator.b("", key) && info.ahlo == 0)
            {
                // This branch is reached only while ahlo is still 0. Once a child of this kind
                // stores a nonzero ahlo, later children of the same kind are ignored.
                string strFirst = ValueFormatter.angc(objChild, RecordTableEnumerator.b("", key));
                if (strFirst != null)
                {
                    int iFirst = ValueFormatter.anhs(strFirst);
                    info.ahlo = ValueFormatter.angc(iFirst, indexOffset);
                }

                string strSecond = ValueFormatter.angc(objChild, RecordTableEnumerator.b("", key));
                if (strSecond != null)
                {
                    int iSecond = ValueFormatter.anhs(strSecond);
                    info.ahlp = ValueFormatter.angc(iSecond, indexOffset);
                }
            }
            else if (strChildType == RecordTableEnumerator.b("", key))
            {
                // The loop does not stop here, so children after this one are still parsed.
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// isFrom picks which fields are written. True writes ahla to ahld plus ahli and ahlj; false
    /// writes ahle to ahlh plus ahlk and ahll. Children whose names match none of the tests are
    /// ignored, and a repeated name overwrites the earlier value.
    /// </summary>
    private void ParseChildElements(XmlElement element, ImageInfo info, bool isFrom)
    {
        int key = 15;
        XmlNodeList xmlNodeList = element.ChildNodes;
        for (int i = 0; i < xmlNodeList.Count; i++)
        {
            if (!(xmlNodeList[i] is XmlElement))
            {
                continue;
            }
            XmlElement xmlElement = (XmlElement)xmlNodeList[i];
            string localName = xmlElement.LocalName;
            // The text is read for every element child, before its name is checked.
            string value = XmlNodeHelper.bayd(xmlElement);
            if (localName == RecordTableEnumerator.b("", key))
            {
                // Columns and rows are stored exactly as anhs returns them. Only the offset values
                // also pass through angc with indexOffset.
                int column = ValueFormatter.anhs(value);
                if (isFrom)
                {
                    info.ahla = column;
                }
                else
                {
                    info.ahle = column;
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                int columnOffset = ValueFormatter.angc(ValueFormatter.anhs(value), indexOffset);
                if (isFrom)
                {
                    info.ahlb = columnOffset;
                }
                else
                {
                    info.ahlf = columnOffset;
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                int row = ValueFormatter.anhs(value);
                if (isFrom)
                {
                    info.ahlc = row;
                }
                else
                {
                    info.ahlg = row;
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                int rowOffset = ValueFormatter.angc(ValueFormatter.anhs(value), indexOffset);
                if (isFrom)
                {
                    info.ahld = rowOffset;
                }
                else
                {
                    info.ahlh = rowOffset;
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                // These two values stay doubles from anhr and are stored without any int
                // conversion.
                double first = ValueFormatter.anhr(value);
                if (isFrom)
                {
                    info.ahli = first;
                }
                else
                {
                    info.ahlk = first;
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                double second = ValueFormatter.anhr(value);
                if (isFrom)
                {
                    info.ahlj = second;
                }
                else
                {
                    info.ahll = second;
                }
            }
        }
    }

    internal ArrayList GetRecords()
    {
        // The field's own list instance is returned, so anything a caller adds or removes changes
        // pendingItems itself.
        return pendingItems;
    }
}
