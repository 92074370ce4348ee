/*
 * Holds one float and moves it between memory and an attribute on a named child element:
 * ReadAxisValue finds that child under the given element and parses the attribute, and
 * WriteAxisValue creates the child and writes the attribute. The child's name is looked up once in
 * the static constructor and shared by every instance.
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
internal class AxisValueSerializer
{
/// <summary>
/// Stays 0 until ReadAxisValue runs, and the read also yields 0 when the attribute is absent.
/// </summary>
internal float AxisValue;
internal static string AxisValueElementName;
internal void ReadAxisValue(ElementNode element)
{
int key = 4;
element = element.GetChild(AxisValueElementName,element.NamespaceURI);
// The parameter now points at the child, so the attribute is read from the child rather than from
// the element the caller passed in.
AxisValue = element.ReadFloat(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",0.0f);
}
internal void WriteAxisValue(ElementNode element)
{
int key = 12;
element = element.AddChild(AxisValueElementName,element.NamespaceURI);
// The extra argument here is NaN, while the read falls back to 0.0f.
element.WriteFloat(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",AxisValue,float.NaN);
}
static AxisValueSerializer()
{
int key = 14;
AxisValueElementName = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
}
}
