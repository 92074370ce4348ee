/*
 * Reads a worksheet's options element from a SpreadsheetML-style XmlReader into an XlsWorksheet.
 * ReadSheetView walks that element's children and sets zoom, split, pane, freeze, tab color, view
 * mode and page break properties on the sheet. It hands nested elements to other readers:
 * ReadSheetViewElements for page setup, ReadVisibility for the sheet state, and further methods
 * for panes and print settings. Each reader expects the XmlReader to be on its start element.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Serialization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class PageBreakReader : XlsObject
{
	#region Methods
	private void ReadSheetView( XmlReader reader, XlsWorksheet sheet ) 
	{
		if( reader == null )
			throw new ArgumentNullException( "reader" );

		if( sheet == null )
			throw new ArgumentNullException( "sheet" );

		// MoveToElement returns the reader from an attribute to its owning element, so
		// IsEmptyElement describes the element itself.
		reader.MoveToElement();

		if( reader.IsEmptyElement )
			return;

		reader.Read();

		// 60 - is default value.
		sheet.ZoomScalePageBreakView = 60;

		// Children are matched by namespace and local name. The loop stops at the first
		// end-element node, which for well-formed input is this element's closing tag, and the
		// reader is left on it.
		while( reader.NodeType != XmlNodeType.EndElement )
		{
			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "TabColorIndexed")
			{
				// <x:TabColorIndexed>
				reader.Read();
				// Read moves onto the text node, so Value is the color name. Enum.Parse matches it
				// to an ExcelColors member ignoring case and throws ArgumentException for an
				// unknown name.
				sheet.TabKnownColor = (ExcelColors)Enum.Parse( typeof( ExcelColors ), reader.Value, true );
				reader.Skip();
			}

			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "PageSetup")
			{
				// <x:PageSetup>
				ReadSheetViewElements(reader, sheet);
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "ActiveRow" )
			{
				// <x:ActiveRow>
				reader.Read();
				sheet.ActivePane = XmlConvert.ToUInt16( reader.Value );
				reader.Skip();
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "Panes" )
			{
				// <x:Panes>
				ReadSheetPageElements( reader, sheet );
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "SplitHorizontal" )
			{
				// <x:SplitHorizontal>
				reader.Read();
				// XmlConvert.ToUInt16 accepts only 0 to 65535 and throws for negative, larger or
				// non-numeric text.
				sheet.HorizontalSplit = XmlConvert.ToUInt16( reader.Value );
				reader.Skip();
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "TopRowBottomPane" )
			{
				// <x:TopRowBottomPane>
				reader.Read();
				sheet.FirstVisibleRow = XmlConvert.ToUInt16( reader.Value );
				reader.Skip();
			}

			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "LeftColumnVisible")
			{
				//<LeftColumnVisible>
				reader.Read();
				sheet.WindowTwo.SetFirstVisibleColumn(XmlConvert.ToUInt16(reader.Value));
				reader.Skip();
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "SplitVertical" )
			{
				// <x:SplitVertical>
				reader.Read();
				sheet.VerticalSplit = XmlConvert.ToUInt16( reader.Value );
				reader.Skip();
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "LeftColumnRightPane" )
			{
				// <x:LeftColumnRightPane>
				reader.Read();
				sheet.FirstVisibleColumn = XmlConvert.ToUInt16( reader.Value );
				reader.Skip();
			}

			// Flag element: only its presence counts and its content is not read. The Skip at the
			// bottom of the loop moves past it.
			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "FreezePanes" )
			{
				// <x:FreezePanes>
				sheet.WindowTwo.SetFreezePanes(true);
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "FrozenNoSplit" )
			{
				// <x:FrozenNoSplit>
				sheet.WindowTwo.SetFrozenNoSplit(true);
			}

			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "DisplayPageBreak")
			{
				// <x:DisplayPageBreak>
				sheet.DisplayPageBreaks = true;
			}

			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "ZoomScalePageLayoutView")
			{
				// <x:ZoomScalePageLayoutView>
				reader.Read();
				sheet.ZoomScalePageBreakView = XmlConvert.ToInt32( reader.Value );
				reader.Skip();
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "SheetLayoutView" )
			{
				// <x:SheetLayoutView>
				sheet.ViewMode = ViewMode.Preview;
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "ZoomScale" )
			{
				// <x:ZoomScale>
				reader.Read();
				// ZoomScale sets both the current zoom and the normal-view zoom, so
				// <x:ZoomScale>85</x:ZoomScale> gives Zoom 85 and ZoomScaleNormal 85.
				sheet.Zoom = XmlConvert.ToInt32( reader.Value );
				sheet.ZoomScaleNormal = sheet.Zoom;
				reader.Skip();
			}

			if( reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "Print" )
			{
				// <x:Print>
				// Set the printing properties
				ReadPageSetup( reader, sheet );
			}

			// Visible is matched by local name alone, in any namespace. ReadVisibility consumes
			// the whole element, so Skip runs only in the other branch.
			if( reader.LocalName == "Visible" )
			{
				// <x:Visible>
				ReadVisibility( reader, sheet );
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private void ReadVisibility( XmlReader reader, XlsWorksheet sheet )
	{
		if( reader == null )
			throw new ArgumentNullException( "XlsWorksheetXmlDeserializer.ReadStateCode: reader" );

		if( sheet == null )
			throw new ArgumentNullException( "XlsWorksheetXmlDeserializer.ReadStateCode: sheet" );

		string nodeValue = reader.ReadElementContentAsString();
		// The text's position in SheetStateNames becomes the WorksheetVisibility value, so the
		// array order must follow the enum. The match is exact and case-sensitive, and text not in
		// the array gives -1 and an XmlException.
		int value = System.Array.IndexOf( WorksheetXmlWriter3.SheetStateNames, nodeValue );
		if ( value < 0 ) 
			throw new XmlException();
		
		sheet.Visibility = (WorksheetVisibility)value;
	}

	/// <summary>
	/// Deserialize the page setup: header, footer, layout and margins.
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="sheet"></param>
	private void ReadSheetViewElements( XmlReader reader, XlsWorksheet sheet )
	{
		if( reader == null )
			throw new ArgumentNullException( "reader" );

		if( sheet == null )
			throw new ArgumentNullException( "sheet" );

		reader.MoveToElement();

		// An empty PageSetup returns without moving the reader, and the caller's Skip then moves
		// past it.
		if( reader.IsEmptyElement )
			return;

		reader.Read();

		// Each child goes to its handler by namespace and local name, and every pass ends with
		// Skip. The loop stops at the first end-element node and leaves the reader on it.
		while( reader.NodeType != XmlNodeType.EndElement )
		{
			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && ( reader.LocalName == "Header" || reader.LocalName == "Footer" ))
			{
				// <x:Header>, <x:Footer>
				ReadHeaderFooter( reader, sheet );
			}

			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "Layout")
			{
				// <x:Layout>
				ReadPageSetupOptions( reader, sheet );
			}

			if (reader.NamespaceURI == ExtendNamespace.ExcelNamespace && reader.LocalName == "PageMargins")
			{
				// <x:PageMargins>
				ReadPageMargins( reader, sheet );
			}

			reader.Skip();
		}
	}

	#endregion

}
