/*
 * Specialises ElementWriter for a single package part, writes UTF-8 and spells boolean attributes
 * as "1"/"0" whatever the base flags say. It declares a document root's namespace prefixes from
 * the target's namespace table. It keeps the owning part and its dock mode, plus a lazily created
 * item list and a cached string that callers can share.
 */
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;

internal class PartWriter : ElementWriter
{
	private readonly PackagePart owningPart;

	private ArrayList items;

	private string cachedValue;

	private readonly DockMode mode;

	[SpecialName]
	internal PackagePart OwningPart()
	{
		return owningPart;
	}

	[SpecialName]
	internal ArrayList Items()
	{
		if (items == null)
		{
			items = new ArrayList();
		}
		return items;
	}

	/// <summary>
	/// DockMode.Option0 turns on the base class's on/off booleans, although the overrides below
	/// write "1"/"0" for attributes and "0" for false toggles.
	/// </summary>
	internal PartWriter(PackagePart part, bool prettyPrint, DockMode dockMode)
		: base(part.GetStream(), Encoding.UTF8, prettyPrint, dockMode == DockMode.Option0)
	{
		owningPart = part;
		mode = dockMode;
	}

	/// <summary>
	/// Writers built from a bare stream have no owning part, so OwningPart returns null and members
	/// that read it, such as IsStylesPart, need the other constructor.
	/// </summary>
	internal PartWriter(System.IO.Stream stream)
		: base(stream, Encoding.UTF8, prettyPrint: false, onOff: false)
	{
	}

	/// <summary>
	/// Opens the root and declares nine prefixes; further attributes can be added only while that
	/// start tag is still open.
	/// </summary>
	internal void WriteMainNamespaces(string rootName)
	{
		WriteStartRootElement(rootName);
		WriteAttribute("xmlns:mc", Target().Namespaces()["mc"]);
		WriteAttribute("xmlns:o", Target().Namespaces()["o"]);
		WriteAttribute("xmlns:r", Target().Namespaces()["r"]);
		WriteAttribute("xmlns:m", Target().Namespaces()["m"]);
		WriteAttribute("xmlns:v", Target().Namespaces()["v"]);
		WriteAttribute("xmlns:wp", Target().Namespaces()["wp"]);
		WriteAttribute("xmlns:w10", Target().Namespaces()["w10"]);
		WriteAttribute("xmlns:w", Target().Namespaces()["w"]);
		WriteAttribute("xmlns:wne", Target().Namespaces()["wne"]);
	}

	/// <summary>
	/// Adds six drawing-related prefixes after the main set.
	/// </summary>
	internal void WriteExtendedNamespaces(string rootName)
	{
		WriteMainNamespaces(rootName);
		WriteAttribute("xmlns:wpc", Target().Namespaces()["wpc"]);
		WriteAttribute("xmlns:wp14", Target().Namespaces()["wp14"]);
		WriteAttribute("xmlns:w14", Target().Namespaces()["w14"]);
		WriteAttribute("xmlns:wpg", Target().Namespaces()["wpg"]);
		WriteAttribute("xmlns:wpi", Target().Namespaces()["wpi"]);
		WriteAttribute("xmlns:wps", Target().Namespaces()["wps"]);
	}

	/// <summary>
	/// Writes onto the writer argument rather than this one; version 15 or above also declares w15
	/// and marks both w14 and w15 as ignorable.
	/// </summary>
	internal void WriteIgnorableNamespaces(int version, PartWriter writer)
	{
		if (version >= 15)
		{
			writer.WriteAttribute("xmlns:w15", writer.Target().Namespaces()["w15"]);
			writer.WriteAttribute("mc:Ignorable", "w14 w15");
		}
		else
		{
			writer.WriteAttribute("mc:Ignorable", "w14");
		}
	}

	internal void WriteBinaryAttribute(string name, bool value)
	{
		WriteStringValue(name, value ? "1" : "0");
	}

	/// <summary>
	/// False is written as val "0" rather than "off".
	/// </summary>
	internal override void WriteToggle(string name, bool value)
	{
		if (value)
		{
			WriteEmptyElement(name);
		}
		else
		{
			WriteStringValue(name, "0");
		}
	}

	internal override void WriteBooleanAttribute(string name, bool value)
	{
		WriteAttribute(name, value ? "1" : "0");
	}

	internal override void WriteFlagAttribute(string name, bool value)
	{
		if (value)
		{
			WriteAttribute(name, "1");
		}
	}

	[SpecialName]
	internal override bool IsStylesPart()
	{
		return owningPart.GetContentType() == "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml";
	}

	internal void WriteRelationshipId(string elementName, string relationshipId)
	{
		WriteStartElement(elementName);
		WriteAttribute("r:id", relationshipId);
		WriteEndElement();
	}

	[SpecialName]
	internal string CachedValue()
	{
		return cachedValue;
	}

	[SpecialName]
	internal void CachedValue(string value)
	{
		cachedValue = value;
	}

	[SpecialName]
	internal DockMode Mode()
	{
		return mode;
	}

	/// <summary>
	/// Alpha is dropped and the bytes are upper-case hex, so red 10, green 200, blue 255 gives
	/// "0AC8FF"; an empty colour gives an empty string.
	/// </summary>
	internal string ColorToHex(Color color)
	{
		if (color.IsEmpty)
		{
			return string.Empty;
		}
		return color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
	}

	/// <summary>
	/// The document argument does not affect the result.
	/// </summary>
	internal string GetGroupShapePrefix(Document2 document)
	{
		return "wpg";
	}
}
