/*
 * Element wrapper for a line style. Its outline and fill are held in helper objects built from the
 * element, while alignment, hidden and enabled are stored as attributes in TargetNamespace. The
 * helpers exist only after ProcessDescendants runs, and ProcessChildElements writes them back.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class LineStyleElement : PresentationXmlElement2 {
internal static readonly IndexedNames ElementNames;
protected AnimationXmlState OutlineFormat;
protected PaddingValues FillFormat;
internal static readonly string TagName;
internal static readonly string TargetNamespace;

public
LineStyleElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base (prefix, localName, namespaceUri, document)
{
}

internal override void ProcessDescendants()
{
// The constructor leaves both helpers null. This method must therefore run before
// ProcessChildElements, and before the Outline and Fill getters return anything, unless the
// setters have assigned the helpers first.
base.ProcessDescendants();
OutlineFormat = new AnimationXmlState(this);
FillFormat = new PaddingValues(this);
}

internal override void ProcessChildElements()
{
// Saves the helpers into the element before the base step, the reverse of the order
// ProcessDescendants uses.
OutlineFormat.Save(this);
FillFormat.Save(this);
base.ProcessChildElements();
}

public AnimationXmlState Outline
{
get
{
return OutlineFormat;
}
set
{
OutlineFormat = value;
}
}

public PaddingValues Fill
{
get
{
return FillFormat;
}
set
{
FillFormat = value;
}
}

public TextAlignment2 Alignment
{
get
{
int stringKey = 9;
// Converts the stored value through the 15-name ElementNames table, returns 12 when the value is
// absent, and casts the result to TextAlignment2.
return (TextAlignment2) GetConvertedIntAttribute(ElementNames, AnimationEffectCollection.b("", stringKey), TargetNamespace, 12);
}
set
{
int stringKey = 8;
SetConvertedIntAttribute(ElementNames, AnimationEffectCollection.b("", stringKey), TargetNamespace, (int) value);
}
}

public bool Hidden
{
get
{
int stringKey = 19;
// Hidden and Enabled both read as false when their attribute is missing.
return GetBoolAttribute(AnimationEffectCollection.b("", stringKey), TargetNamespace, false);
}
set
{
int stringKey = 4;
SetBoolAttribute(AnimationEffectCollection.b("", stringKey), TargetNamespace, value);
}
}

public bool Enabled
{
get
{
int stringKey = 12;
return GetBoolAttribute(AnimationEffectCollection.b("", stringKey), TargetNamespace, false);
}
set
{
int stringKey = 3;
SetBoolAttribute(AnimationEffectCollection.b("", stringKey), TargetNamespace, value);
}
}

static
LineStyleElement()
{
string[] names;
int stringKey = 3;
names = new string[15];
names[0] = AnimationEffectCollection.b("", stringKey);
names[1] = AnimationEffectCollection.b("", stringKey);
names[2] = AnimationEffectCollection.b("", stringKey);
names[3] = AnimationEffectCollection.b("", stringKey);
names[4] = AnimationEffectCollection.b("", stringKey);
names[5] = AnimationEffectCollection.b("", stringKey);
names[6] = AnimationEffectCollection.b("", stringKey);
names[7] = AnimationEffectCollection.b("", stringKey);
names[8] = AnimationEffectCollection.b("", stringKey);
names[9] = AnimationEffectCollection.b("", stringKey);
names[10] = AnimationEffectCollection.b("", stringKey);
names[11] = AnimationEffectCollection.b("", stringKey);
names[12] = AnimationEffectCollection.b("", stringKey);
names[13] = AnimationEffectCollection.b("", stringKey);
names[14] = AnimationEffectCollection.b("", stringKey);
// The order of this table fixes which index each name maps to for Alignment.
ElementNames = new IndexedNames(names);
TagName = AnimationEffectCollection.b("", stringKey);
TargetNamespace = AnimationEffectCollection.b("", stringKey);
}

}
