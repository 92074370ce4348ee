/*
 * The PacketBuffer is passed by ref, so the callee can change or replace the caller's buffer while
 * handling the XmlElement.
 */
using System.Xml;

internal delegate void XmlElementRefHandler(ref PacketBuffer buffer, XmlElement element);
