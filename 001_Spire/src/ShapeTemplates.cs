/*
 * Pairs shape names with preset shape types through two parallel arrays filled in the constructor,
 * and uses that table in three lookups. AddNamedShape finds a name and adds a shape of the paired
 * type to a collection at the element's transform bounds, and ContainsResourceName only reports
 * whether the name is present. LoadShapeTemplate goes from a type to its name, reads the embedded
 * preset shape XML and imports the presetGeom element whose prst attribute equals that name into
 * the owner's document. Each lookup is a linear scan, so the lowest matching index is tried first.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Spire.Presentation;

internal class ShapeTemplates
{
   /// <summary>
   /// Common start of embedded resource names; the resource path given in LoadShapeTemplate begins
   /// with this same text.
   /// </summary>
   internal const string ResourcePrefix = "Spire.Presentation.resources.";
   /// <summary>
   /// Kept in step with shapeTypes: the entry at index i is the name that goes with shapeTypes[i],
   /// whether a caller passes a name or LoadShapeTemplate compares prst attributes.
   /// </summary>
   internal string[]shapeNames;
   /// <summary>
   /// Some types occur at two indices, such as SummingJunctionFlow at 13 and 62, OrFlow at 14 and
   /// 63 and SmileyFace at 2 and 76.
   /// </summary>
   internal ShapeType[]shapeTypes;
   /// <summary>
   /// Used for both the presetGeom tag search and the prst attribute read, so it must match the
   /// namespace used in the resource XML.
   /// </summary>
   internal string namespaceUri;

   internal ShapeTemplates()
   {
   
    namespaceUri = "";
    // Both arrays have 77 entries and every index from 0 to 76 is filled below. Each scan loops
    // over one array's length but also indexes the other, so the two lengths must stay equal.
    shapeNames = new string[77];
   shapeTypes = new ShapeType[77];
   shapeNames[0] = "";
shapeNames[1] = "";
shapeNames[2] = "";
shapeNames[3] = "";
shapeNames[4] = "";
shapeNames[5] = "";
shapeNames[6] = "";
shapeNames[7] = "";
shapeNames[8] = "";
shapeNames[9] = "";
shapeNames[10] = "";
shapeNames[11] = "";
shapeNames[12] = "";
shapeNames[13] = "";
shapeNames[14] = "";
shapeNames[15] = "";
shapeNames[16] = "";
shapeNames[17] = "";
shapeNames[18] = "";
shapeNames[19] = "";
shapeNames[20] = "";
shapeNames[21] = "";
shapeNames[22] = "";
shapeNames[23] = "";
shapeNames[24] = "";
shapeNames[25] = "";
shapeNames[26] = "";
shapeNames[27] = "";
shapeNames[28] = "";
shapeNames[29] = "";
shapeNames[30] = "";
shapeNames[31] = "";
shapeNames[32] = "";
shapeNames[33] = "";
shapeNames[34] = "";
shapeNames[35] = "";
shapeNames[36] = "";
shapeNames[37] = "";
shapeNames[38] = "";
shapeNames[39] = "";
shapeNames[40] = "";
shapeNames[41] = "";
shapeNames[42] = "";
shapeNames[43] = "";
shapeNames[44] = "";
shapeNames[45] = "";
shapeNames[46] = "";
shapeNames[47] = "";
shapeNames[48] = "";
shapeNames[49] = "";
shapeNames[50] = "";
shapeNames[51] = "";
shapeNames[52] = "";
shapeNames[53] = "";
shapeNames[54] = "";
shapeNames[55] = "";
shapeNames[56] = "";
shapeNames[57] = "";
shapeNames[58] = "";
shapeNames[59] = "";
shapeNames[60] = "";
shapeNames[61] = "";
shapeNames[62] = "";
shapeNames[63] = "";
shapeNames[64] = "";
shapeNames[65] = "";
shapeNames[66] = "";
shapeNames[67] = "";
shapeNames[68] = "";
shapeNames[69] = "";
shapeNames[70] = "";
shapeNames[71] = "";
shapeNames[72] = "";
shapeNames[73] = "";
shapeNames[74] = "";
shapeNames[75] = "";
shapeNames[76] = "";
shapeTypes[0] = ShapeType.Pie;
shapeTypes[1] = ShapeType.Donut;
shapeTypes[2] = ShapeType.SmileyFace;
shapeTypes[3] = ShapeType.Sun;
shapeTypes[4] = ShapeType.NoSmoking;
shapeTypes[5] = ShapeType.CircularArrow;
shapeTypes[6] = ShapeType.StripedRightArrow;
shapeTypes[7] = ShapeType.CalloutWedgeEllipse;
shapeTypes[8] = ShapeType.VerticalScroll;
shapeTypes[9] = ShapeType.TwentyFourPointedStar;
shapeTypes[10] = ShapeType.HorizontalScroll;
shapeTypes[11] = ShapeType.RoundCornerRectangle;
shapeTypes[12] = ShapeType.AlternateProcessFlow;
shapeTypes[13] = ShapeType.SummingJunctionFlow;
shapeTypes[14] = ShapeType.OrFlow;
shapeTypes[15] = ShapeType.OnlineStorageFlow;
shapeTypes[16] = ShapeType.DelayFlow;
shapeTypes[17] = ShapeType.MagneticDiskFlow;
shapeTypes[18] = ShapeType.MagneticDrumFlow;
shapeTypes[19] = ShapeType.DisplayFlow;
shapeTypes[20] = ShapeType.CalloutCloud;
shapeTypes[21] = ShapeType.Callout1WithBorder;
shapeTypes[22] = ShapeType.Callout2WithBorder;
shapeTypes[23] = ShapeType.Callout3WithBorder;
shapeTypes[24] = ShapeType.BlockArc;
shapeTypes[25] = ShapeType.BracketPair;
shapeTypes[26] = ShapeType.BracePair;
shapeTypes[27] = ShapeType.Triangle;
shapeTypes[28] = ShapeType.RightTriangle;
shapeTypes[29] = ShapeType.Trapezoid;
shapeTypes[30] = ShapeType.Diamond;
shapeTypes[31] = ShapeType.Parallelogram;
shapeTypes[32] = ShapeType.Pentagon;
shapeTypes[33] = ShapeType.Hexagon;
shapeTypes[34] = ShapeType.Octagon;
shapeTypes[35] = ShapeType.Plus;
shapeTypes[36] = ShapeType.Cube;
shapeTypes[37] = ShapeType.FoldedCorner;
shapeTypes[38] = ShapeType.Frame;
shapeTypes[39] = ShapeType.LeftArrow;
shapeTypes[40] = ShapeType.RightArrow;
shapeTypes[41] = ShapeType.UpArrow;
shapeTypes[42] = ShapeType.DownArrow;
shapeTypes[43] = ShapeType.LeftRightArrow;
shapeTypes[44] = ShapeType.UpDownArrow;
shapeTypes[45] = ShapeType.QuadArrow;
shapeTypes[46] = ShapeType.ProcessFlow;
shapeTypes[47] = ShapeType.Ellipse;
shapeTypes[48] = ShapeType.DecisionFlow;
shapeTypes[49] = ShapeType.InputOutputFlow;
shapeTypes[50] = ShapeType.PredefinedProcessFlow;
shapeTypes[51] = ShapeType.InternalStorageFlow;
shapeTypes[52] = ShapeType.DocumentFlow;
shapeTypes[53] = ShapeType.MultiDocumentFlow;
shapeTypes[54] = ShapeType.TerminatorFlow;
shapeTypes[55] = ShapeType.PreparationFlow;
shapeTypes[56] = ShapeType.ManualInputFlow;
shapeTypes[57] = ShapeType.ManualOperationFlow;
shapeTypes[58] = ShapeType.ConnectorFlow;
shapeTypes[59] = ShapeType.OffPageConnectorFlow;
shapeTypes[60] = ShapeType.PunchedCardFlow;
shapeTypes[61] = ShapeType.PunchedTapeFlow;
shapeTypes[62] = ShapeType.SummingJunctionFlow;
shapeTypes[63] = ShapeType.OrFlow;
shapeTypes[64] = ShapeType.CollateFlow;
shapeTypes[65] = ShapeType.SortFlow;
shapeTypes[66] = ShapeType.ExtractFlow;
shapeTypes[67] = ShapeType.MergeFlow;
shapeTypes[68] = ShapeType.SixPointedStar;
shapeTypes[69] = ShapeType.Rectangle;
shapeTypes[70] = ShapeType.MagneticTapeFlow;
shapeTypes[71] = ShapeType.IrregularSeal1;
shapeTypes[72] = ShapeType.FourPointedStar;
shapeTypes[73] = ShapeType.FivePointedStar;
shapeTypes[74] = ShapeType.EightPointedStar;
shapeTypes[75] = ShapeType.TwelvePointedStar;
shapeTypes[76] = ShapeType.SmileyFace;
   }

   internal int AddNamedShape(string name, ShapeCollection shapes, ShapeElement3 element)
   {
     int i;
     
     // Stops at the first equal name. String == compares by value, so a null name matches no
     // non-null entry and does not throw.
     for (i = 0; i < shapeNames.Length; i++)
     {
       if (shapeNames[i] == name)
       {
        // The transform is read once each for left, top, width and height. The method returns
        // whatever AddShape returns for the paired type.
        return shapes.AddShape(shapeTypes[i], element.GetTransform().GetLeft(), element.GetTransform().GetTop(), element.GetTransform().GetWidth(), element.GetTransform().GetHeight());
       }
     }
     // -1 means no entry matched and no shape was added.
     return -1;
   }

   internal bool ContainsResourceName(string name)
   {
     int i;
     
     // Uses the same scan as AddNamedShape, so true here means AddNamedShape with that name will
     // call AddShape instead of returning -1.
     for (i = 0; i < shapeNames.Length; i++)
     {
       if (shapeNames[i] == name)
       {
        return true;
       }
     }
     return false;
   }

///<summary>
///Create XmlElement for preset geometry.
///</summary>
///<param name="shapeType">
///Shape Type.
///</param>
///<param name="owner">
///XmlNode for creating XmlElement.
///</param>
///<returns>
///XmlElement.
///</returns>
   internal XmlElementBase LoadShapeTemplate(ShapeType shapeType, XmlElementBase owner)
   {
     XmlElement element;
     XmlElementBase result;

     int i;

     // Tries each index whose type equals shapeType, in ascending order. If no presetGeom element
     // matches that index's name, the loop goes on to the next index with the same type. For
     // example, OrFlow is tried at index 14 and then at 63 only if 14 finds nothing.
     for (i = 0; i < shapeTypes.Length; i++)
     {
       if (shapeTypes[i] == shapeType)
       {
      XmlDocument xmlDocument = new XmlDocument();
      // With no resolver, loading does not fetch external entities or DTDs that the resource
      // refers to.
      xmlDocument.XmlResolver = null;
      // The resource is read and parsed again for each matching index and on every call, because
      // nothing caches it.
      System.IO.Stream stream = new MemoryStream(LicenseSupport.LoadResourceBytes("Spire.Presentation.resources.presetShape.presetsShapes.xml"));
      xmlDocument.Load(stream);
      XmlNodeList xmlNodeList = xmlDocument.GetElementsByTagName("presetGeom", namespaceUri);

      IEnumerator enumerator = xmlNodeList.GetEnumerator();

      try
      {
       while (enumerator.MoveNext())
       {
        element = (XmlElement)enumerator.Current;
        
        if (element.GetAttribute("prst", namespaceUri) == shapeNames[i])
        {
         // ImportNode with deep set to true copies the element and all its descendants into the
         // owner's document. The cast that follows requires that document to produce
         // XmlElementBase nodes.
         XmlNode xmlNode = owner.OwnerDocument.ImportNode(element, true);
         result = (XmlElementBase)xmlNode;
         return result;
        }
       }
      }
      finally
      {
       // Disposes the enumerator when it supports IDisposable, as foreach would, and this also
       // runs on the early return.
       IDisposable disposable = enumerator as IDisposable;

       if (disposable != null)
        disposable.Dispose();
      }
       }
     }
     // Null means either no index has this type or no presetGeom prst matched the name at any such
     // index.
     return null;
   }
}
