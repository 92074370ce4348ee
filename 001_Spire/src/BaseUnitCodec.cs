/*
 * Holds a chart base unit and converts it to and from the val attribute of a child element,
 * storing the enum through the name list UnitNames.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Spire.Presentation.Charts;
using Spire.Presentation.Drawing;
using Spire.Presentation.Utilities;
using Spire.Presentation.Collections;

	internal class BaseUnitCodec
	{
        internal ChartBaseUnitType BaseUnit;
        
        internal static string UnitPrefix = "tickLblSkip";

        /// <summary>
        /// ReadBaseUnit casts the integer it gets from this list straight to ChartBaseUnitType, so
        /// the order of these names matters.
        /// </summary>
        internal static readonly NamedIndexList UnitNames = new NamedIndexList(
            new string[]{"bm", "date", "text"});

        internal void ReadBaseUnit(ElementNode xmlReader)
        {
            // The parameter is rebound to the child, so the attribute is read from the child and
            // not from the node passed in.
            xmlReader = xmlReader.GetChild(UnitPrefix, xmlReader.NamespaceURI);
            // A missing attribute yields 0, which the cast turns into the enum's zero value.
            BaseUnit = (ChartBaseUnitType)xmlReader.GetEnumAttribute(UnitNames, "val", "", 0);
        }

        internal void WriteBaseUnit(ElementNode xmlWriter)
        {
            xmlWriter = xmlWriter.AddChild(UnitPrefix, xmlWriter.NamespaceURI);
            xmlWriter.SetEnumAttribute(UnitNames, "", "", (int)BaseUnit, 0);
        }
}
