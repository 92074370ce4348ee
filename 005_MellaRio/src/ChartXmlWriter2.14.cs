/*
 * Writes pieces of chart XML: a data range reference with its cached values, the chart's axes, a
 * series marker with its fill, line and effects, a color element, and up/down bars built from a
 * chart format's two drop bars. Each method opens and closes its own element on the given
 * XmlWriter, so the caller must already have opened the parent element it belongs in. Axis output
 * goes through a new ChartAxisHelper on each call. Marker and drop-bar fills go through static
 * helpers on ChartXmlWriter, and the marker's line color goes through the WriteColor overloads
 * here, which chain down to the one that takes an alpha.
 */
using System;
using System.Xml;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ChartXmlWriter2
{
    /// <summary>
    /// Writes a reference element holding the range's address, followed by either a value cache
    /// built from args or an empty cache element.
    /// </summary>
    private void WriteRangeWithCache(System.Xml.XmlWriter xmlWriter, IXLSRange range, object[] args)
    {
      if (xmlWriter == null)
          throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

      if (range == null)
          throw new ArgumentNullException(RecordTableEnumerator.b("", 6));

      // A range that implements ICombinedRange gives its 2007-style global address; any other
      // range falls back to RangeGlobalAddress.
      ICombinedRange combinedRange = range as ICombinedRange;
      string strRange = combinedRange != null ? combinedRange.RangeGlobalAddress2007 : range.RangeGlobalAddress;

      xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
      xmlWriter.WriteElementString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), strRange);

      // A null args still produces an empty child element, so the reference element always gets
      // exactly two children.
      if (args != null)
          WriteValueCache(xmlWriter, args, true);
      else
          xmlWriter.WriteElementString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), string.Empty);

      xmlWriter.WriteEndElement();
    }


    /// <summary>
    /// Writes only the axes whose AxisId appears in SerializedAxisIds, in this order: primary
    /// category, primary value, secondary category, secondary value, then series.
    /// </summary>
    private void WriteSerializedAxes(System.Xml.XmlWriter chartSpaceWriter, XlsChart parentChart, RelationsCollection relations)
    {
        ChartAxisHelper axisHelper = new ChartAxisHelper();

        if (parentChart.IsCategoryAxisAvail &&
            Array.IndexOf<int>(parentChart.SerializedAxisIds.ToArray(), ((XlsChartAxis)parentChart.PrimaryCategoryAxis).AxisId) >= 0)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.PrimaryCategoryAxis, relations);

        if (parentChart.IsValueAxisAvail &&
            Array.IndexOf<int>(parentChart.SerializedAxisIds.ToArray(), ((XlsChartAxis)parentChart.PrimaryValueAxis).AxisId) >= 0)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.PrimaryValueAxis, relations);

        if (parentChart.IsSecondaryCategoryAxisAvail &&
            Array.IndexOf<int>(parentChart.SerializedAxisIds.ToArray(), ((XlsChartAxis)parentChart.SecondaryCategoryAxis).AxisId) >= 0)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.SecondaryCategoryAxis, relations);

        if (parentChart.IsSecondaryValueAxisAvail &&
            Array.IndexOf<int>(parentChart.SerializedAxisIds.ToArray(), ((XlsChartAxis)parentChart.SecondaryValueAxis).AxisId) >= 0)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.SecondaryValueAxis, relations);

        // The series axis is not checked against SerializedAxisIds and is written whenever it is
        // available.
        if (parentChart.IsSeriesAxisAvail)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.PrimarySerieAxis, relations);
    }

    /// <summary>
    /// Writes the primary axes with no id filtering; the series axis is added only for pivot 3D
    /// charts.
    /// </summary>
    private void WritePrimaryAxes(System.Xml.XmlWriter chartSpaceWriter, XlsChart parentChart, RelationsCollection relations)
    {
        ChartAxisHelper axisHelper = new ChartAxisHelper();

        if (parentChart.IsCategoryAxisAvail)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.PrimaryCategoryAxis, relations);

        if (parentChart.IsValueAxisAvail)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.PrimaryValueAxis, relations);

        if (parentChart.IsPivot3DChart)
            axisHelper.WriteAxis(chartSpaceWriter, parentChart.PrimarySerieAxis, relations);
    }

    /// <summary>
    /// Casting Format to XlsChartSerieDataFormat throws InvalidCastException when the series format
    /// is some other type.
    /// </summary>
    private void WriteMarker(System.Xml.XmlWriter xmlWriter, XlsChartSerie serieData)
    {
      if (xmlWriter == null)
          throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
      if (serieData == null)
          throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

      XlsChartSerieDataFormat serieFormat = (XlsChartSerieDataFormat)serieData.Format;
      WriteMarker(xmlWriter, serieFormat);
    }

    private void WriteMarker(System.Xml.XmlWriter xmlWriter, XlsChartSerieDataFormat serieFormat)
    {
      XLSXChartMarkerType eMarkerStyle;

      // There are three outcomes: markers not supported writes nothing, supported but switched off
      // writes a marker element whose style is none, and switched on writes the full marker.
      if (!serieFormat.IsMarkerSupported || !serieFormat.IsMarker)
      {
        if (serieFormat.IsMarkerSupported)
        {
          xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
          ChartXmlWriter.WriteElement(xmlWriter, RecordTableEnumerator.b("", 11), XLSXChartMarkerType.none.ToString());
          xmlWriter.WriteEndElement();
        }
        return;
      }

      xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
      eMarkerStyle = (XLSXChartMarkerType)serieFormat.MarkerStyle;
      ChartXmlWriter.WriteElement(xmlWriter, RecordTableEnumerator.b("", 11), eMarkerStyle.ToString());

      //size
      if (eMarkerStyle != XLSXChartMarkerType.auto)
        ChartXmlWriter.WriteElement(xmlWriter, RecordTableEnumerator.b("", 11), serieFormat.MarkerSize.ToString());

      // The shape-properties child is written only when the marker format is not automatic, so an
      // automatic marker carries just its style and size.
      if (!serieFormat.MarkerFormat.IsAutoFormat())
      {
        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));

        IWorkbook workbook = serieFormat.ParentXlsChart.ParentWorkbook;

        // Fill is chosen by priority. An effect-list stream or no background comes first, and only
        // the no-background case writes an empty no-fill element, so an effect list with a
        // background writes no fill here. Next comes a picture fill. Then a gradient or solid fill
        // is written when the two colors differ or the style is one of the five listed shapes. Any
        // other case writes no fill.
        if (serieFormat.EffectListStream != null || serieFormat.MarkerFormat.HasNoBackground())
        {
          if (serieFormat.MarkerFormat.HasNoBackground())
            xmlWriter.WriteElementString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11), String.Empty);
        }
        else if (serieFormat.IsSupportFill && serieFormat.Fill != null && serieFormat.Fill.FillType == ShapeFillType.Picture)
        {
          ChartXmlWriter.WriteBlipFill(xmlWriter, serieFormat.Fill.Picture, serieFormat.ParentXlsChart.DataHolder.GetPackage(),
            serieFormat.ParentXlsChart.Relations, serieFormat.Fill);
        }
        else if (serieFormat.MarkerBackgroundColor != serieFormat.MarkerForegroundColor
          || eMarkerStyle == XLSXChartMarkerType.square
          || eMarkerStyle == XLSXChartMarkerType.triangle
          || eMarkerStyle == XLSXChartMarkerType.diamond
          || eMarkerStyle == XLSXChartMarkerType.circle
          || eMarkerStyle == XLSXChartMarkerType.x)
        {
          if (serieFormat.MarkerGradient != null)
          {
            GradientWriter2 gradientWriter = new GradientWriter2();
            gradientWriter.WriteGradientFill(xmlWriter, serieFormat.MarkerGradient, workbook);
          }
          else
          {
            // Alpha is 1 minus the fill transparency, so a transparency of 0.3 gives 0.7. Without
            // fill support the color stays fully opaque at 1.
            double transparency = serieFormat.IsSupportFill ? serieFormat.Fill.Transparency : 0;
            ChartXmlWriter.WriteColorWithAlpha(xmlWriter, serieFormat.MarkerBackColorObject, false, workbook, 1 - transparency);
          }
        }

        if (serieFormat.MarkerLineStream != null)
        {
          // Rewinding first makes the copy start at the beginning even if the stream was read
          // earlier.
          serieFormat.MarkerLineStream.Position = 0;
          ShapeParser.WriteNodeFromStream(xmlWriter, serieFormat.MarkerLineStream);
        }
        else
          WriteColor(xmlWriter, serieFormat.MarkerForegroundColor, workbook,
            serieFormat.MarkerFormat.HasNoBorder(), serieFormat.MarkerTransparencyValue);

        if (serieFormat.EffectListStream != null)
          ShapeParser.WriteNodeFromStream(xmlWriter, serieFormat.EffectListStream);

        xmlWriter.WriteEndElement();
      }

      xmlWriter.WriteEndElement();
    }


    /// <summary>
    /// Chains to the four-argument overload with bLongElement false, which in turn passes an alpha
    /// of 1.0.
    /// </summary>
    internal static void WriteColor(XmlWriter xmlWriter, Color color, IWorkbook workbook)
    {
        WriteColor(xmlWriter, color, workbook, false);
    }


    /// <summary>
    /// When bLongElement is true, an empty child element is written instead of a color and alpha is
    /// ignored. WriteMarker passes HasNoBorder() as this flag.
    /// </summary>
    internal static void WriteColor(XmlWriter xmlWriter, Color color, IWorkbook workbook,
      bool bLongElement, double alpha)
    {
      xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));

      if (bLongElement)
          xmlWriter.WriteElementString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), String.Empty);
      else
          ChartXmlWriter.WriteColorWithAlpha(xmlWriter, (OColor)color, false, workbook, alpha);

      xmlWriter.WriteEndElement();
    }

    internal static void WriteColor(XmlWriter xmlWriter, Color color, IWorkbook workbook,
      bool bLongElement)
    {
        WriteColor(xmlWriter, color, workbook, bLongElement, 1.0);
    }

    private void WriteUpDownBars(System.Xml.XmlWriter xmlWriter, XlsChart parentChart, XlsChartSerie serieData)
    {
        int upDownBarsGapWidth;
        IChartDropBar first, second;
        XlsChartFormat charFrmt;

        if (xmlWriter == null)
	        throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
        if (parentChart == null)
	        throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        // The series' format options must be an XlsChartFormat, and the method returns without
        // writing anything unless it has drop bars.
        charFrmt = (XlsChartFormat)serieData.Format.Options;

        if (!charFrmt.IsDropBar)
	        return;

        first = charFrmt.FirstDropBar;
        second = charFrmt.SecondDropBar;

        xmlWriter.WriteStartElement(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        // Only the first drop bar's GapWidth is written; the second bar's gap width never reaches
        // the output.
        upDownBarsGapWidth = first.GapWidth;
        ChartXmlWriter.WriteElement(xmlWriter, RecordTableEnumerator.b("", 1), upDownBarsGapWidth.ToString());

        // The first bar is written before the second, so their order in the output follows
        // FirstDropBar and then SecondDropBar.
        WriteDropBar(xmlWriter, first, RecordTableEnumerator.b("", 1), parentChart);
        WriteDropBar(xmlWriter, second, RecordTableEnumerator.b("", 1), parentChart);

        xmlWriter.WriteEndElement();
    }


    private void WriteDropBar(System.Xml.XmlWriter xmlWriter, IChartDropBar dropBar, string elementName, XlsChart parentChart)
    {
        if (xmlWriter == null)
	        throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        if (dropBar == null)
	        throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

        // An empty element name is rejected with ArgumentOutOfRangeException, because
        // WriteStartElement needs a real local name.
        if (elementName == null || elementName.Length == 0)
	        throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));

        xmlWriter.WriteStartElement(elementName, RecordTableEnumerator.b("", 1));
        // The bar's fill and border are written through WriteChartFill after casting the bar to
        // IChartFillBorder, which throws if it does not implement that interface.
        ChartXmlWriter.WriteChartFill(xmlWriter, (IChartFillBorder)dropBar, parentChart, false);
        xmlWriter.WriteEndElement();
    }
}
