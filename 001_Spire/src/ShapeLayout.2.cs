/*
 * Wraps a document element and caches its ratio, offset and scale numbers in fields that
 * LoadAttributes fills once and the matching properties then return. Each of the three is parsed
 * one of two ways, chosen by whether its raw attribute text contains a marker string, and the Has
 * flags record that choice. Setters for these three update the cache and write the attribute at
 * once, while the other properties read and write the element directly.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;

/// <summary>
/// Element with layout ratio, offset and scale values.
/// </summary>
internal class ShapeLayout : DocumentNode
{
	#region Fields
	/// <summary>
	/// The getters return these cached values rather than rereading the element.
	/// </summary>
	internal double rangeValue;
	internal double OffsetValue;
	internal double ScaleValue;
	/// <summary>
	/// LoadAttributes sets these to true when the raw attribute contains the marker text, and
	/// nothing in this class sets them back to false.
	/// </summary>
	internal bool HasRatio;
	internal bool HasOffset;
	internal bool HasScale;

	internal readonly static AttributeKey LayoutKeys;

	internal readonly static string DefaultKey;

	private string attribute;

	private string autoAttribute;

	private string rangeAttribute;
	#endregion


	#region Constructors
	/// <summary>
	/// Initializes a new instance of the ShapeLayout class.
	/// </summary>
	public ShapeLayout(string prefix, string localName, string nsURI,
		XmlDocument doc)
		: base(prefix, localName, nsURI, doc)
	{
	}

	/// <summary>
	/// Reads the ratio, offset and scale values after loading.
	/// </summary>
	internal override void LoadAttributes()
	{
		int num = 8;

		base.LoadAttributes();

		attribute = GetAttribute(TextLineFormatCollection.b("", num), NamespaceURI);

		// A raw value that contains the marker is read through the drr overload with fallback 100,
		// and any other value is read through drt with fallback 1.0.
		if (attribute.IndexOf(TextLineFormatCollection.b("", num)) > -1)
		{
			rangeValue = drr(TextLineFormatCollection.b("", num), NamespaceURI, 100);

			HasRatio = true;
		}
		else
		{
			rangeValue = drt(TextLineFormatCollection.b("", num), NamespaceURI, 1.0);
		}

		// Level falls back to 0, so with no level attribute the offset is not read, OffsetValue
		// stays 0 and HasOffset stays false.
		if (Level > 0)
		{
			autoAttribute = GetAttribute(TextLineFormatCollection.b("", num), NamespaceURI);

			if (autoAttribute.IndexOf(TextLineFormatCollection.b("", num)) > -1)
			{
				OffsetValue = drr(TextLineFormatCollection.b("", num), NamespaceURI, 100);

				HasOffset = true;
			}
			else
			{
				OffsetValue = drt(TextLineFormatCollection.b("", num), NamespaceURI, 1.0);
			}
		}

		rangeAttribute = GetAttribute(TextLineFormatCollection.b("", num), NamespaceURI);

		if (rangeAttribute.IndexOf(TextLineFormatCollection.b("", num)) > -1)
		{
			ScaleValue = drr(TextLineFormatCollection.b("", num), NamespaceURI, 100);

			HasScale = true;
		}
		else
		{
			// Unlike ratio and offset, the scale falls back to 0.0 here rather than 1.0.
			ScaleValue = drt(TextLineFormatCollection.b("", num), NamespaceURI, 0.0);
		}
	}

	#endregion


	#region Properties
	public string Description
	{
		get
		{
			return GetAttribute(TextLineFormatCollection.b("", 9), NamespaceURI);
		}
		set
		{
			SetAttribute(TextLineFormatCollection.b("", 9), NamespaceURI, value);
		}
	}

	public string Caption
	{
		get
		{
			return GetAttribute(TextLineFormatCollection.b("", 14), NamespaceURI);
		}
		set
		{
			SetAttribute(TextLineFormatCollection.b("", 2), NamespaceURI, value);
		}
	}

	public LayoutKind Layout
	{
		get
		{
			// Convert.ToSByte narrows the stored number before the enum cast, so a value outside
			// -128 to 127 throws OverflowException, and with nothing stored the fallback 0 gives
			// LayoutKind 0.
			return (LayoutKind)Convert.ToSByte(drr(LayoutKeys, TextLineFormatCollection.b("", 13), NamespaceURI, 0));
		}
		set
		{
			drs(LayoutKeys, TextLineFormatCollection.b("", 14), NamespaceURI, (int)value);
		}

	}

	public int Count
	{
		get
		{
			return dru(TextLineFormatCollection.b("", 19), NamespaceURI, 1);
		}
		set
		{
			drs(TextLineFormatCollection.b("", 2), NamespaceURI, value);
		}
	}

	public int Index
	{
		set
		{
			drs(TextLineFormatCollection.b("", 5), NamespaceURI, value);
		}
	}

	public int Level
	{
		get
		{
			return dru(TextLineFormatCollection.b("", 0), NamespaceURI, 0);
		}
	}

	public double Ratio
	{
		get
		{
			return rangeValue;
		}
		set
		{
			rangeValue = value;
			drs(TextLineFormatCollection.b("", 5), NamespaceURI, value);
		}
	}

	public double Offset
	{
		get
		{
			return OffsetValue;
		}
		set
		{
			OffsetValue = value;

			drs(TextLineFormatCollection.b("", 16), NamespaceURI, value);
		}
	}

	public double Scale
	{
		get
		{
			return ScaleValue;
		}
		set
		{
			ScaleValue = value;

			drs(TextLineFormatCollection.b("", 16), NamespaceURI, value);
		}
	}

	#endregion
	static ShapeLayout()
	{
		string[] name;
		int num = 17;
		name = new string[] { TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num) };
		LayoutKeys = new AttributeKey(name);
		DefaultKey = TextLineFormatCollection.b("", num);
	}
}
