/*
 * Writes a worksheet's hyperlinks and its page setup as XML through a shared XmlWriter.
 * WriteHyperLinks loops over the worksheet's hyperlink collection and passes each link to
 * WriteHyperLink. For links that are not of type Workbook, WriteHyperLink adds a package
 * relationship to the worksheet's relations and writes the generated id. WritePageSetupSection
 * calls the print options, margins, page setup and header/footer writers in a fixed order. Each of
 * these writers opens and closes its own element, so their output appears as siblings in that same
 * order.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Linq;
using System.Xml;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Writes nothing, not even the enclosing element, when the worksheet's hyperlink collection is
	/// null or holds zero links.
	/// </summary>
	private void WriteHyperLinks(XmlWriter A_0, XlsWorksheet A_1)
	{
		MellaRio.Core.Spreadsheet.Collections.XlsHyperLinksCollection xlsHyperLinksCollection = null;
		MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations = null;
		string tagName = "hyperlink";
		if (A_0 == null)
		{
			throw new ArgumentNullException(tagName);
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(tagName);
		}
		xlsHyperLinksCollection = A_1.InnerHyperLinksOrNull;
		if (xlsHyperLinksCollection == null)
		{
			return;
		}
		// One relations collection is fetched per worksheet and shared by every WriteHyperLink
		// call, so all external links add their relationships to it and draw ids from the same
		// generator.
		relations = A_1.DataHolder.GetWorksheetRelations();
		int count = xlsHyperLinksCollection.Count;
		if (count == 0)
		{
			return;
		}
		A_0.WriteStartElement(tagName);
		// Links are written in collection index order.
		for (int i = 0; i < count; i++)
		{
			WriteHyperLink(A_0, xlsHyperLinksCollection[i], relations);
		}
		A_0.WriteEndElement();
	}

	/// <summary>
	/// Writes one link element whose content depends on the link type: Workbook links keep their
	/// address inline, and every other type goes through a package relationship.
	/// </summary>
	private void WriteHyperLink(XmlWriter A_0, XlsHyperLink A_1, RelationsCollection A_2)
	{
		string text = null;
		string text2 = null;
		string elementName = "hyperlink";
		if (A_0 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		A_0.WriteStartElement(elementName);
		WriteStringAttributeIfChanged(A_0, elementName, (A_1.Range as XlsRange).RangeAddressLocal, string.Empty);
		if (A_1.Type == HyperLinkType.Workbook)
		{
			if (A_1.Address != elementName)
			{
				WriteStringAttributeIfChanged(A_0, elementName, A_1.Address, string.Empty);
			}
		}
		else
		{
			// The relation id is generated before the address is escaped. If
			// EscapeHyperlinkAddress returns null, no relationship is added and neither the id nor
			// the sub-address attribute is written.
			text = A_2.GenerateRelationId();
			text2 = A_1.Address;
			if (A_1.Type == HyperLinkType.Unc || (A_1.Type == HyperLinkType.File && !text2.StartsWith("file") && text2.Contains(".")))
			{
				text2 = elementName + text2;
			}
			text2 = EscapeHyperlinkAddress(text2);
			if (text2 != null)
			{
				PackageRelationship packageRelationship = new PackageRelationship(text2, elementName, true);
				A_2.Add(packageRelationship);
				A_0.WriteAttributeString(elementName, "ref", null, text);
				WriteStringAttributeIfChanged(A_0, elementName, A_1.SubAddress, string.Empty);
			}
		}
		// ScreenTip is compared against null, while the other string attributes here are compared
		// against the empty string.
		WriteStringAttributeIfChanged(A_0, elementName, A_1.ScreenTip, null);
		WriteStringAttributeIfChanged(A_0, elementName, A_1.TextToDisplay, string.Empty);
		A_0.WriteEndElement();
	}

	/// <summary>
	/// A_2 is not checked here, so a null context is reported only later by the individual writers,
	/// such as WritePageMargins.
	/// </summary>
	internal static void WritePageSetupSection(XmlWriter A_0, IPageSetupBase A_1, SheetPartContext A_2)
	{
		string elementName = "pageSetup";
		if (A_0 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		WritePrintOptions(A_0, A_1, A_2);
		WritePageMargins(A_0, A_1, A_2);
		WritePageSetupAttributes(A_0, A_1, A_2);
		WriteHeaderFooter(A_0, A_1, A_2);
	}

	internal static void WritePrintOptions(XmlWriter A_0, IPageSetupBase A_1, SheetPartContext A_2)
	{
		IPageSetup pageSetup = null;
		bool flag = default(bool);
		bool flag2 = default(bool);
		string elementName = "printOptions";
		if (A_0 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		// Gridline and heading flags exist only on IPageSetup; any other IPageSetupBase
		// implementation counts as false for both.
		pageSetup = (A_1 as IPageSetup);
		if (pageSetup != null)
		{
			flag = pageSetup.IsPrintGridlines;
		}
		else
		{
			flag = false;
		}
		flag2 = ((pageSetup != null) ? pageSetup.IsPrintHeadings : false);
		// The element is written only when at least one of the four flags is true, so setups with
		// all flags false produce no printOptions element.
		if (A_1.CenterHorizontally || A_1.CenterVertically || flag || flag2)
		{
			A_0.WriteStartElement(elementName, A_2.GetNamespace());
			WriteBoolAttributeIfChanged(A_0, elementName, flag, false);
			WriteBoolAttributeIfChanged(A_0, elementName, flag2, false);
			WriteBoolAttributeIfChanged(A_0, elementName, A_1.CenterHorizontally, false);
			WriteBoolAttributeIfChanged(A_0, elementName, A_1.CenterVertically, false);
			A_0.WriteEndElement();
		}
	}

	internal static void WritePageMargins(XmlWriter A_0, IPageSetupBase A_1, SheetPartContext A_2)
	{
		// The element and attribute names all come from A_2, so one method serves every sheet part
		// kind that supplies them. The name is resolved before the null checks, which means it is
		// null when A_2 is null.
		string elementName = (A_2 != null) ? A_2.GetPageMarginsTag() : null;
		if (A_0 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		if (A_2 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		// Unlike printOptions, this element is written whenever the arguments are non-null, even
		// when every margin equals its default.
		A_0.WriteStartElement(elementName, A_2.GetNamespace());
		WriteDoubleAttributeIfChanged(A_0, A_2.GetLeftMarginAttribute(), A_1.LeftMargin, double.MinValue);
		WriteDoubleAttributeIfChanged(A_0, A_2.GetRightMarginAttribute(), A_1.RightMargin, double.MinValue);
		WriteDoubleAttributeIfChanged(A_0, A_2.GetTopMarginAttribute(), A_1.TopMargin, double.MinValue);
		WriteDoubleAttributeIfChanged(A_0, A_2.GetBottomMarginAttribute(), A_1.BottomMargin, double.MinValue);
		WriteDoubleAttributeIfChanged(A_0, A_2.GetHeaderMarginAttribute(), A_1.HeaderMarginInch, double.MinValue);
		WriteDoubleAttributeIfChanged(A_0, A_2.GetFooterMarginAttribute(), A_1.FooterMarginInch, double.MinValue);
		A_0.WriteEndElement();
	}

	internal static void WritePageSetupAttributes(XmlWriter A_0, IPageSetupBase A_1, SheetPartContext A_2)
	{
		string elementName = "pageSetup";
		if (A_0 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		if (A_1 == null)
		{
			throw new ArgumentNullException(elementName);
		}
		// Settings flagged as not valid produce no pageSetup element at all.
		if ((A_1 as XlsPageSetupBase).IsSettingsNotValid)
		{
			return;
		}
		A_0.WriteStartElement(elementName, A_2.GetNamespace());
		WriteIntAttributeIfChanged(A_0, elementName, (int)A_1.PaperSize, 1);
		WriteIntAttributeIfChanged(A_0, elementName, A_1.Zoom, 100);
		WriteIntAttributeIfChanged(A_0, elementName, A_1.FirstPageNumber, 1);
		// Fit-to-pages values are written only when A_1 is an XlsPageSetup.
		XlsPageSetup xlsPageSetup = A_1 as XlsPageSetup;
		if (xlsPageSetup != null)
		{
			WriteIntAttributeIfChanged(A_0, elementName, xlsPageSetup.FitToPagesWide, 1);
			WriteIntAttributeIfChanged(A_0, elementName, xlsPageSetup.FitToPagesTall, 1);
		}
		// Order is compared by enum name, so the DownThenOver name is the comparison value passed
		// for it.
		WriteStringAttributeIfChanged(A_0, elementName, A_1.Order.ToString(), OrderType.DownThenOver.ToString());
		WriteEnumAttributeIfChanged(A_0, elementName, A_1.Orientation, PageOrientationType.Default);
		WriteBoolAttributeIfChanged(A_0, elementName, A_1.BlackAndWhite, false);
		WriteBoolAttributeIfChanged(A_0, elementName, A_1.Draft, false);
		string value = ToXmlString(A_1.PrintComments);
		WriteStringAttributeIfChanged(A_0, elementName, value, elementName);
		// The value written is the inverse of AutoFirstPageNumber, so automatic numbering gives
		// false, which matches the comparison value.
		WriteBoolAttributeIfChanged(A_0, elementName, !A_1.AutoFirstPageNumber, false);
		string value2 = ToXmlString(A_1.PrintErrors);
		WriteStringAttributeIfChanged(A_0, elementName, value2, elementName);
		XlsPageSetupBase xlsPageSetupBase = (XlsPageSetupBase)A_1;
		WriteIntAttributeIfChanged(A_0, elementName, xlsPageSetupBase.HResolution, 600);
		WriteIntAttributeIfChanged(A_0, elementName, xlsPageSetupBase.VResolution, 600);
		if (!xlsPageSetupBase.IsSettingsNotValid)
		{
			WriteIntAttributeIfChanged(A_0, elementName, A_1.Copies, 1);
		}
		// The relationship id attribute is written only for an XlsPageSetup whose RelationId is
		// non-null.
		if (xlsPageSetup != null && xlsPageSetup.RelationId != null)
		{
			string relationId = xlsPageSetup.RelationId;
			A_0.WriteAttributeString(elementName, "id", relationId);
		}
		A_0.WriteEndElement();
	}
}
