/*
 * Writes worksheet page-layout and sheet-level settings as spreadsheet XML through an XmlWriter.
 * Each static writer takes the writer, a page-setup object and an ElementNames provider, which
 * supplies the namespace and some tag names, and emits at most one element. Attribute helpers
 * receive a default value along with each setting. Print options and header/footer are written
 * only when at least one of their values is set, and page setup is skipped entirely when the
 * settings are flagged invalid. The two enum mappers turn print-comment and print-error choices
 * into attribute text for WritePageSetup. The instance methods use the workbook field and a sheet,
 * and the background-image writer also adds the image and a relationship to the sheet's package.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class XlsxSerializer
{
	internal static void WritePrintOptions(System.Xml.XmlWriter writer, MellaRio.Core.Interfaces.IPageSetupBase pageSetupBase, ElementNames names)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("Ϋͺ˨ͺͦͩˤϯ˪˪ͬˡˬͫͩͧˡͮ˥εͧˢͩͬˤͧͯϧͭϵˠ͡˭˥̨̤ͮ", 17));
		}
		if (pageSetupBase == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("Ϋͺ˨ͺͦͩˤϯ˪˪ͬˡˬͫͩͧˡͮ˥εͧˢͩͬˤͧͯϧͭϵˠ͡˭˥̨̤ͮ", 17));
		}
		// The as-cast yields null for setups that only implement the base interface, and both
		// flags below then fall back to false.
		MellaRio.Core.IPageSetup pageSetup = pageSetupBase as MellaRio.Core.IPageSetup;
		bool flag;
		if (pageSetup != null)
		{
			flag = pageSetup.IsPrintGridlines;
		}
		else
		{
			flag = false;
		}
		bool isPrintGridlines = flag;
		bool isPrintHeadings;
		if (pageSetup != null)
		{
			isPrintHeadings = pageSetup.IsPrintHeadings;
		}
		else
		{
			isPrintHeadings = false;
		}
		bool isPrintHeadings2 = isPrintHeadings;
		// The element is emitted only if at least one of the four flags is true; each attribute
		// passes false as its default.
		if (isPrintGridlines || isPrintHeadings2 || pageSetupBase.CenterHorizontally || pageSetupBase.CenterVertically)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("ݘމݙީݣޠݥބݧ݇ݟݜݞ݌ݧݙݟ", 17), names.GetNamespace());
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ݙުߑߕޡޖߘޕߌߐ", 17), isPrintGridlines, false);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ߋߌޫߕߜߙߌߞߜߕߞߕߝ", 17), isPrintHeadings2, false);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ޥߙߜߠߡߘߎߜߞ߭ߣߝߜߟߡߘߎߜߞ", 17), pageSetupBase.CenterHorizontally, false);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ޥߙߜߠߡߘߎߜߞ߲ߜߙߞߜߝߝߙߞߜ", 17), pageSetupBase.CenterVertically, false);
			writer.WriteEndElement();
		}
	}

	internal static void WritePageMargins(System.Xml.XmlWriter writer, MellaRio.Core.Interfaces.IPageSetupBase pageSetupBase, ElementNames names)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("߻ࠟࠠࠝࠚ࡛ࠬࠬ࠙ࠚ࡙ࠜࠢ࠲࠳࠭࠲࠲࡙࠻࠮ࠧ", 18));
		}
		if (pageSetupBase == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("߻ࠟࠠࠝࠚ࡛ࠬࠬ࠙ࠚ࡙ࠜࠢ࠲࠳࠭࠲࠲࡙࠻࠮ࠧ", 18));
		}
		if (names == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("߻ࠟࠠࠝࠚ࡛ࠬࠬ࠙ࠚ࡙ࠜࠢ࠲࠳࠭࠲࠲࡙࠻࠮ࠧ", 18));
		}
		writer.WriteStartElement(names.GetPageMarginsTag(), names.GetNamespace());
		// Unlike the other writers there is no early exit, so the margins element is produced
		// whenever the arguments are non-null; double.MinValue is the default passed for every
		// margin.
		WriteDoubleAttribute(writer, names.GetLeftTag(), pageSetupBase.LeftMargin, double.MinValue);
		WriteDoubleAttribute(writer, names.GetRightTag(), pageSetupBase.RightMargin, double.MinValue);
		WriteDoubleAttribute(writer, names.GetTopTag(), pageSetupBase.TopMargin, double.MinValue);
		WriteDoubleAttribute(writer, names.GetBottomTag(), pageSetupBase.BottomMargin, double.MinValue);
		WriteDoubleAttribute(writer, names.GetHeaderTag(), pageSetupBase.HeaderMarginInch, double.MinValue);
		WriteDoubleAttribute(writer, names.GetFooterTag(), pageSetupBase.FooterMarginInch, double.MinValue);
		writer.WriteEndElement();
	}

	internal static void WritePageSetup(System.Xml.XmlWriter writer, MellaRio.Core.Interfaces.IPageSetupBase pageSetupBase, ElementNames names)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (pageSetupBase == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		// pageSetupBase must be an XlsPageSetupBase: the as-cast gives null otherwise, and reading
		// IsSettingsNotValid then throws NullReferenceException.
		if ((pageSetupBase as XlsPageSetupBase).IsSettingsNotValid)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), names.GetNamespace());
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), (int)pageSetupBase.PaperSize, 1);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), pageSetupBase.Zoom, 100);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), pageSetupBase.FirstPageNumber, 1);
		// Fit-to-pages width and height exist only on XlsPageSetup, so plain base setups omit both
		// attributes.
		XlsPageSetup xlsPageSetup = pageSetupBase as XlsPageSetup;
		if (xlsPageSetup != null)
		{
			WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), xlsPageSetup.FitToPagesWide, 1);
			WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), xlsPageSetup.FitToPagesTall, 1);
		}
		// Order is compared as text against the name of OrderType.DownThenOver rather than as an
		// enum value.
		WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("", 0), pageSetupBase.Order.ToString(), OrderType.DownThenOver.ToString());
		WriteEnumAttribute(writer, RecordTableEnumerator.b("", 0), pageSetupBase.Orientation, default(PageOrientationType));
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 0), pageSetupBase.BlackAndWhite, false);
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 0), pageSetupBase.Draft, false);
		// This throws ArgumentOutOfRangeException for an enum value outside the mapped cases, and
		// the element is then left unclosed.
		string printComments = GetPrintCommentsValue(pageSetupBase.PrintComments);
		WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("", 0), printComments, RecordTableEnumerator.b("", 0));
		// The value is inverted, so true is written when the first page number is not automatic.
		WriteBoolAttribute(writer, RecordTableEnumerator.b("", 0), !pageSetupBase.AutoFirstPageNumber, false);
		string printErrors = GetPrintErrorsValue(pageSetupBase.PrintErrors);
		WriteStringAttributeIfChanged(writer, RecordTableEnumerator.b("", 0), printErrors, RecordTableEnumerator.b("", 0));
		XlsPageSetupBase xlsPageSetupBase = (XlsPageSetupBase)pageSetupBase;
		// Horizontal and vertical resolution both use 600 as the default.
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), xlsPageSetupBase.HResolution, 600);
		WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), xlsPageSetupBase.VResolution, 600);
		if (!xlsPageSetupBase.IsSettingsNotValid)
		{
			WriteIntAttribute(writer, RecordTableEnumerator.b("", 0), pageSetupBase.Copies, 1);
		}
		if (xlsPageSetup != null)
		{
			// The relationship id attribute appears only for an XlsPageSetup whose RelationId is
			// non-null.
			string relationId = xlsPageSetup.RelationId;
			if (relationId != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), relationId);
			}
		}
		writer.WriteEndElement();
	}

	internal static void WriteHeaderFooter(System.Xml.XmlWriter writer, MellaRio.Core.Interfaces.IPageSetupBase pageSetupBase, ElementNames names)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ͼέέͪͯͻͼͯͪ;ͦͨͼέήͺͥͧͫͪͭͰ͸ͼͯͪͯͥͮͱ͸ͥͪ", 11));
		}
		if (pageSetupBase == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("͠ΫͺͻΫͼͬΧΧͤͻͼͼͲͥͥͤͲΦ", 11));
		}
		// The direct cast throws InvalidCastException when pageSetupBase is not an
		// XlsPageSetupBase.
		XlsPageSetupBase xlsPageSetupBase = (XlsPageSetupBase)pageSetupBase;
		string oddHeader = xlsPageSetupBase.FullHeaderString;
		string oddFooter = xlsPageSetupBase.FullFooterString;
		string evenHeader = xlsPageSetupBase.FirstHeaderString;
		string evenFooter = xlsPageSetupBase.FirstFooterString;
		// If all four strings are null or empty, nothing is written. For example, a lone non-empty
		// FirstFooterString still produces the whole element.
		if (!string.IsNullOrEmpty(oddHeader) || !string.IsNullOrEmpty(oddFooter) || !string.IsNullOrEmpty(evenHeader) || !string.IsNullOrEmpty(evenFooter))
		{
			writer.WriteStartElement(RecordTableEnumerator.b("ΠΣΤΙΜΩΣΣΥΩΩΡΦΨΨΧΩΩΣΩΧΚΩΡΩΣΣΥΩΩΠ", 11), names.GetNamespace());
			// The four option flags are cast to int, with defaults of 1, 0, 0 and 1 in that order.
			WriteIntAttribute(writer, RecordTableEnumerator.b("ΠΨΣΥΤΣΨΨΩΩ", 11), (int)xlsPageSetupBase.AlignWithMargins, 1);
			WriteIntAttribute(writer, RecordTableEnumerator.b("ΠΨΣΥΤΣΨΨΧΩΩΣΩΧΚΩΡΩΣΣΥ", 11), (int)xlsPageSetupBase.DifferentOddEven, 0);
			WriteIntAttribute(writer, RecordTableEnumerator.b("ΠΨΣΥΤΣΨΨΧΩΩΩΨΣΥΤΣΟΩΩ", 11), (int)xlsPageSetupBase.DifferentFirst, 0);
			WriteIntAttribute(writer, RecordTableEnumerator.b("ΠΨΣΥΤΣΨΨΧΩΩΨΧΣΨΨΡΩ", 11), (int)xlsPageSetupBase.ScaleWithDoc, 1);
			// All four child elements are written in a fixed order once the parent exists,
			// including those whose strings are empty.
			writer.WriteElementString(RecordTableEnumerator.b("ΠΣΤΙΜΩΣΣΥΩΩ", 11), names.GetNamespace(), oddHeader);
			writer.WriteElementString(RecordTableEnumerator.b("ΦΩΣΨΣΩΩ΢", 11), names.GetNamespace(), oddFooter);
			writer.WriteElementString(RecordTableEnumerator.b("ΣΦΣΦΩΩΣΥΨΣΥΩΩΡ", 11), names.GetNamespace(), evenHeader);
			writer.WriteElementString(RecordTableEnumerator.b("ΣΦΣΦΩΩΣΥΨΣΥΩΟΩΣΥΩΩΡ", 11), names.GetNamespace(), evenFooter);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// This maps the three handled comment modes to attribute text; any other value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static string GetPrintCommentsValue(PrintCommentType printComments)
	{
		string result = null;
		switch (printComments)
		{
		case PrintCommentType.NoComments:
			result = RecordTableEnumerator.b("͉Ͱͮͫͨͦͧͽ", 10);
			break;
		case PrintCommentType.SheetEnd:
			result = RecordTableEnumerator.b("ͧͭΪ͵ͲʹͻΪͨ͵", 10);
			break;
		case PrintCommentType.InPlace:
			result = RecordTableEnumerator.b("ΧΩ΢ΫήέΫͳΧͳͬΪΧ", 10);
			break;
		default:
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ͧͭΪ͵ͲʹͻΪͨ͵", 10));
		}
		return result;
	}

	/// <summary>
	/// This maps the four error display modes to attribute text; any other value throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	private static string GetPrintErrorsValue(PrintErrorsType printErrors)
	{
		string result = null;
		switch (printErrors)
		{
		case PrintErrorsType.NA:
			result = RecordTableEnumerator.b("ΡΗΦ", 13);
			break;
		case PrintErrorsType.Dash:
			result = RecordTableEnumerator.b("ΗΠΣ", 13);
			break;
		case PrintErrorsType.Blank:
			result = RecordTableEnumerator.b("ΣΡΡΩΠ", 13);
			break;
		case PrintErrorsType.Displayed:
			result = RecordTableEnumerator.b("ΗΩΥΣΠΣΩΩ", 13);
			break;
		default:
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("ΡΨΣ΢ΩΟΣΥ", 13));
		}
		return result;
	}

	/// <summary>
	/// Null passes through unchanged. Otherwise every occurrence of one fixed substring is replaced
	/// with another, and the rest of the text is kept.
	/// </summary>
	private string NormalizeString(string value)
	{
		if (value == null)
		{
			return null;
		}
		return value.Replace(RecordTableEnumerator.b("ϭͰͿͺͭ", 11), RecordTableEnumerator.b("͵ΪΫ\u0381", 11));
	}

	/// <summary>
	/// Elements here are written without a namespace argument. They are nested inside the
	/// properties element opened next, so that element must be closed last.
	/// </summary>
	private void WriteSheetProperties(System.Xml.XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ᎢᎩᎱᎄᎵᎭᎫᎌᎣᎫᎢᎯᎠᎴᎨᎣᎳᎬᎯᎳᎥᎮᎠ", 13));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ᎢᎩᎱᎄᎵᎭᎫᎌᎣᎫᎢᎯᎠᎴᎨᎣᎳᎬᎯᎳᎥᎮᎠ", 13));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("ԠԝԢԙԔԤԑԙԩԗԧԮԵԳԯԮԽԯ԰ԨԽԨԽԪԮ", 13));
		WriteBoolAttribute(writer, RecordTableEnumerator.b("ԥԨԯԣԤԳԯԱԹԯԡԫԧԮԵԵԳԯԮԦ԰ԭԮԴԸԮԦ԰ԬԮԶԩԮԵԨԮ", 13), sheet.IsTransitionEvaluation, false);
		ExcelColors excelColors = sheet.TabKnownColor;
		string text = sheet.CodeName;
		// The code name is written only when the workbook has macros and the name is non-empty.
		if (workbook.HasMacros && text != null && text.Length > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ԯԲԳԪԾԴԱԵԭ", 13), text);
		}
		// A TabKnownColor of -1 means no tab color, so the child element is skipped. Any other
		// value is written as its integer, for example 10 becomes "10".
		if (excelColors != (ExcelColors)(-1))
		{
			writer.WriteStartElement(RecordTableEnumerator.b("ԠԝԢԙԔԤԑԙԩԗԧԮԵԳԯԮԽԯ԰ԨԽԨԽԪԮ", 13));
			writer.WriteAttributeString(RecordTableEnumerator.b("ԨԽԪԮԩԯԭԵԣԮΰɧԴԥԲԯԹԵ԰԰Ի", 13), ((int)excelColors).ToString());
			writer.WriteEndElement();
		}
		MellaRio.Core.IPageSetup pageSetup = sheet.PageSetup;
		// The summary element is needed only when either flag is false, because true is the
		// default passed for both.
		if (!pageSetup.IsSummaryColumnRight || !pageSetup.IsSummaryRowBelow)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("ԠԝԢԙԔԤԑԙԩԗԧԮԵԳԯԮԽԯ԰ԨԽԨԽԪԮɿԠԢԶԯԼԦԬԯԷԣ", 13));
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ԩԫԧԵԿԲԱԵԣԮԡԣԶԿԲԱԵԣԮ", 13), pageSetup.IsSummaryColumnRight, true);
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ԠԢԶԯԼԵԥԳԡԢԥԡԤԸԥԢԦԵԧԣ", 13), pageSetup.IsSummaryRowBelow, true);
			writer.WriteEndElement();
		}
		// The fit-to-page child is written only when the flag is true, so its attribute always
		// differs from the false default.
		if (pageSetup.IsFitToPage)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("ԠԝԢԙԔԤԑԙԩԗԧԮԵԳԯԮԽԯ԰ԨԽԨԽԪԮɿԠԢԶԯԼԦԬԯԷԣ", 13));
			WriteBoolAttribute(writer, RecordTableEnumerator.b("ԣԦԴԡԫԧԴԢ԰ԮԨԪԵԦԢԴ", 13), pageSetup.IsFitToPage, false);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteBackgroundImage(System.Xml.XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ᑅᑌᑇᑇᑐᑂᑟᑇᑗᑒᑛᑗᑐᑂᑐᑔᑟᑒᑟᑃᑌᑅᑑᑞ", 1));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("ᑅᑌᑇᑇᑐᑂᑟᑇᑗᑒᑛᑗᑐᑂᑐᑔᑟᑒᑟᑃᑌᑅᑑᑞ", 1));
		}
		// A sheet without a background image produces no output and adds nothing to the package.
		Bitmap image = sheet.PageSetup.BackgoundImage;
		if (image == null)
		{
			return;
		}
		WorksheetDataHolder dataHolder = sheet.DataHolder;
		ChartContext resources = dataHolder.Package;
		// The content type and file extension both come from the image's RawFormat. The indexer
		// assignment replaces any existing mapping for that extension, so images of the same
		// format share one entry.
		string str = ChartContext.GetContentType(image.RawFormat, out var fileExtension);
		resources.GetDefaultContentTypes()[fileExtension] = str;
		// Passing null as the second argument lets SaveImage pick the target path, which is then
		// used for the relationship.
		string target = resources.SaveImage(image, null);
		RelationsCollection items = dataHolder.Relations;
		// The generated id serves as both the key in the sheet's relations and the attribute value
		// written below, linking the element to the saved image.
		string text = items.GenerateRelationId();
		// The target is prefixed with a slash; for example, a returned target of "media/a.png"
		// becomes "/media/a.png".
		items[text] = new Relation($"/{target}", RecordTableEnumerator.b("ᑅᑆᑁᑂᑃᑄᑅᑆᑁᑂᑃᑄᑅ", 1));
		writer.WriteStartElement(RecordTableEnumerator.b("ᑎᑯᑰᑧᑲᑾᑧᑸᑯᑾᑯᑯᑰᑦ", 1));
		// The arguments are prefix, local name, namespace URI and value. With a null namespace,
		// the writer resolves the namespace from the prefix.
		writer.WriteAttributeString(RecordTableEnumerator.b("ᑦᑧᑡᑎᑯᑬᑭᑨ", 1), RecordTableEnumerator.b("ᑣᑤᑠᑧᑲᑾᑧᑸᑯᑾᑯᑯᑰᑦᑰᑱᑮᑳᑦᑧᑯᑳᑲᑠᑬᑭᑨᑳ", 1), null, text);
		writer.WriteEndElement();
	}
}
