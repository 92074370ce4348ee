/*
 * Wraps an XML element and exposes its attributes as typed properties, reading and writing whole
 * numbers as OriginKind values and one attribute as plain text. Every typed getter and setter
 * looks up its attribute through NamespaceSet and AttributeName, both filled once by the static
 * constructor before any instance can use them.
 */
using System.Xml;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;

internal class MotionEffectElement : PresentationXmlElement2
{
	/// <summary>
	/// Built from two strings in the static constructor and passed to every whole-number attribute
	/// read and write.
	/// </summary>
	internal static readonly IndexedNames NamespaceSet;

	internal static readonly string TagName;

	internal static readonly string ElementName;

	internal static readonly string AttributeName;

	/// <summary>
	/// Hands the qualified name and the owning document straight to the base element.
	/// </summary>
	public MotionEffectElement(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	public OriginKind Origin
	{
		get
		{
			// Reads the attribute as an int, with 0 as the fallback argument, and casts it to
			// OriginKind with no range check.
			return (OriginKind)GetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 1), AttributeName, 0);
		}
		set
		{
			SetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 14), AttributeName, (int)value);
		}
	}

	public OriginKind OriginValue
	{
		get
		{
			return (OriginKind)GetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 1), AttributeName, 0);
		}
	}

	public OriginKind Mode
	{
		get
		{
			return (OriginKind)GetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 7), AttributeName, 0);
		}
		set
		{
			SetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 3), AttributeName, (int)value);
		}
	}

	public OriginKind Scale
	{
		get
		{
			return (OriginKind)GetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 13), AttributeName, 0);
		}
		set
		{
			SetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 16), AttributeName, (int)value);
		}
	}

	/// <summary>
	/// Has only a setter, so a value written here cannot be read back through this class.
	/// </summary>
	public OriginKind Weight
	{
		set
		{
			SetConvertedIntAttribute(NamespaceSet, AnimationEffectCollection.b("", 10), AttributeName, (int)value);
		}
	}

	public string Label
	{
		get
		{
			// Reads through GetStringAttribute with an empty-string fallback and, unlike the typed
			// properties, without NamespaceSet.
			return GetStringAttribute(AnimationEffectCollection.b("", 11), AttributeName, "");
		}
		set
		{
			SetAttribute(AnimationEffectCollection.b("", 4), AttributeName, value);
		}
	}

	/// <summary>
	/// Runs once before the first use of the type, so every static field is set before any property
	/// reads it.
	/// </summary>
	static MotionEffectElement()
	{
		NamespaceSet = new IndexedNames(new string[]
		{
			AnimationEffectCollection.b("", 9),
			AnimationEffectCollection.b("", 9)
		});
		TagName = AnimationEffectCollection.b("", 9);
		ElementName = AnimationEffectCollection.b("", 9);
		AttributeName = AnimationEffectCollection.b("", 9);
	}
}
