/*
 * Maps an ElementNode to and from in-memory fields. The constructor gives every field a default
 * object and, when it receives a node, calls Load to read it. Load copies two strings, turns a
 * kind name into an EffectKind7 value, hands sub-elements to FillSettings and ActiveSlideTracker,
 * and keeps one child as ChildNode. The override __n5feceb66ffc86f38d952786c writes the same data
 * back, so any field changed between the two calls is what gets written.
 */
using System;
using Spire.Presentation.Collections;

internal class AnimationBehaviorElement : EffectSerializerBase {
	internal string
	LocalName,
	RawValue;
	internal EffectKind7
	Kind;
	internal ShapeStyleSettings
	FillSettings;
	internal ExtensionElement 
	ChildNode;
	internal TextFrame2
	ActiveSlideTracker;
	internal EffectList2 
	FormatSettings;
	internal GeometryBase
	SizeSettings;
	internal AnimationBehaviorElement
	Parent;
	internal EntryList2
	Metadata;
    internal AnimationBehaviorElement(ElementNode node)
    {
    	// These defaults hold until Load runs; with a null node the object keeps them, including
    	// Kind set to NoFill.
    	LocalName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
    	RawValue = "";
    	Kind = EffectKind7.NoFill;
    	FillSettings = new ShapeStyleSettings();
    	ActiveSlideTracker = new TextFrame2((Spire.Presentation.IActiveSlide)null);
    	FormatSettings = new EffectList2();
    	SizeSettings = new GeometryBase();
    	Metadata = new EntryList2();
    	if (node != null) {
    		// Load runs last so that it overwrites the defaults above, and it relies on
    		// FillSettings and ActiveSlideTracker already existing.
    		Load(node);
    	}
    }
    internal void Load(ElementNode node)
    {
		int 
		key = 13;
		string 
		kindName;
		LocalName = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		RawValue = node.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		kindName = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		// A null or unmatched kind name leaves Kind unchanged, so a fresh object keeps NoFill and
		// a reloaded one keeps its earlier kind.
		if (kindName != null) {
			if (kindName == Spire.Presentation.Collections.AnimationEffectCollection.b("", key)) {
				Kind = EffectKind7.Solid;
			} else if (kindName == Spire.Presentation.Collections.AnimationEffectCollection.b("", key)) {
				Kind = EffectKind7.Gradient;
			} else if (kindName == Spire.Presentation.Collections.AnimationEffectCollection.b("", key)) {
				Kind = EffectKind7.NoFill;
			} else if (kindName == Spire.Presentation.Collections.AnimationEffectCollection.b("", key)) {
				Kind = EffectKind7.Pattern;
			} else if (kindName == Spire.Presentation.Collections.AnimationEffectCollection.b("", key)) {
				Kind = EffectKind7.Picture;
			} else if (kindName == Spire.Presentation.Collections.AnimationEffectCollection.b("", key)) {
				Kind = EffectKind7.Group;
			}
		}
		// FillSettings is filled in place from the node returned by bbg rather than replaced.
		FillSettings.WriteTo(node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key)));
		// Because of the cast, a result of another type throws InvalidCastException, while a null
		// result leaves ChildNode null.
		ChildNode = (ExtensionElement)node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		// Any exception from ReadProperties is rethrown as a ValidationException with an empty
		// message, and the original is kept as the inner exception.
		try{
			ActiveSlideTracker.ReadProperties(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		}
		catch (System.Exception ex){
			throw new ValidationException("", ex);
		}
	}
    internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
    {
		int
		key = 18;
		node.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), RawValue);
		node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", LocalName, Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		// Exactly one kind element is written for each of the six listed Kind values; any other
		// value writes none.
		switch (Kind) {
		case EffectKind7.Solid:
			node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
			break;
		case EffectKind7.Gradient:
			node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
			break;
		case EffectKind7.NoFill:
			node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
			break;
		case EffectKind7.Pattern:
			node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
			break;
		case EffectKind7.Picture:
			node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
			break;
		case EffectKind7.Group:
			node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
			break;
		}
		FillSettings.__n5feceb66ffc86f38d952786c(node.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key)));
		node.__nef2d127de37b942baad06145(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
		// ChildNode is written only when present, whether Load kept it or a caller set it.
		if (ChildNode != null) {
			node.AppendChild(ChildNode);
		}
		// ActiveSlideTracker writes its part last, mirroring the ReadProperties call that ends
		// Load.
		ActiveSlideTracker.Initialize(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), Spire.Presentation.Collections.AnimationEffectCollection.b("", key));
	}
}
