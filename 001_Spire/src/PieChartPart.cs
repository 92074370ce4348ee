/*
 * Models a pie chart part on top of ChartPartBase. ParseXml reads the chart element handed to it
 * and keeps one raw child node, an optional options block, the series list and an optional
 * vary-colors flag. WriteXml adds a new chart child under the given parent and writes these back,
 * so ParseXml expects the chart element itself while WriteXml expects its parent. The getters and
 * setters expose vary-colors and the first slice angle, and each setter creates its backing object
 * on first use.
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
internal class PieChartPart:ChartPartBase
{
internal const string PieChartName = "pieChart";
internal ElementNode PieChartElement;
internal ChartOptions PieChartData;
internal override void ParseXml(ElementNode element)
{
int key = 19;
base.ParseXml(element);
PieChartElement = element.GetChild(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),element.NamespaceURI);
if (element.GetChild(ChartOptions.ElementName,element.NamespaceURI) != null)
{
PieChartData = new ChartOptions();
PieChartData.Read(element);
}
// Series is cleared before rebuilding, so parsing again replaces the list rather than adding to
// it, and each parsed series gets this part as its BuildListField.
Series.Clear();
ElementNode[] seriesElements = element.GetChildren(ChartSeriesGroup.ElementTag,element.NamespaceURI);
for (int index = 0; index < seriesElements.Length; index++)
{
ChartSeriesGroup series = new ChartSeriesGroup();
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
internal override void WriteXml(ElementNode element)
{
int key = 6;
element = element.AddChild(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),element.NamespaceURI);
base.WriteXml(element);
if (VaryColorsOption != null)
{
VaryColorsOption.SaveEnabled(element);
}
foreach (ChartSeriesGroup series in Series)
{
series.WriteXml(element);
}
if (PieChartData != null)
{
PieChartData.Write(element);
}
// The kept raw node goes last, after the base content, the vary-colors flag, the series and the
// options, in that fixed order.
if (PieChartElement != null)
{
element.AppendChild(PieChartElement);
}
}
internal override bool GetVaryColors()
{
// Returns false when no flag object exists, without creating one.
if(VaryColorsOption == null)
{
return false;
}
return VaryColorsOption.Enabled;
}
internal override void SetVaryColors(bool value)
{
if (VaryColorsOption == null)
{
VaryColorsOption = new TimingAttributes();
}
VaryColorsOption.Enabled = value;
}
internal override ushort GetFirstSliceAngle()
{
if (PieChartData == null)
{
// Returns 0 when no options block was read or set.
return 0;
}
return PieChartData.FirstSliceAngle;
}
internal override void SetFirstSliceAngle(ushort value)
{
if (PieChartData == null)
{
PieChartData = new ChartOptions();
}
PieChartData.FirstSliceAngle = value;
}
internal override AnimationNodeBase AddSeries()
{
ChartSeriesGroup series = new ChartSeriesGroup();
Series.Add(series);
return series;
}
internal override Spire.Presentation.Charts.ChartType GetChartType()
{
foreach (ChartSeriesGroup series in Series)
{
// One series with an Explosion setting is enough: with three series where only the second has one,
// the result is PieExploded.
if (series.Explosion != null)
{
return Spire.Presentation.Charts.ChartType.PieExploded;
}
}
return Spire.Presentation.Charts.ChartType.Pie;
}
internal override void SetChartType(Spire.Presentation.Charts.ChartType chartType, EffectCollectionSerializer effects)
{
// Whatever type is requested, the part gets a new vary-colors object set to true, replacing any
// earlier one.
VaryColorsOption = new TimingAttributes();
VaryColorsOption.Enabled = true;
}
}
