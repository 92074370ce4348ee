/*
 * Helpers for writing single empty XML elements whose names join a prefix and a local name, and
 * for picking label text, a priority number or an equality result from view, border and font
 * objects. Each method reads only its arguments and keeps no state.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes an empty element named prefix, then the string RecordTableEnumerator.b gives for 9,
    /// then localName; value goes into one attribute whose name is that same string.
    /// </summary>
    private static void WriteCodedElement(XmlTextWriter writer, string prefix, string localName, string value)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 9) + localName);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same shape, but the joining string comes from key 8 and the caller supplies the attribute
    /// name.
    /// </summary>
    private static void WriteElementWithAttribute(XmlTextWriter writer, string prefix, string localName, string attributeName, string attributeValue)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 8) + localName);
        writer.WriteAttributeString(attributeName, attributeValue);
        writer.WriteEndElement();
    }

    private string ReadNameValue(ViewState state)
    {
        // A fixed string is returned only when Second is 0 and no Label is set; a Label always
        // wins over Second, so Second 5 with Label "X" gives "X".
        if (state.Second == 0 && state.Label == null)
        {
            return RecordTableEnumerator.b("", 15);
        }
        if (state.Label != null)
        {
            return state.Label;
        }
        return CodeTranslator.GetLabel(state.Second);
    }

    private string ReadTextValue(BorderOptions options)
    {
        // The checks run in a fixed order: the aecg flag first, then a non-null aecu result, and
        // only then the label CodeTranslator maps from aeck.
        if (options.aecg())
        {
            return RecordTableEnumerator.b("", 16);
        }
        if (options.aecu() != null)
        {
            return options.aecu();
        }
        return CodeTranslator.GetLabel(options.aeck());
    }

    private static int GetPriorityBound(FontInfo4 font)
    {
        // xqz is tested first, so a font where both checks are true gets 30000; neither gives 0.
        if (font.xqz())
        {
            return 30000;
        }
        if (font.xqy())
        {
            return -25000;
        }
        return 0;
    }

    private static bool IsSameOrEqual(FontInfo4 first, FontInfo4 second)
    {
        // Both null gives true, only first null gives false, and only second null gives true; with
        // two fonts, xra decides.
        if (first != null)
        {
            if (second != null)
            {
                return first.xra(second);
            }
            return true;
        }
        return second == null;
    }
}
