/*
 * Keeps one flag and moves it to and from an attribute on a named child element: ReadEnabled
 * locates that child under the given element and parses the flag, and WriteEnabled adds a new
 * child and writes the flag. The child's name is fetched once in the static constructor and shared
 * by all instances.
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
internal class EnabledSerializer
{
/// <summary>
/// Starts true, the same value ReadEnabled falls back to when the attribute is missing, so an
/// unread instance and a read of a child without the attribute agree.
/// </summary>
internal bool Enabled = true;
internal static string EnabledElementName;
internal void ReadEnabled(ElementNode element)
{
int key = 1;
element = element.GetChild(EnabledElementName,element.NamespaceURI);
Enabled = element.ReadBool(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",true);
}
internal void WriteEnabled(ElementNode element)
{
int key = 14;
element = element.AddChild(EnabledElementName,element.NamespaceURI);
element.WriteBool(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),"",Enabled);
}
static EnabledSerializer()
{
int key = 14;
EnabledElementName = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
}
}
