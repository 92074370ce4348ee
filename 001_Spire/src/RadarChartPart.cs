/*
 * Models a radar chart part on top of ChartPartBase. ParseXml reads the chart element it is given
 * and keeps one raw child node, an optional settings block whose style tells filled from line
 * radar, the series list and an optional vary-colors flag. WriteXml adds a new chart child under
 * the given parent and writes the settings, flag, series and raw node in that order. GetChartType
 * and SetChartType translate between the chart type enum and the stored style plus the first
 * series' marker symbol.
 */
using System.Text;
using System.Runtime;
using System.Runtime.CompilerServices;
using Spire.License;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Drawing.Effects;
using Spire.Presentation.Exceptions;
using Spire.Presentation.Interface;
using Spire.Presentation.Media;
using Spire.Presentation.Utilities;
using Spire.Presentation.Utilities.Collections;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Text;
using Spire.Presentation.Charts.Entity;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Spreadsheet;
using Spire.Presentation.Spreadsheet.Vml;
using Spire.Presentation.Diagrams;
using System.Drawing.Imaging;
using Spire;
using LanvoDex.Texts;
using Spire.Presentation.Exceptions.DataExceptions;
using Spire.Presentation.Drawing.IO;
using Spire.Presentation.Drawing.Texts;
internal class RadarChartPart:ChartPartBase
{
internal const string RadarChartName = "radarChart";
internal ElementNode RadarChartElement;
internal RadarChartSettings RadarData;
internal override void ParseXml(ElementNode element)
{
int key = 4;
base.ParseXml(element);
RadarChartElement = element.GetChild(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),element.NamespaceURI);
if (element.GetChild(RadarChartSettings.TitleElementName,element.NamespaceURI) != null)
{
RadarData = new RadarChartSettings();
RadarData.ReadTitle(element);
}
// Clearing first makes a re-parse replace the series, and each parsed series is linked back to
// this part through BuildListField.
Series.Clear();
ElementNode[] seriesElements = element.GetChildren(EffectNode6.ElementTag,element.NamespaceURI);
for (int index = 0; index < seriesElements.Length; index++)
{
EffectNode6 series = new EffectNode6();
series.ReadXml(seriesElements[index]);
series.BuildListField = this;
Series.Add(series);
}
if (element.GetChild(TimingAttributes.OptionElementName,element.NamespaceURI) != null)
{
VaryColorsOption = new TimingAttributes();
VaryColorsOption.LoadEnabled(element);
}
}
internal override bool GetVaryColors()
{
if(VaryColorsOption == null)
{
return false;
}
return VaryColorsOption.Enabled;
}
internal override void SetVaryColors(bool value)
{
if(VaryColorsOption == null)
{
VaryColorsOption = new TimingAttributes();
}
VaryColorsOption.Enabled = value;
}
internal override void WriteXml(ElementNode element)
{
int key = 2;
element = element.AddChild(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),element.NamespaceURI);
base.WriteXml(element);
if (RadarData != null)
{
RadarData.WriteTitle(element);
}
if (VaryColorsOption != null)
{
VaryColorsOption.SaveEnabled(element);
}
foreach (EffectNode6 series in Series)
{
series.WriteXml(element);
}
if (RadarChartElement != null)
{
element.AppendChild(RadarChartElement);
}
}
internal override AnimationNodeBase AddSeries()
{
EffectNode6 series = new EffectNode6();
Series.Add(series);
return series;
}
internal override Spire.Presentation.Charts.ChartType GetChartType()
{
// RadarData and at least one series must exist here, because both are used without a check.
if(RadarData.TitleLayout == RadarStyle.Filled)
{
return Spire.Presentation.Charts.ChartType.RadarFilled;
}
EffectNode6 firstSeries = (EffectNode6)Series[0];
// A missing CoreData or Plot counts as markers shown; only an explicit None symbol on the first
// series gives plain Radar. Filled style takes precedence over this check.
if (firstSeries.CoreData == null || firstSeries.CoreData.Plot == null || firstSeries.CoreData.Plot.Symbol != Spire.Presentation.Charts.ChartMarkerType.None)
{
return Spire.Presentation.Charts.ChartType.RadarMarkers;
}
return Spire.Presentation.Charts.ChartType.Radar;
}
internal override void SetChartType(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer effects)
{
// A new settings block replaces the old one on every call, so a type outside the three radar kinds
// leaves it at its default style.
RadarData = new RadarChartSettings();
if (chartType == Spire.Presentation.Charts.ChartType.Radar)
{
RadarData.TitleLayout = RadarStyle.Marker;
foreach (EffectNode6 series in Series)
{
// Each series' existing CoreData is replaced rather than edited, so anything else it held is
// dropped. The None symbol set here is what GetChartType reads back as plain Radar.
series.CoreData = new ComponentSerializer();
series.CoreData.Plot = new MarkerProperties();
series.CoreData.Plot.Symbol = Spire.Presentation.Charts.ChartMarkerType.None;
}
}
else if (chartType == Spire.Presentation.Charts.ChartType.RadarMarkers)
{
// The series are left as they are, so symbols set to None by an earlier Radar call remain.
RadarData.TitleLayout = RadarStyle.Marker;
}
else if (chartType == Spire.Presentation.Charts.ChartType.RadarFilled)
{
RadarData.TitleLayout = RadarStyle.Filled;
}
}
}
