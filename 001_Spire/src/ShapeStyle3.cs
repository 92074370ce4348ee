/*
 * Exposes the shape, fill, size, visibility and colour settings of a document element as typed
 * properties with no cached state, so each getter reads an attribute with a fallback and each
 * setter writes it straight back. Shape, ShapeValue and Fill go through AttributeKey sets that the
 * static constructor builds once. Those three and FillColor use the pattern namespace, while
 * Width, Height and Visible use the element's own namespace.
 */
using System;
using System.Drawing;
using System.Xml;
using Spire.Presentation.Collections;

/// <summary>
/// Shape style element with shape kind, fill, size, visibility and colour.
/// </summary>
internal class ShapeStyle3 : DocumentNode
{
	#region Fields
	internal readonly static AttributeKey FillKeys;

	internal readonly static AttributeKey styleCollection;

	internal readonly static string DefaultName;

	internal readonly static string pattern;

	#endregion


	#region Constructors
	/// <summary>
	/// Initializes a new instance of the ShapeStyle3 class.
	/// </summary>
	public ShapeStyle3(string prefix, string localName, string nsURI,
		XmlDocument doc)
		: base(prefix, localName, nsURI, doc)
	{
	}

	#endregion


	#region Properties
	public ShapeKind Shape
	{
		get
		{
			// Convert.ToSByte narrows the stored number before the enum cast, so a value outside
			// -128 to 127 throws OverflowException, and with nothing stored the fallback 0 gives
			// ShapeKind 0.
			return (ShapeKind)Convert.ToSByte(drr(styleCollection, TextLineFormatCollection.b("", 8), pattern, 0));
		}
		set
		{
			drs(styleCollection, TextLineFormatCollection.b("", 4), pattern, (int)value);
		}
	}

	public ShapeKind ShapeValue
	{
		get
		{
			return (ShapeKind)Convert.ToSByte(drr(styleCollection, TextLineFormatCollection.b("", 16), pattern, 0));
		}
		set
		{
			drs(styleCollection, TextLineFormatCollection.b("", 11), pattern, (int)value);
		}
	}

	public FillKind3 Fill
	{
		get
		{
			return (FillKind3)Convert.ToSByte(drr(FillKeys, TextLineFormatCollection.b("", 3), pattern, 0));
		}
		set
		{
			drs(FillKeys, TextLineFormatCollection.b("", 6), pattern, (int)value);
		}
	}

	public double Width
	{
		get
		{
			// Width and Height both fall back to 0.0 when no value is read.
			return drt(TextLineFormatCollection.b("", 13), NamespaceURI, 0.0);
		}
		set
		{
			drs(TextLineFormatCollection.b("", 7), NamespaceURI, value);
		}
	}

	public bool Visible
	{
		get
		{
			return drr(TextLineFormatCollection.b("", 4), NamespaceURI, true);
		}
		set
		{
			drs(TextLineFormatCollection.b("", 19), NamespaceURI, value);
		}
	}

	public double Height
	{
		get
		{
			return drt(TextLineFormatCollection.b("", 0), NamespaceURI, 0.0);
		}
		set
		{
			drs(TextLineFormatCollection.b("", 11), NamespaceURI, value);
		}
	}

	public Color FillColor
	{
		get
		{
			// The fallback ColorTranslator.FromWin32(0) is black, with red, green and blue all 0.
			return drs(TextLineFormatCollection.b("", 0), pattern, ColorTranslator.FromWin32(0));
		}
		set
		{
			drr(TextLineFormatCollection.b("", 16), pattern, value);
		}
	}
	#endregion
	/// <summary>
	/// Builds FillKeys from two names and styleCollection from three, and the enum properties pass
	/// these key sets to drr and drs.
	/// </summary>
	static ShapeStyle3()
	{
		string[] name;
		string[] name1;
		int num = 7;
		name = new string[] { TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num) };
		FillKeys = new AttributeKey(name);
		name1 = new string[] { TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num) };
		styleCollection = new AttributeKey(name1);
		DefaultName = TextLineFormatCollection.b("", num);
		pattern = TextLineFormatCollection.b("", num);
	}
}
