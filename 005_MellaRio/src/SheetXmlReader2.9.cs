internal partial class SheetXmlReader2 
{
   private RecordTable2 recordTable;
   private PathResolver pathResolver;
   private string targetPath;
   private string sheetPath;
   private FormatOptions options;
   private PivotField2 currentCell;
   private LayoutMode layoutMode;
   internal SheetXmlReader2 (RecordTable2 table, PathResolver resolver, string path)
   {
      recordTable = table;
      pathResolver = resolver;
      sheetPath = path;
      layoutMode = default (LayoutMode);
   }

   /// <summary>
   /// Builds a fresh FormatOptions, reads the root element, then walks the sibling child elements
   /// and hands each known one to its reader method. The loop stops only at an EndElement, so every
   /// handler must move the reader past the element it was given, or the loop never advances.
   /// </summary>
   internal void ReadSheetData2 (System.Xml.XmlTextReader reader)
   {
      options = new FormatOptions (pathResolver.RootDirectory.lls);
      // The flag is set here before any child is read and again after the loop, so it is set on
      // every return path, including the early return for an empty element.
      options.IsDirty2 = true;
      pathResolver.RootDirectory.lno ().tkf (options);
      ReadRootElement (reader);
      // An empty root element has no children and no end tag, so the loop below would wait for an
      // EndElement that never comes.
      if (reader.IsEmptyElement)
      {
         return;
      }

      if (reader.LocalName == ("sheet") && reader.NodeType == System.Xml.XmlNodeType.Element)
      {
         ParseWorksheetElement (reader);
      }

      // Moves off the start tag onto its first child node.
      reader.Read ();
      while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
      {
         // Skips whitespace and comment nodes so the name checks below see the next element or end
         // tag.
         reader.MoveToContent ();
         if (reader.LocalName == ("pane") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadColumnsSection (reader);
         }
         else if (reader.LocalName == ("query") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ParseDimensionElement (reader);
         }
         else if (reader.LocalName == ("vmlDrawing") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadColumnFormats (reader);
         }
         else if (reader.LocalName == ("cellWatch") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadRowFormats (reader);
         }
         else if (reader.LocalName == ("autoFilter") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadDefaultFormat (reader);
         }
         else if (reader.LocalName == ("conditionalFormatting") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadStyleRecords (reader);
         }
         else if (reader.LocalName == ("selection") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadRows (reader);
         }
         else if (reader.LocalName == ("") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadSheetFormat (reader);
         }
         else if (reader.LocalName == ("") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadWorkbookSettings (reader);
         }
         else if (reader.LocalName == ("drawing") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadSheetList (reader);
         }
         else if (reader.LocalName == ("customSheetView") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadTables (reader);
         }
         else if (reader.LocalName == ("sortState") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadSheetData (reader);
         }
         else if (reader.LocalName == ("comments") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadDocumentProperties (reader);
         }
         else if (reader.LocalName == ("") && reader.NodeType == System.Xml.XmlNodeType.Element)
         {
            ReadSheetName (reader);
         }
         else
         {
            // Unknown elements are skipped along with their whole subtree, which keeps the reader
            // at the next sibling.
            reader.Skip ();
         }
      }

      options.IsDirty2 = true;
   }

   /// <summary>
   /// Empty elements are skipped with no change to options; otherwise both the attribute and the
   /// inner markup are stored.
   /// </summary>
   private void ReadSheetName (System.Xml.XmlTextReader reader)
   {
      if (reader.IsEmptyElement)
      {
         reader.Skip ();
      }
      else
      {
         // The attribute must be read before ReadInnerXml, because that call moves the reader past
         // the element's end tag.
         options.ZoomLevel = ValueFormatter.anhs (reader.GetAttribute (("uid")));
         // ReadInnerXml returns child markup as well as text.
         options.SheetName = reader.ReadInnerXml ();
      }
   }

}
