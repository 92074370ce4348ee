/*
 * An action over a single System.Xml XmlElement that returns no value.
 */
using System.Xml;

internal delegate void XmlElementAction(XmlElement element);
