/*
 * Carries a chart text block between XML and memory: ReadText finds the root child of the given
 * element and keeps two of its child nodes plus an optional color list, and WriteText creates a
 * fresh root child and emits what was kept. The kept nodes are held as element objects, so their
 * content passes through as read, apart from the text adjustment made on write. Output order is
 * fixed as text node, color settings, then title node, and each is skipped when null.
 */
using System;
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
internal class ChartTextSerializer
{
internal ElementNode TitleElement;
internal ElementNode TextElement;
internal ColorListSerializer TextSettings;
internal static string RootElementName;
internal void ReadText(ElementNode element)
{
int key = 1;
element = element.GetChild(RootElementName,element.NamespaceURI);
TitleElement = element.GetChild(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),element.NamespaceURI);
TextElement = element.GetChild(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key),element.NamespaceURI);
// The color list is built only if its container child exists; otherwise TextSettings stays null
// and WriteText emits nothing for it.
if (element.GetChild(ColorListSerializer.ContainerName,element.NamespaceURI) != null)
{
TextSettings = new ColorListSerializer();
TextSettings.ReadColors(element);
}
}
internal void WriteText(ElementNode element)
{
int key = 7;
element = element.AddChild(RootElementName,element.NamespaceURI);
if (TextElement != null)
{
int index = TextElement.InnerText.IndexOf(Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key));
// Only a match past position 0 triggers the insertion. If the looked-up text first occurs at index
// 3, a copy is inserted at index 4, right after the match's first character. A match at index 0,
// or no match (-1), leaves the text as it is. The edit is made on the stored TextElement itself,
// so it remains after the write.
if (index > 0)
{
TextElement.InnerText = TextElement.InnerText.Insert(index + 1,Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key));
}
element.AppendChild(TextElement);
}
if (TextSettings != null)
{
TextSettings.WriteColors(element);
}
if (TitleElement != null)
{
element.AppendChild(TitleElement);
}
}
static ChartTextSerializer()
{
int key = 3;
RootElementName = Spire.Presentation.Collections.AnimationEffectCollection.GetString("",key);
}
}
