/*
 * Element wrapper for a shape style. It keeps outline and fill in helper objects, exposes a first
 * child both as a ChildNode and as a ChildCollection, and stores caption, title, alignment and two
 * flags as attributes. The constructor gives the helpers empty defaults, ProcessDescendants
 * rebuilds them from the element and resolves the child, and ProcessChildElements writes the
 * helpers back before base processing.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ShapeStyleElement2 : PresentationXmlElement2 {
internal static readonly IndexedNames ElementNames;
internal static readonly string PrimaryName;
internal static readonly string SecondaryName;
internal static readonly string ValueAttribute;
internal static readonly string FlagAttribute;
internal static readonly string ExtraAttribute;
internal static readonly string ShapeAttribute;
internal static readonly string TypeAttribute;
protected ChildNode FirstChild;
protected ChildCollection ChildItems;
protected AnimationXmlState OutlineFormat;
protected PaddingValues FillFormat;

public
ShapeStyleElement2(string A_0, string A_1, string A_2, XmlDocument A_3) : base (A_0, A_1, A_2, A_3)
{
// Empty helpers let Outline and Fill be used before ProcessDescendants runs.
OutlineFormat = new AnimationXmlState();
FillFormat = new PaddingValues();
}

internal override void ProcessDescendants()
{
int stringKey = 1;
base.ProcessDescendants();
OutlineFormat = new AnimationXmlState(this);
FillFormat = new PaddingValues(this);
// Both lookups pass the same arguments. The as casts leave a field null when no child is found or
// when the found node is not of that type.
FirstChild = FindFirstChild(AnimationEffectCollection.b("", stringKey), TypeAttribute) as ChildNode;
ChildItems = FindFirstChild(AnimationEffectCollection.b("", stringKey), TypeAttribute) as ChildCollection;
}

internal override void ProcessChildElements()
{
OutlineFormat.Save(this);
FillFormat.Save(this);
base.ProcessChildElements();
}

public string Caption
{
get
{
int stringKey = 19;
// Caption and Title live in the element's own namespace and read as empty when absent.
return GetStringAttribute(AnimationEffectCollection.b("", stringKey), this.NamespaceURI, "");
}
set
{
int stringKey = 7;
SetAttribute(AnimationEffectCollection.b("", stringKey), this.NamespaceURI, value);
}
}

public TextAlignment2 Alignment
{
get
{
int stringKey = 1;
// Converted through the 16-name ElementNames table (indexes 0 to 15), with 16 returned when the
// attribute is absent.
return (TextAlignment2) GetConvertedIntAttribute(ElementNames, AnimationEffectCollection.b("", stringKey), ValueAttribute, 16);
}
set
{
int stringKey = 17;
SetConvertedIntAttribute(ElementNames, AnimationEffectCollection.b("", stringKey), ValueAttribute, (int) value);
}
}

public bool Visible
{
get
{
int stringKey = 17;
// Visible reads as false when missing, whereas Locked below reads as true.
return GetBoolAttribute(AnimationEffectCollection.b("", stringKey), ValueAttribute, false);
}
set
{
int stringKey = 8;
SetBoolAttribute(AnimationEffectCollection.b("", stringKey), ValueAttribute, value);
}
}

public bool Locked
{
get
{
int stringKey = 12;
return GetBoolAttribute(AnimationEffectCollection.b("", stringKey), ValueAttribute, true);
}
set
{
int stringKey = 11;
SetBoolAttribute(AnimationEffectCollection.b("", stringKey), ValueAttribute, value);
}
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

public ChildNode Node
{
get
{
// Node and Children reflect the last ProcessDescendants call and are null before it runs.
return FirstChild;
}
}

public ChildCollection Children
{
get
{
return ChildItems;
}
}

internal string Title
{
get
{
int stringKey = 11;
return GetStringAttribute(AnimationEffectCollection.b("", stringKey), this.NamespaceURI, "");
}
set
{
int stringKey = 3;
SetAttribute(AnimationEffectCollection.b("", stringKey), this.NamespaceURI, value);
}
}

static
ShapeStyleElement2()
{
string[] names;
int stringKey = 7;
names = new string[16];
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
names[15] = AnimationEffectCollection.b("", stringKey);
ElementNames = new IndexedNames(names);
PrimaryName = AnimationEffectCollection.b("", stringKey);
SecondaryName = AnimationEffectCollection.b("", stringKey);
ValueAttribute = AnimationEffectCollection.b("", stringKey);
FlagAttribute = AnimationEffectCollection.b("", stringKey);
ExtraAttribute = AnimationEffectCollection.b("", stringKey);
ShapeAttribute = AnimationEffectCollection.b("", stringKey);
// ValueAttribute serves as the namespace for Alignment, Visible and Locked, and the child lookup
// uses TypeAttribute. The static constructor sets both before any instance member can use them.
TypeAttribute = AnimationEffectCollection.b("", stringKey);
}

}
