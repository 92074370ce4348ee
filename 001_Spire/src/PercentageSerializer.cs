/*
 * Stores a whole-number percentage and maps it to an attribute on a named child: ReadPercentage
 * parses it from the child found under the given element, and WritePercentage adds that child and
 * writes the number. The child's name is resolved once in the static constructor for all
 * instances.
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
internal partial class PercentageSerializer
{
/// <summary>
/// Defaults to 100. ReadPercentage also returns 100 when the attribute is absent, and
/// WritePercentage passes 100 as its extra argument, so all three agree.
/// </summary>
internal int Percentage = 100;
internal static string PercentageElementName;
internal void ReadPercentage(ElementNode element)
{
int key = 9;
element = element.GetChild(PercentageElementName,element.NamespaceURI);
Percentage = element.ReadInt(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",100);
}
internal void WritePercentage(ElementNode element)
{
int key = 0;
element = element.AddChild(PercentageElementName,element.NamespaceURI);
element.WriteInt(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",Percentage,100);
}
static PercentageSerializer()
{
int key = 2;
PercentageElementName = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
}
}
