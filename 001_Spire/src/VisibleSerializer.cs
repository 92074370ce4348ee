/*
 * Holds a visibility flag and copies it to and from an attribute on a named child element:
 * ReadVisible finds that child under the given element and parses the flag, and WriteVisible adds
 * a new child and writes it. The child's name is loaded once in the static constructor and shared.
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
internal class VisibleSerializer
{
/// <summary>
/// True by default, matching both the fallback in ReadVisible and the extra true argument
/// WriteVisible passes.
/// </summary>
internal bool Visible = true;
internal static string VisibleElementName;
internal void ReadVisible(ElementNode element)
{
int key = 11;
// The parameter now points at the child, so the attribute comes from the child, not from the
// element passed in.
element = element.GetChild(VisibleElementName,element.NamespaceURI);
Visible = element.ReadBool(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",true);
}
internal void WriteVisible(ElementNode element)
{
int key = 15;
element = element.AddChild(VisibleElementName,element.NamespaceURI);
element.WriteBool(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",Visible,true);
}
static VisibleSerializer()
{
int key = 12;
VisibleElementName = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
}
}
