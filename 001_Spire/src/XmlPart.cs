/*
 * Wraps XML parts and a drawing record in thin typed accessors. XmlPart and ExtensionPart hand
 * their four constructor arguments unchanged to XmlPartBase and keep element names in static
 * readonly strings. XmlPart reads and writes string attributes in its NamespaceName namespace, and
 * a missing attribute reads as an empty string. DrawingGroupContainer looks up its child records
 * by type.
 */
using System.Runtime.CompilerServices;
using System.Xml;

internal class XmlPart : XmlPartBase
{


	internal static readonly string TagName;

	internal static readonly string TagPrefix;

	internal static readonly string NamespaceName;

	public XmlPart(string A_0, string A_1, string A_2, XmlDocument A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	[SpecialName]
	public string GetValue()
	{
		int key = 6;
		// Passing "" as the fallback means callers get an empty string rather than null when the
		// attribute is absent.
		return GetAttributeOrDefault(Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key), NamespaceName, "");
	}

	[SpecialName]
	public void SetLabel(string A_0)
	{
		int key = 13;
		SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key), NamespaceName, A_0);
	}

	[SpecialName]
	public string GetLabel()
	{
		int key = 12;
		return GetAttributeOrDefault(Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key), NamespaceName, "");
	}

	[SpecialName]
	public void SetValue(string A_0)
	{
		int key = 5;
		SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key), NamespaceName, A_0);
	}


	/// <summary>
	/// The runtime runs this before the type's first use, so NamespaceName is set before any
	/// accessor reads it.
	/// </summary>
	static XmlPart()
	{
		int key = 15;
		TagName = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
		TagPrefix = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
		NamespaceName = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
	}
}

internal class ExtensionPart : XmlPartBase
{
	internal static readonly string DefaultName;

	public ExtensionPart(string A_0, string A_1, string A_2, XmlDocument A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	static ExtensionPart()
	{
		int key = 18;
		DefaultName = Spire.Presentation.Collections.GradientStopDataCollection.DecodeString("", key);
	}
}

internal class DrawingGroupContainer : ContainerRecord
{
	/// <summary>
	/// This is the only constructor, so every instance gets this same value for its base record.
	/// </summary>
	internal DrawingGroupContainer()
		: base(61440)
	{
	}

	[SpecialName]
	internal DrawingGroupRecord GetDrawingGroup()
	{
		// The as cast gives null when the record found is not a DrawingGroupRecord, so callers
		// must check for null.
		return FindChild(typeof(DrawingGroupRecord)) as DrawingGroupRecord;
	}

	[SpecialName]
	internal BlipStoreContainer GetBlipStore()
	{
		return FindChild(typeof(BlipStoreContainer)) as BlipStoreContainer;
	}
}
