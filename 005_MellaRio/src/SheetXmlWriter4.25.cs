/*
 * Writes a worksheet's print and sheet-level settings as XML through an XmlWriter, with element
 * and attribute names taken from RecordTableEnumerator.GetString and namespaces from the
 * ElementNameProvider. WritePageSetup and WriteHeaderFooter are static and need the IPageSetupBase
 * to be an XlsPageSetupBase, since both cast it to reach members the interface lacks.
 * WriteSheetProperties is an instance method because it reads the instance's workbook to decide
 * whether to write the code name. Each writer opens exactly one outer element and closes it with
 * WriteEndElement, so its attributes and children are written in between and the writer is left
 * balanced.
 */
using System;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter4
{
	/// <summary>
	/// Throws ArgumentNullException for a null writer or setup. The setup must be an
	/// XlsPageSetupBase: for any other implementation the 'as' cast below yields null and reading
	/// IsSettingsNotValid throws NullReferenceException.
	/// </summary>
	internal static void WritePageSetup(XmlWriter writer, IPageSetupBase serial, ElementNameProvider attributeStructure)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 1));
		}

		if (serial == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 1));
		}

		// Returning before WriteStartElement means nothing is written and the writer's element
		// nesting is untouched.
		if ((serial as XlsPageSetupBase).IsSettingsNotValid)
		{
			return;
		}

		// All attributes of this element are written before WriteEndElement, and no child content
		// is written here. Each helper call receives the value together with a default value.
		writer.WriteStartElement(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 1), attributeStructure.GetNamespace());
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), (int)serial.PaperSize, 1);
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"ddccaabcc7c3770e", 1), serial.Zoom, 100);
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"7189ccc3ce477b0f", 1), serial.FirstPageNumber, 1);
		// FitToPagesWide and FitToPagesTall exist only on XlsPageSetup, so a plain
		// XlsPageSetupBase produces no attributes for them.
		XlsPageSetup xlsPageSetup = serial as XlsPageSetup;
		if (xlsPageSetup != null)
		{
			WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), xlsPageSetup.FitToPagesWide, 1);
			WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"ddccaabcc7c3770e", 1), xlsPageSetup.FitToPagesTall, 1);
		}

		// Both the value and the default are passed as enum names via ToString, so any comparison
		// the helper makes is on name text.
		WriteStringAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), serial.Order.ToString(), OrderType.DownThenOver.ToString());
		WriteEnumAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), serial.Orientation, PageOrientationType.Portrait);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), serial.BlackAndWhite, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), serial.Draft, false);

		// AttributeValue throws ArgumentOutOfRangeException for an unlisted PrintCommentType,
		// which aborts after the start element has already been written.
		string commentValue = AttributeValue(serial.PrintComments);
		WriteStringAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), commentValue, RecordTableEnumerator.GetString(@"437968c8dc1642e0", 1));
		// The flag is negated, so true is passed when numbering is not automatic:
		// AutoFirstPageNumber = false gives true against a default of false.
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), !(serial.AutoFirstPageNumber), false);
		string errValue = AttributeValue(serial.PrintErrors);
		WriteStringAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), errValue, RecordTableEnumerator.GetString(@"437968c8dc1642e0", 1));

		// A direct cast here throws InvalidCastException rather than yielding null. Both
		// resolutions are passed with a default of 600.
		XlsPageSetupBase pageSetupBase = (XlsPageSetupBase)serial;
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), pageSetupBase.HResolution, 600);
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), pageSetupBase.VResolution, 600);

		if (!pageSetupBase.IsSettingsNotValid)
		{
			WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), serial.Copies, 1);
		}

		if (xlsPageSetup != null)
		{
			// The three-argument WriteAttributeString overload takes local name, namespace URI and
			// value, so this attribute is written in the namespace from the second lookup. It is
			// written only when RelationId is not null.
			string relationId = xlsPageSetup.RelationId;
			if (relationId != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 1), RecordTableEnumerator.GetString(@"437968c8dc1642e0", 1), relationId);
			}
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// The setup is cast directly to XlsPageSetupBase and throws InvalidCastException otherwise.
	/// The element is skipped when all four flags hold their default values and all eight strings
	/// are null or empty.
	/// </summary>
	internal static void WriteHeaderFooter(XmlWriter writer, IPageSetupBase setup, ElementNameProvider attributeStructure)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 11));
		}

		if (setup == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 11));
		}

		XlsPageSetupBase pagesetup = (XlsPageSetupBase)setup;
		string fullHeader = pagesetup.FullHeaderString;
		string fullFooter = pagesetup.FullFooterString;
		string firstHeader = pagesetup.FirstHeaderString;
		string firstFooter = pagesetup.FirstFooterString;
		string oddHeader = pagesetup.OddHeaderString;
		string oddFooter = pagesetup.OddFooterString;
		string evenHeader = pagesetup.EvenHeaderString;
		string evenFooter = pagesetup.EvenFooterString;

		// AlignWithMargins = 0 with every string empty is not default, so the element is still
		// written, holding only the four attributes.
		bool isDefault = pagesetup.AlignWithMargins == 1
			&& pagesetup.DifferentOddEven == 0
			&& pagesetup.DifferentFirst == 0
			&& pagesetup.ScaleWithDoc == 1
			&& string.IsNullOrEmpty(fullHeader)
			&& string.IsNullOrEmpty(fullFooter)
			&& string.IsNullOrEmpty(firstHeader)
			&& string.IsNullOrEmpty(firstFooter)
			&& string.IsNullOrEmpty(oddHeader)
			&& string.IsNullOrEmpty(oddFooter)
			&& string.IsNullOrEmpty(evenHeader)
			&& string.IsNullOrEmpty(evenFooter);
		if (isDefault)
		{
			return;
		}

		writer.WriteStartElement(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 11), attributeStructure.GetNamespace());
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"0e56ec7b2dc95667", 11), (int)pagesetup.AlignWithMargins, 1);
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"a644552d14a243cc", 11), (int)pagesetup.DifferentOddEven, 0);
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"977e9d6d0cd89916", 11), (int)pagesetup.DifferentFirst, 0);
		WriteIntAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), (int)pagesetup.ScaleWithDoc, 1);

		// Any nonzero DifferentOddEven selects the odd and even strings in the order odd header,
		// odd footer, even header, even footer, and the full strings are then ignored even if set.
		// Empty strings never produce a child element.
		if (pagesetup.DifferentOddEven != 0)
		{
			if (!string.IsNullOrEmpty(oddHeader))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), oddHeader);
			if (!string.IsNullOrEmpty(oddFooter))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), oddFooter);
			if (!string.IsNullOrEmpty(evenHeader))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), evenHeader);
			if (!string.IsNullOrEmpty(evenFooter))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), evenFooter);
		}
		else
		{
			if (!string.IsNullOrEmpty(fullHeader))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), fullHeader);
			if (!string.IsNullOrEmpty(fullFooter))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), fullFooter);
		}

		// DifferentFirst is tested for exactly 1. With DifferentFirst = 2 the setup is not default
		// and the attribute is written, but no first-page elements are.
		if (pagesetup.DifferentFirst == 1)
		{
			if (!string.IsNullOrEmpty(firstHeader))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), firstHeader);
			if (!string.IsNullOrEmpty(firstFooter))
				writer.WriteElementString(RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 11), attributeStructure.GetNamespace(), firstFooter);
		}

		writer.WriteEndElement();
	}

	/// <summary>
	/// Maps the three listed PrintCommentType members to attribute text. Any other value, including
	/// an undefined cast integer, throws ArgumentOutOfRangeException.
	/// </summary>
	private static string AttributeValue(PrintCommentType value)
	{
		string str = null;

		switch (value)
		{
			case PrintCommentType.SheetEnd:
				str = RecordTableEnumerator.GetString(@"a544f4a69f3f36c9", 9);
				break;
			case PrintCommentType.NoComments:
				str = RecordTableEnumerator.GetString(@"a544f4a69f3f36c9", 9);
				break;
			case PrintCommentType.InPlace:
				str = RecordTableEnumerator.GetString(@"a544f4a69f3f36c9", 9);
				break;
			default:
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 9));
		}

		return str;
	}

	/// <summary>
	/// Maps the four listed PrintErrorsType members to attribute text. Any other value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static string AttributeValue(PrintErrorsType value)
	{
		string str = null;

		switch (value)
		{
			case PrintErrorsType.Displayed:
				str = RecordTableEnumerator.GetString(@"a544f4a69f3f36c9", 12);
				break;
			case PrintErrorsType.Blank:
				str = RecordTableEnumerator.GetString(@"a544f4a69f3f36c9", 12);
				break;
			case PrintErrorsType.Dash:
				str = RecordTableEnumerator.GetString(@"a544f4a69f3f36c9", 12);
				break;
			case PrintErrorsType.NA:
				str = RecordTableEnumerator.GetString(@"a544f4a69f3f36c9", 12);
				break;
			default:
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 12));
		}

		return str;
	}

	/// <summary>
	/// A null value is returned as null without calling Replace, which would otherwise throw.
	/// </summary>
	private string SaveString(string value)
	{
		if (value == null)
		{
			return null;
		}

		return value.Replace(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 17), RecordTableEnumerator.GetString(@"437968c8dc1642e0", 17));
	}

	/// <summary>
	/// Throws ArgumentNullException for a null writer or sheet. Its start element is opened without
	/// a namespace argument, and the optional children are written in the order tab color, outline
	/// settings, page-setup properties.
	/// </summary>
	private void WriteSheetProperties(XmlWriter writer, XlsWorksheet sheet)
	{
		ExcelColors knowncolor;
		string codeName;
		IPageSetup PageSetup;

		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16));
		}

		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16));
		}

		writer.WriteStartElement(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16));
		WriteBoolAttribute(writer, RecordTableEnumerator.GetString(@"0e56ec7b2dc95667", 16), sheet.IsTransitionEvaluation, false);

		knowncolor = sheet.TabKnownColor;
		codeName = sheet.CodeName;
		// The code name is written only when the workbook has macros and the name is non-null and
		// non-empty.
		if (workbook.HasMacros)
			if (codeName != null)
				if (codeName.Length > 0)
					writer.WriteAttributeString(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16), codeName);

		// A theme-typed tab color takes precedence even when TabKnownColor is also set. Within it,
		// the value and the tint are each omitted when equal to -1.
		if (sheet.TabColorObject.ColorType == ColorType.Theme)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16));

			if (sheet.TabColorObject.Value != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16), sheet.TabColorObject.Value.ToString());
			}

			if (sheet.TabColorObject.Tint != -1)
				writer.WriteAttributeString(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16), sheet.TabColorObject.Tint.ToString());

			writer.WriteEndElement();
		}
		else if (knowncolor != ExcelColors.Empty)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16));
			writer.WriteAttributeString(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16), ((int)knowncolor).ToString());
			writer.WriteEndElement();
		}

		PageSetup = sheet.PageSetup;
		// When both summary flags are true, nothing is written. With IsSummaryRowBelow false and
		// IsSummaryColumnRight true, the element is written and both flags are passed with a
		// default of true.
		if (!PageSetup.IsSummaryColumnRight || !PageSetup.IsSummaryRowBelow)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16));
			WriteBoolAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 16), PageSetup.IsSummaryColumnRight, true);
			WriteBoolAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 16), PageSetup.IsSummaryRowBelow, true);
			writer.WriteEndElement();
		}

		// Written only when IsFitToPage is true, so the value passed against the default of false
		// is always true here.
		if (PageSetup.IsFitToPage)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetString(@"437968c8dc1642e0", 16));
			WriteBoolAttribute(writer, RecordTableEnumerator.GetString(@"f6f26d4a2812a1db", 16), PageSetup.IsFitToPage, false);
			writer.WriteEndElement();
		}

		// Closes the outer sheet-properties element, so every child element above must already
		// have been closed.
		writer.WriteEndElement();
	}
}
