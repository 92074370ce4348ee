/*
 * Reads and writes an XML element that holds at most one child, chosen by its local name from six
 * recognized names, each mapped to its own element type. ReadXml walks the reader's children,
 * builds the matching typed child from the reader, keeps it in items and skips every other
 * element. WriteXml looks up the stored child's name and writes that child inside a new element.
 * CreateItem, reachable through ItemHandler once InitializeHandlers has run, builds an empty child
 * by name and refuses a second one. The three name-to-case tables live in static AttributeNames
 * fields and are filled on first use.
 */
using System;
using System.Xml;
using y = Spire.Presentation.Collections.TextLineFormatCollection;
using System.Collections.Generic;
internal class XmlNodeSerializer : XmlElementBase2
{
public delegate void ItemAction(XmlNodeSerializer serializer);
public delegate XmlNodeSerializer ItemFactory();
public delegate void ItemCallback(XmlNodeSerializer serializer);
/// <summary>
/// The single child, holding its name tag and typed object; null until one is read, created or
/// assigned.
/// </summary>
private ChildElement items;
/// <summary>
/// Returned by ItemHandler; stays null until InitializeHandlers assigns CreateItem to it.
/// </summary>
private ChildElement.ElementHandler itemHandler;
/// <summary>
/// The name is captured first so the loop can stop at this element's own end tag, and an empty
/// element returns before any Read so the next sibling is not consumed.
/// </summary>
protected override void ReadXml(System.Xml.XmlReader reader)
{
string elementName = reader.LocalName;
this.ReadAttributes(reader);
if (reader.IsEmptyElement)
{
return;}
// Skip already moves the reader to the next node, so after it the loop tests that node instead of
// calling Read and stepping past it; the EOF check ends the loop if Skip reached the end.
bool skipped = false;
while ((skipped && !reader.EOF) || reader.Read())
{
skipped = false;
// Unrecognized children are skipped whole, so their end tags do not reach this test.
if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
{
break;
}
if (reader.NodeType == XmlNodeType.Element)
{
string localName = reader.LocalName;
if (localName != null)
{
// Built once and kept in a static field; each key maps to the case that builds its type.
if (AttributeNames.aece == null)
{
AttributeNames.aece = new Dictionary<string, int>(6) {
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B61\u0B75\u0B62\u0B6E\u0B72\u0B65\u0B71\u0B5D\u0B6F\u0B69\u0B60\u0B66\u0B5D\u0B71\u0B73\u0B63\u0B71", 5),
0
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B71\u0B68\u0B62\u0B66\u0B69\u0B5D\u0B62\u0B71\u0B64\u0B6E\u0B72\u0B63\u0B67\u0B64\u0B6E\u0B6F\u0B6C\u0B68\u0B68\u0B73\u0B75\u0B62\u0B64\u0B67\u0B73\u0B63\u0B62", 5),
1
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B69\u0B6E\u0B64\u0B75\u0B66\u0B66\u0B69\u0B5D\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 5),
2
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B6D\u0B70\u0B75\u0B68\u0B67\u0B62\u0B64\u0B69\u0B63\u0B67\u0B5D\u0B71\u0B73\u0B63\u0B71", 5),
3
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B35\u0B37\u0B67\u0B69\u0B5D\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 5),
4
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B65\u0B71\u0B69\u0B64\u0B65\u0B64\u0B6F\u0B71\u0B6D\u0B66\u0B69\u0B67\u0B6E\u0B63\u0B6F\u0B64\u0B6B\u0B69\u0B5D\u0B71\u0B73\u0B63\u0B71", 5),
5
}};
}
int i;
// A recognized child is built from the reader and replaces any child stored earlier, so the last
// one wins; for example, children matching case 2 and then case 0 leave items holding the case 0
// child. Continue bypasses the Skip below and leaves skipped false, so the next pass calls Read.
if (AttributeNames.aece.TryGetValue(localName, out i))
{
// Each case's name tag uses the same literal and second argument as its table key.
switch (i)
{
case 0:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B61\u0B75\u0B62\u0B6E\u0B72\u0B65\u0B71\u0B5D\u0B6F\u0B69\u0B60\u0B66\u0B5D\u0B71\u0B73\u0B63\u0B71", 5), new ItemParserE(reader));
continue;
case 1:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B71\u0B68\u0B62\u0B66\u0B69\u0B5D\u0B62\u0B71\u0B64\u0B6E\u0B72\u0B63\u0B67\u0B64\u0B6E\u0B6F\u0B6C\u0B68\u0B68\u0B73\u0B75\u0B62\u0B64\u0B67\u0B73\u0B63\u0B62", 5), new GradientFillElement(reader));
continue;
case 2:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B69\u0B6E\u0B64\u0B75\u0B66\u0B66\u0B69\u0B5D\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 5), new sprⱷ(reader));
continue;
case 3:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B6D\u0B70\u0B75\u0B68\u0B67\u0B62\u0B64\u0B69\u0B63\u0B67\u0B5D\u0B71\u0B73\u0B63\u0B71", 5), new ItemParserF(reader));
continue;
case 4:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B35\u0B37\u0B67\u0B69\u0B5D\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 5), new sprἂ(reader));
continue;
case 5:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B65\u0B71\u0B69\u0B64\u0B65\u0B64\u0B6F\u0B71\u0B6D\u0B66\u0B69\u0B67\u0B6E\u0B63\u0B6F\u0B64\u0B6B\u0B69\u0B5D\u0B71\u0B73\u0B63\u0B71", 5), new ItemParserA(reader));
continue;}
}
}
// Only elements get here: an unrecognized one is skipped with all its content, while text and
// other nodes are passed over by the next Read.
reader.Skip();
skipped = true;
}
}
}
public XmlNodeSerializer(XmlReader reader) : base(reader)
{
}
public XmlNodeSerializer()
{
}
/// <summary>
/// Does nothing, so items keeps whatever it holds.
/// </summary>
protected override void ResetItems()
{
}
/// <summary>
/// The only place itemHandler is set.
/// </summary>
protected override void InitializeHandlers()
{
this.itemHandler = this.CreateItem;
}
protected override void ResetState()
{
}
/// <summary>
/// Start and end tags are always written with no namespace; the child goes between them only when
/// items is set, has a name and that name is in the table, otherwise the element is written empty.
/// </summary>
public override void WriteXml(string prefix, XmlWriter writer, string localName)
{
writer.WriteStartElement(prefix, localName, null);
if (this.items != null)
{
// Dispatch is by the stored name tag, not by the runtime type of the child.
string text = this.items.ᜂ();
if (text != null)
{
if (AttributeNames.aecf == null)
{
AttributeNames.aecf = new Dictionary<string, int>(6) {
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B61\u0B75\u0B62\u0B6E\u0B72\u0B65\u0B71\u0B5D\u0B6F\u0B69\u0B60\u0B66\u0B5D\u0B71\u0B73\u0B63\u0B71", 6),
0
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B71\u0B68\u0B62\u0B66\u0B69\u0B5D\u0B62\u0B71\u0B64\u0B6E\u0B72\u0B63\u0B67\u0B64\u0B6E\u0B6F\u0B6C\u0B68\u0B68\u0B73\u0B75\u0B62\u0B64\u0B67\u0B73\u0B63\u0B62", 6),
1
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B69\u0B6E\u0B64\u0B75\u0B66\u0B66\u0B69\u0B5D\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 6),
2
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B6D\u0B70\u0B75\u0B68\u0B67\u0B62\u0B64\u0B69\u0B63\u0B67\u0B5D\u0B71\u0B73\u0B63\u0B71", 6),
3
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B6F\u0B73\u0B66\u0B72\u0B70\u0B6E\u0B67\u0B72\u0B6D\u0B69\u0B72\u0B63\u0B72\u0B5D\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 6),
4
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B65\u0B71\u0B69\u0B64\u0B65\u0B64\u0B6F\u0B71\u0B6D\u0B66\u0B69\u0B67\u0B6E\u0B63\u0B6F\u0B64\u0B6B\u0B69\u0B5D\u0B71\u0B73\u0B63\u0B71", 6),
5
}};
}
int num;
// Each case asks items for the child as that case's class and writes it nested, passing the case's
// literal first and the stored name as the local name.
if (AttributeNames.aecf.TryGetValue(text, out num))
{
switch (num)
{
case 0:
this.items.ᜁ<ItemParserE>().WriteXml(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B61\u0B75\u0B62\u0B6E\u0B72\u0B65\u0B71\u0B5D\u0B6F\u0B69\u0B60\u0B66\u0B5D\u0B71\u0B73\u0B63\u0B71", 6), writer, this.items.ᜂ());
break;
case 1:
this.items.ᜁ<GradientFillElement>().WriteXml(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B71\u0B68\u0B62\u0B66\u0B69\u0B5D\u0B62\u0B71\u0B64\u0B6E\u0B72\u0B63\u0B67\u0B64\u0B6E\u0B6F\u0B6C\u0B68\u0B68\u0B73\u0B75\u0B62\u0B64\u0B67\u0B73\u0B63\u0B62", 6), writer, this.items.ᜂ());
break;
case 2:
this.items.ᜁ<sprⱷ>().WriteXml(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B69\u0B6E\u0B64\u0B75\u0B66\u0B66\u0B69\u0B5D\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 6), writer, this.items.ᜂ());
break;
case 3:
this.items.ᜁ<ItemParserF>().WriteXml(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B6D\u0B70\u0B75\u0B68\u0B67\u0B62\u0B64\u0B69\u0B63\u0B67\u0B5D\u0B71\u0B73\u0B63\u0B71", 6), writer, this.items.ᜂ());
break;
case 4:
this.items.ᜁ<sprἂ>().WriteXml(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B6F\u0B73\u0B66\u0B72\u0B70\u0B6E\u0B67\u0B72\u0B6D\u0B69\u0B72\u0B63\u0B72\u0B5D\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 6), writer, this.items.ᜂ());
break;
case 5:
this.items.ᜁ<ItemParserA>().WriteXml(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B65\u0B71\u0B69\u0B64\u0B65\u0B64\u0B6F\u0B71\u0B6D\u0B66\u0B69\u0B67\u0B6E\u0B63\u0B6F\u0B64\u0B6B\u0B69\u0B5D\u0B71\u0B73\u0B63\u0B71", 6), writer, this.items.ᜂ());
break;}
}
}
}
writer.WriteEndElement();
}
/// <summary>
/// Does nothing and leaves the reader where it is, so attributes on the element are ignored.
/// </summary>
private void ReadAttributes(XmlReader reader)
{
}
public ChildElement.ElementHandler ItemHandler
{
get
{
return this.itemHandler;
}
}
/// <summary>
/// Builds an empty child for the given name, stores it in items and returns it. Once a child exists
/// any further call throws before the name is checked, so Items must be set to null first to create
/// another.
/// </summary>
private ChildElement CreateItem(string name)
{
if (this.items != null)
{
throw new Exception(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B35\u0B37\u0B67\u0B69\u0B05\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 1));
}
// A null name skips the lookup and reaches the final throw, whose message then has nothing
// appended.
if (name != null)
{
if (AttributeNames.aecg == null)
{
AttributeNames.aecg = new Dictionary<string, int>(6) {
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B61\u0B75\u0B62\u0B6E\u0B72\u0B65\u0B71\u0B5D\u0B6F\u0B69\u0B60\u0B66\u0B5D\u0B71\u0B73\u0B63\u0B71", 1),
0
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B71\u0B68\u0B62\u0B66\u0B69\u0B5D\u0B62\u0B71\u0B64\u0B6E\u0B72\u0B63\u0B67\u0B64\u0B6E\u0B6F\u0B6C\u0B68\u0B68\u0B73\u0B75\u0B62\u0B64\u0B67\u0B73\u0B63\u0B62", 1),
1
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B69\u0B6E\u0B64\u0B75\u0B66\u0B66\u0B69\u0B5D\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 1),
2
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B6D\u0B70\u0B75\u0B68\u0B67\u0B62\u0B64\u0B69\u0B63\u0B67\u0B5D\u0B71\u0B73\u0B63\u0B71", 1),
3
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B6F\u0B73\u0B66\u0B72\u0B70\u0B6E\u0B67\u0B72\u0B6D\u0B69\u0B72\u0B63\u0B72\u0B5D\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 1),
4
},
{
y.b("\u0B5B\u0B73\u0B77\u0B66\u0B65\u0B71\u0B69\u0B64\u0B65\u0B64\u0B6F\u0B71\u0B6D\u0B66\u0B69\u0B67\u0B6E\u0B63\u0B6F\u0B64\u0B6B\u0B69\u0B5D\u0B71\u0B73\u0B63\u0B71", 1),
5
}};
}
int index;
// Unlike ReadXml, each case constructs its type with no arguments, so the child starts empty.
if (AttributeNames.aecg.TryGetValue(name, out index))
{
switch (index)
{
case 0:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B61\u0B75\u0B62\u0B6E\u0B72\u0B65\u0B71\u0B5D\u0B6F\u0B69\u0B60\u0B66\u0B5D\u0B71\u0B73\u0B63\u0B71", 1), new ItemParserE());
return this.items;
case 1:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B71\u0B68\u0B62\u0B66\u0B69\u0B5D\u0B62\u0B71\u0B64\u0B6E\u0B72\u0B63\u0B67\u0B64\u0B6E\u0B6F\u0B6C\u0B68\u0B68\u0B73\u0B75\u0B62\u0B64\u0B67\u0B73\u0B63\u0B62", 1), new GradientFillElement());
return this.items;
case 2:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B69\u0B6E\u0B64\u0B75\u0B66\u0B66\u0B69\u0B5D\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 1), new sprⱷ());
return this.items;
case 3:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B62\u0B63\u0B6D\u0B70\u0B75\u0B68\u0B67\u0B62\u0B64\u0B69\u0B63\u0B67\u0B5D\u0B71\u0B73\u0B63\u0B71", 1), new ItemParserF());
return this.items;
case 4:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B6F\u0B73\u0B66\u0B72\u0B70\u0B6E\u0B67\u0B72\u0B6D\u0B69\u0B72\u0B63\u0B72\u0B5D\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 1), new sprἂ());
return this.items;
case 5:
this.items = ChildElement.ᜀ(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B65\u0B71\u0B69\u0B64\u0B65\u0B64\u0B6F\u0B71\u0B6D\u0B66\u0B69\u0B67\u0B6E\u0B63\u0B6F\u0B64\u0B6B\u0B69\u0B5D\u0B71\u0B73\u0B63\u0B71", 1), new ItemParserA());
return this.items;
}
}
}
// An unknown name throws with the name appended to the message.
throw new Exception(y.b("\u0B5B\u0B73\u0B77\u0B66\u0B66\u0B35\u0B37\u0B67\u0B69\u0B05\u0B6E\u0B67\u0B66\u0B71\u0B73\u0B75\u0B62\u0B6E\u0B75\u0B74\u0B68\u0B6A", 1) + name);
}
/// <summary>
/// The setter bypasses CreateItem's single-child check; assigning null lets CreateItem run again.
/// </summary>
public ChildElement Items
{
get
{
return this.items;
}
set
{
this.items = value;
}
}
}
