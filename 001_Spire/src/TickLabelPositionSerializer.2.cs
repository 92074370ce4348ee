/*
 * Converts a tick label position between its enum value and a named attribute on a child element,
 * using a fixed list of four names built in the static constructor. Reading looks up the attribute
 * text in that list and casts the resulting index to the enum. Writing turns the enum's integer
 * value back into the name at that index. The enum's numeric values must therefore line up with
 * the list order, 0 to 3.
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
using Spire.Presentation.Drawing.Theme;
using Spire.Presentation.Exceptions.DataExceptions;
using Spire.Presentation.Drawing.IO;
using Spire.Presentation.Drawing.Texts;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Spreadsheet;
using Spire.Presentation.Spreadsheet.Vml;
internal partial class TickLabelPositionSerializer
{
internal static string TickLabelPositionElementName;
/// <summary>
/// Shared by every instance and filled once; the name at index i stands for enum value i.
/// </summary>
internal static readonly NamedIndexList ValidPositions;
internal void ReadTickLabelPosition(ElementNode element)
{
int key = 14;
element = element.GetChild(TickLabelPositionElementName,element.NamespaceURI);
// The fallback index 2 is passed in and cast to the enum the same way as any matched index.
TickLabelPosition = (Spire.Presentation.Charts.TickLabelPositionType)element.ReadIndex(ValidPositions,Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",2);
}
internal void WriteTickLabelPosition(ElementNode element)
{
int key = 7;
element = element.AddChild(TickLabelPositionElementName,element.NamespaceURI);
element.WriteIndex(ValidPositions,Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",(int)TickLabelPosition);
}
/// <summary>
/// Although it is declared after the methods, this initializer runs before any constructor body, so
/// a fresh instance writes NextToAxis unless ReadTickLabelPosition has run.
/// </summary>
internal Spire.Presentation.Charts.TickLabelPositionType TickLabelPosition = Spire.Presentation.Charts.TickLabelPositionType.TickLabelPositionNextToAxis;
static TickLabelPositionSerializer()
{
int key = 10;
string[] positions;
TickLabelPositionElementName = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
positions = new string[4];
positions[0] = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
positions[1] = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
positions[2] = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
positions[3] = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
ValidPositions = new NamedIndexList(positions);
}
}
