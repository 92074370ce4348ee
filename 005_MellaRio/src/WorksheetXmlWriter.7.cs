/*
 * Writes a group shape's anchor and its nested content to XML, and builds the relationships for
 * links to external workbooks. WriteGroupShape emits two anchor points, then an optional inner
 * element holding group properties, pictures, charts, child shapes and drawing streams, taking
 * picture and chart relation ids from the holder passed in. GetExternRelations chooses between
 * WriteExternalBook and CreateExternalLinkRelations, and the latter returns a new relations
 * collection whose single id is written into the link XML.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlWriter  {
   /// <summary>
   /// A_3 has no null check and is passed only to AddImageRelation.
   /// </summary>
   internal void WriteGroupShape( XmlWriter A_0,  XlsShape A_1,  ChartDataHolder A_2,  RelationsCollection A_3,  int A_4)
   {

if (A_0 == null)
throw new System.ArgumentNullException("");

      if (A_1 == null)
          throw new System.ArgumentNullException("");

      if (A_2 == null)
          throw new System.ArgumentNullException("");

	 IShapeWriter serializer;

	 List<int> anchorData;

      A_0.WriteStartElement("", "");

	 ShapeWriter writer = new ShapeWriter();

      A_0.WriteAttributeString("", ShapeWriter.GetEditAsValue(A_1));
      // The first anchor point uses the left column and top row; the second below uses the right
      // column and bottom row.
      writer.WriteAnchorPoint(A_0, "", A_1.LeftColumn, A_1.LeftColumnOffset, A_1.TopRow, A_1.TopRowOffset, A_1.Worksheet, "");
      writer.WriteAnchorPoint(A_0, "", A_1.RightColumn, A_1.RightColumnOffset, A_1.BottomRow, A_1.BottomRowOffset, A_1.Worksheet, "");

      if (A_1.AnchorItems != null)
      {        
          for (int i = 0; i < A_1.AnchorItems.Count; i++)
          {
              this.WriteShapeElement(A_0, A_1.AnchorItems[i]);
          }
      }

      if (A_1.GroupedItems != null || A_1.GroupProperties != null || A_1.ChildShapes.Count > 0)
      {
          // Group element with its properties, pictures, charts and child shapes
          A_0.WriteStartElement("", "");
          // GroupElements is read as consecutive pairs, so group number A_4 maps to its first
          // index; for example, A_4 = 1 becomes 2 and elements 2 and 3 are written.
          A_4 *= 2;

          if (this.GetShapeContext().GroupElements != null && A_4 < this.GetShapeContext().GroupElements.Count)
          {
              this.WriteShapeElement(A_0, this.GetShapeContext().GroupElements[A_4]);
              this.WriteShapeElement(A_0, this.GetShapeContext().GroupElements[A_4 + 1]);
          }
          else if (this.GetShapeContext().GroupElements != null && 1 < this.GetShapeContext().GroupElements.Count)
          {
              this.WriteShapeElement(A_0, this.GetShapeContext().GroupElements[0]);
              this.WriteShapeElement(A_0, this.GetShapeContext().GroupElements[1]);
          }

          // Key -1 lists the pictures written before any grouped item; other keys tie pictures to
          // the grouped item with that index.
          if (A_1.PictureIndexMap != null && A_1.PictureIndexMap.ContainsKey(-1))
          {
              anchorData = A_1.PictureIndexMap[-1];

              for (int j = 0; j < anchorData.Count; j++)
              {
                  XlsBitmapShape picture = A_1.ChildShapes[anchorData[j]] as XlsBitmapShape;
                  // The writer is looked up by the child's runtime type, and a match is assumed to
                  // be a PictureShapeWriter.
                  if (this.aibl.TryGetValue(A_1.ChildShapes[anchorData[j]].GetType(), out serializer))
                  {
                      PictureShapeWriter pictureWriter = (PictureShapeWriter)serializer;
                      string relationId = pictureWriter.AddImageRelation(A_2, picture, A_3);
                      pictureWriter.Write(A_0, picture, relationId, A_2, "");
                  }
              }
          }

          // Serialize charts
          for (int n = 0; n < A_1.ChildShapes.Count; n++)
          {
              if (A_1.ChildShapes[n] is XlsChartShape)
              {
                  XlsChartShape chartShape = (XlsChartShape)A_1.ChildShapes[n];
                  XlsChart chart = chartShape.ChartObject;
                  ChartShapeSerializer chartSerializer = new ChartShapeSerializer();
                  string chartPath;
                  string relationId = chartSerializer.AddChartRelation(A_2, chart, out chartPath);
                  chartSerializer.Serialize(A_0, chartShape, relationId, A_2, true);
                  // The chart's own relations are saved under the path returned by
                  // AddChartRelation, minus its first character.
                  A_2.SaveRelations(chart.Relations, chartPath.Substring(1));
              }
          }

          if (A_1.GroupedItems != null)
          {
              // Serialize child shapes
              for (int i = 0; i < A_1.GroupedItems.Count; i++)
              {
                  this.WriteShapeElement(A_0, A_1.GroupedItems[i]);

                  // Pictures mapped to index i are written right after grouped item i.
                  if (A_1.PictureIndexMap != null && A_1.PictureIndexMap.ContainsKey(i))
                  {
                      anchorData = A_1.PictureIndexMap[i];

                      for (int j = 0; j < anchorData.Count; j++)
                      {
                          XlsBitmapShape picture = A_1.ChildShapes[anchorData[j]] as XlsBitmapShape;
                          if (this.aibl.TryGetValue(A_1.ChildShapes[anchorData[j]].GetType(), out serializer))
                          {
                              PictureShapeWriter pictureWriter = (PictureShapeWriter)serializer;
                              string relationId = pictureWriter.AddImageRelation(A_2, picture, A_3);
                              pictureWriter.Write(A_0, picture, relationId, A_2, "");
                          }
                      }
                  }
              }
          }

          if (A_1.ShapeStreams != null)
          {
              // Serialize Drawings
              foreach (Stream shapeStream in A_1.ShapeStreams)
              {
                  this.WriteShapeElement(A_0, shapeStream);
              }
          }

          // This closes the inner group element; the end element below closes the element opened
          // at the start of the method.
          A_0.WriteEndElement();
      }

      A_0.WriteElementString("", "", string.Empty);

      A_0.WriteEndElement();
      
   }


   /// <summary>
   /// Returns true as soon as one shape enables alternate content, and false for an empty
   /// collection; each item is cast to XlsShape.
   /// </summary>
   public static bool HasAlternateContent(IShapes A_0)
   {
       foreach (MellaRio.Core.Spreadsheet.Shapes.XlsShape shape in A_0)
       {
           if (shape.EnableAlternateContent)
           {
               return true;
           }
       }
       return false;
   }


   public RelationsCollection GetExternRelations( XmlWriter A_0,  XlsExternWorkbook A_1)
   {
       // Add-in function and internal references have no external relations, so null is returned.
       if (A_1.IsAddInFunctions || A_1.IsInternalReference)
           return null;
       return A_1.IsOleLink? WriteExternalBook(A_0, A_1): CreateExternalLinkRelations(A_0, A_1);      
   }


   public RelationsCollection CreateExternalLinkRelations( XmlWriter A_0,  XlsExternWorkbook A_1)
   {
       if (A_0 == null)
           throw new ArgumentNullException("");

       if (A_1 == null)
           throw new ArgumentNullException("");

       if (A_1.IsInternalReference || A_1.IsAddInFunctions)
           return null;

       RelationsCollection relationsExternLink = new RelationsCollection();

       // The collection is new, so this id is the only relation in it, and the id is written into
       // the link element below.
       string  relationIdExternLink  = relationsExternLink.GenerateRelationId();

       string url = GetCodeString(A_1.URL);
       
       bool isExist = true;

       bool isRelativePath;

       // http and https URLs are absolute. Any other URL counts as relative unless its first
       // character is '/'.
       if (url.StartsWith("http:") || url.StartsWith("https:"))
       {
           isRelativePath = false;
       }
       else
       {
           isRelativePath = url[0] != '/';
       }

		if (isRelativePath)
		{
		   if (!url.Contains("ftp:") && !url.StartsWith("file:///"))
		   {
		      isExist = File.Exists(url);
		   }

		   if (isExist)
		   {
		      // The prefix is added only when the path exists or was not checked.
		      url = "" + url;
		   }
		}

       string relationType;

       // The relation type depends on whether the target exists or went unchecked.
       if (isExist)
       {
           relationType = "";
       }
       else
       {
           relationType = "";
       }

       relationsExternLink[relationIdExternLink] = new PackageRelationship(url, relationType, true);

       A_0.WriteStartElement("", "");
       A_0.WriteStartElement("");

       A_0.WriteAttributeString("", "", relationIdExternLink);

       // Sheet names, then defined names, then sheet data are written inside the inner element
       // before both elements are closed.
       WriteSheetNames(A_0, A_1);

       WriteExternalDefinedNames(A_0, A_1);
       WriteExternalSheets(A_0, A_1);
       A_0.WriteEndElement();
       A_0.WriteEndElement();

       return relationsExternLink;
   }

}
