/*
 * Extends XmlElement with two string properties that are stored as attributes in the empty
 * namespace, each attribute name coming from TextLineFormatCollection.b, and adds a TagName
 * constant taken from the same source.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using System.Xml;
using Spire.License;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex;
using System.Web;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Xml.XPath;

class GuideXmlElement : XmlElement
{
	#region Constructors
	public GuideXmlElement(string prefix, string localName,
		string namespaceURI, XmlDocument doc)
		: base(prefix, localName, namespaceURI, doc)
	{
	}
	#endregion

	#region Public Properties

	public string GuideName
	{
		get
		{
			// GetAttribute returns an empty string rather than null when no such attribute exists,
			// so callers cannot tell a missing attribute from an empty one.
			return GetAttribute(TextLineFormatCollection.b("", 2), "");
		}
		set
		{
			SetAttribute(TextLineFormatCollection.b("", 13), "", value);
		}
	}

	public string Formula
	{
		get
		{
			return GetAttribute(TextLineFormatCollection.b("", 17), "");
		}
		set
		{
			SetAttribute(TextLineFormatCollection.b("", 7), "", value);
		}
	}

	#endregion

	#region Public Static Variables

	/// <summary>
	/// Set once, when the type is first used.
	/// </summary>
	internal static readonly string TagName = TextLineFormatCollection.b("", 9);

	#endregion

}
