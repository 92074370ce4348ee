/*
 * Reads and writes a data label's content element, in which each of five parts is optional and
 * kept in its own field. It then derives the label's text and its item count from whichever parts
 * are present.
 */
using Spire.Presentation.Collections;

internal class DataLabelSerializer {
internal ChartTextSerializer Paragraph;
internal NumberLiteral Run;
internal NumberReference Break;
internal RangeElement Range;
internal ThreeDXmlNode Parameter;
internal static string ElementName;

internal void ReadXml(
ElementNode A_0)
{
A_0 = A_0.bbg(ElementName, A_0.NamespaceURI);
// A part is created only when its child element exists, so absent parts stay null.
if (A_0.bbg(ChartTextSerializer.RootElementName, A_0.NamespaceURI) != null) {
Paragraph = new ChartTextSerializer();
Paragraph.ReadText(A_0);
}
if (A_0.bbg(NumberLiteral.vbm, A_0.NamespaceURI) != null) {
Run = new NumberLiteral();
Run.vbn(A_0);
}
if (A_0.bbg(NumberReference.koa, A_0.NamespaceURI) != null) {
Break = new NumberReference();
Break.kob(A_0);
}
if (A_0.bbg(RangeElement.han, A_0.NamespaceURI) != null) {
Range = new RangeElement();
Range.hao(A_0);
}
if (A_0.bbg(ThreeDXmlNode.listName, A_0.NamespaceURI) != null) {
Parameter = new ThreeDXmlNode();
Parameter.ReadXml(A_0);
}
}

internal void WriteXml(
ElementNode A_0)
{
A_0 = A_0.__n7902699be42c8a8e46fbbb45(ElementName, A_0.NamespaceURI);
// Writes the parts in this fixed order, which differs from the order ReadXml checks them; null
// parts are skipped.
if (Paragraph != null) {
Paragraph.WriteText(A_0);
}
if (Break != null) {
Break.koc(A_0);
}
if (Run != null) {
Run.vbo(A_0);
}
if (Parameter != null) {
Parameter.WriteXml(A_0);
}
if (Range != null) {
Range.hap(A_0);
}
}

internal string GetTextValue()
{
string text = "";
// Text comes from the first part present among Parameter, Break and Paragraph. Run and Range never
// supply it, and with none of the three present the result is empty.
if (Parameter != null) {
text = Parameter.secondElement.InnerText;
} else if (Break != null) {
text = Break.knx.InnerText;
} else if (Paragraph != null) {
text = Paragraph.TextElement.InnerText;
}
return text;
}

internal int ItemCount
{
get
{
// Counts one item unless the paragraph's text settings exist, in which case their icp count is
// used.
if (Paragraph == null) {
return 1;
}
if (Paragraph.TextSettings == null) {
return 1;
}
return Paragraph.TextSettings.icp.Count;
}
}

static DataLabelSerializer()
{
int stringKey = 8;
ElementName = AnimationEffectCollection.b("", stringKey);
}

}
