/*
 * Reads worksheet XML fragments into workbook model objects: a condition value and its optional
 * child value element, conditional-format formulas, page setup flags and page margins. Each method
 * checks its arguments and the current element name, reads attributes with MoveToAttribute, and
 * then moves the XmlReader on so the caller can continue with the next node. Absent margin
 * attributes leave the current margins unchanged, while absent page setup flags become false.
 * ParseConditionValueType serves both type reads in ReadConditionValue.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlReader
{
	private void ReadConditionValue(System.Xml.XmlReader reader, MellaRio.Core.IWorkbook workbook, ConditionValue conditionValue)
	{
        // The three locals hold the type, value and comparison attributes. Each stays null when
        // its attribute is missing, so SetValue may receive null.
        string text = null;
        string text2 = null;
        string text3 = null;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));
        }
        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 10));
        }
        if (reader.LocalName != RecordTableEnumerator.DecodeString("", 10))
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 10)))
        {
            text = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 10)))
        {
            text2 = reader.Value;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 10)))
        {
            text3 = reader.Value;
        }
        // An unknown or missing type name becomes (ConditionValueType)-1, because Array.IndexOf
        // returns -1 when there is no match.
        ConditionValueType value = ParseConditionValueType(text);
        conditionValue.SetType(value);
        conditionValue.SetValue(text2);
        // Only an exact match of the comparison attribute clears the greater-or-equal flag. Any
        // other value, including null, leaves the flag as it was.
        if (text3 == RecordTableEnumerator.DecodeString("", 10))
        {
            conditionValue.SetGreaterOrEqual(false);
        }
        // When the prefix differs, the method returns without advancing the reader, so the caller
        // must move it on.
        if (reader.Prefix != RecordTableEnumerator.DecodeString("", 10))
        {
            return;
        }
        // Min, Max, autoMin and autoMax take no value child. An optional attribute may replace the
        // type, and then the whole element is skipped.
        if (conditionValue.GetValueType() == MellaRio.ConditionValueType.Min || conditionValue.GetValueType() == MellaRio.ConditionValueType.Max || conditionValue.GetValueType() == MellaRio.ConditionValueType.autoMax || conditionValue.GetValueType() == MellaRio.ConditionValueType.autoMin)
        {
            if (reader.GetAttribute(RecordTableEnumerator.DecodeString("", 10)) != null)
            {
                conditionValue.SetType(ParseConditionValueType(reader.GetAttribute(RecordTableEnumerator.DecodeString("", 10))));
            }
            reader.Skip();
            return;
        }
        // Step into the children. The text of a matching child element replaces the value taken
        // from the attribute, other nodes are skipped until the end tag, and ReadEndElement
        // consumes that end tag.
        reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == RecordTableEnumerator.DecodeString("", 10))
            {
                conditionValue.SetValue(reader.ReadElementContentAsString());
                continue;
            }
            reader.Skip();
        }
        reader.ReadEndElement();
	}

    private ConditionValueType ParseConditionValueType(string name)
    {
        // A name's position in TypeNames is its enum value; for example, a name at index 2 yields
        // (ConditionValueType)2. TypeNames must therefore list the names in enum order.
        return (ConditionValueType)Array.IndexOf<string>(ConditionValueNames.TypeNames, name);
    }

    private void ReadConditionalFormat(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsConditionalFormat conditionalFormat)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 13));
        }
        if (conditionalFormat == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 13));
        }
        // Either of two element names holds the first formula. Read moves onto its text node,
        // SetFormula receives that text with true, and the two Skips pass the text and the closing
        // tag. The second block repeats this with false, so the first formula must come before the
        // second.
        if (reader.LocalName == RecordTableEnumerator.DecodeString("", 13) || reader.LocalName == RecordTableEnumerator.DecodeString("", 13))
        {
            reader.Read();
            conditionalFormat.SetFormula(this.asme, reader.Value, true);
            reader.Skip();
            reader.Skip();
        }
        if (reader.LocalName == RecordTableEnumerator.DecodeString("", 13) || reader.LocalName == RecordTableEnumerator.DecodeString("", 13))
        {
            reader.Read();
            conditionalFormat.SetFormula(this.asme, reader.Value, false);
            reader.Skip();
            reader.Skip();
        }
    }


	internal static void ReadPageSetup(System.Xml.XmlReader reader, MellaRio.Core.Interfaces.IPageSetupBase pageSetup)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));
		}
		if (pageSetup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 14));
		}
		if (reader.LocalName != RecordTableEnumerator.DecodeString("", 14))
		{
			throw new XmlException(RecordTableEnumerator.DecodeString("", 14));
		}
		// The gridline and heading flags exist only on XlsPageSetup, so other implementations
		// receive just the centering flags.
		XlsPageSetup xlsPageSetup = pageSetup as XlsPageSetup;
		if (xlsPageSetup != null)
		{
			// The && short-circuit turns a missing attribute into false rather than keeping the
			// old value. XmlConvert.ToBoolean accepts true, false, 1 or 0 and throws on anything
			// else.
			xlsPageSetup.IsPrintGridlines = reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)) && XmlConvert.ToBoolean(reader.Value);
            xlsPageSetup.IsPrintGridlines = reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)) && XmlConvert.ToBoolean(reader.Value);
            xlsPageSetup.IsPrintHeadings = reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)) && XmlConvert.ToBoolean(reader.Value);
		}
		pageSetup.CenterHorizontally = (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)) && XmlConvert.ToBoolean(reader.Value));
		pageSetup.CenterVertically = (reader.MoveToAttribute(RecordTableEnumerator.DecodeString("", 14)) && XmlConvert.ToBoolean(reader.Value));
		// Read moves off the element; if the element has children, the reader lands on its first
		// child.
		reader.Read();
	}


	internal static void ReadPageMargins(System.Xml.XmlReader reader, MellaRio.Core.Interfaces.IPageSetupBase pageSetup, IPageSetupContext context)
	{
		MellaRio.Core.Interfaces.IPageSetupBase pageSetupBase = pageSetup;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 19));
		}
		if (pageSetupBase == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.DecodeString("", 19));
		}
		// The context supplies the element and attribute names, so one routine can read margins
		// from different element layouts.
		if (reader.LocalName != context.GetElementName())
		{
			throw new XmlException(RecordTableEnumerator.DecodeString("", 19));
		}
        if (reader.MoveToAttribute(context.GetLeftAttribute()))
        {
            pageSetupBase.LeftMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(context.GetRightAttribute()))
        {
            pageSetupBase.RightMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(context.GetTopAttribute()))
        {
            pageSetupBase.TopMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(context.GetBottomAttribute()))
        {
            pageSetupBase.BottomMargin = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(context.GetHeaderAttribute()))
        {
            pageSetupBase.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
        }
        if (reader.MoveToAttribute(context.GetFooterAttribute()))
        {
            pageSetupBase.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
        }
        // MoveToElement returns from the last attribute to the element, so Skip passes the whole
        // element, including any children.
        reader.MoveToElement();
        reader.Skip();
	}
}
