/*
 * An XML presentation element that carries two helpers, a timing state and a bounds record. They
 * are built from the element after its descendants are processed and are written back into it
 * before its child elements are processed.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class EffectElement2 : PresentationXmlElement2
{
	internal static readonly string DefaultTag;
	protected AnimationXmlState timing;
	protected BoundsRecord behavior;

	internal override void ProcessDescendants()
	{
		base.ProcessDescendants();
		// The helpers exist only after base processing, so until this runs Timing and Behavior
		// stay null unless they are set through the properties.
		timing = new AnimationXmlState(this);
		behavior = new BoundsRecord(this);
	}

	internal override void ProcessChildElements()
	{
		// Both helpers are saved before base child processing; if neither was created nor
		// assigned, these calls are made on null fields.
		timing.Save(this);
		behavior.SaveBounds(this);
		base.ProcessChildElements();
	}

	public EffectElement2(string prefix, string localName, string namespaceURI, XmlDocument document)
		: base(prefix, localName, namespaceURI, document)
	{
	}

	public AnimationXmlState Timing
	{
		get
		{
			return timing;
		}
		set
		{
			timing = value;
		}
	}

	public BoundsRecord Behavior
	{
		get
		{
			return behavior;
		}
		set
		{
			behavior = value;
		}
	}

	static EffectElement2()
	{
		DefaultTag = AnimationEffectCollection.GetString("c87d7624e7ff", 1);
	}
}
