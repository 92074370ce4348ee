/*
 * Reads and builds one XML part whose element names map to typed node classes. When the class is
 * first used, the static constructor fills a set of namespace fields. It then registers each known
 * element name with its node type in one shared AnimationEffectMap, which every instance returns
 * through the protected override. Instance methods query or extend the loaded tree: Entries
 * collects matching elements into an array, and Catalog, AppendEntry and Index reach child
 * elements in the hfx and hgg namespaces through hfu.
 */
using System;
using System.Xml;
internal partial class AnimationEffectRegistry3 : global::ContentRegistryBase
{
	
	/// <summary>
	/// Runs once, before the type is first used. The field assignments must come first because the
	/// AnimationEffectMap constructor and every qqe call read these fields. A field read before its
	/// assignment would still be null.
	/// </summary>
	static AnimationEffectRegistry3()
	{
		
		AnimationEffectRegistry3.hfx = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hfy = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hfz = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hga = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgb = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgc = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgd = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hge = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgf = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgg = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgh = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgi = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgj = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgk = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgl = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgm = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgn = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgo = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgp = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgq = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgr = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgs = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgt = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgu = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgv = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		AnimationEffectRegistry3.hgw = global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		// The map is seeded with hfx. Each qqe call then adds one entry made of a namespace field,
		// an element name constant and the type to associate with it.
		AnimationEffectRegistry3.hfw = new global::AnimationEffectMap(AnimationEffectRegistry3.hfx);
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hfx, global::EffectKindAlpha.lyu[1], typeof(global::EffectKindAlpha));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hfx, global::TextElement2.DefaultName, typeof(global::TextElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hfx, global::SplitEffect.nty, typeof(global::SplitEffect));
		// Entries are not grouped by namespace: hfx, hgd, hge, hfz and hgg registrations
		// interleave. Finding every type registered for one namespace means reading the whole list
		// below.
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ElementAttributes.TagName, typeof(global::ElementAttributes));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgd, global::AnimationNode.cwf, typeof(global::AnimationNode));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgd, global::EffectKindPi.roy, typeof(global::EffectKindPi));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgd, global::BlindsEffect.fzq, typeof(global::BlindsEffect));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgd, global::EffectElement.ExtraAttribute, typeof(global::EffectElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hge, global::ChildListElement.TitleAttributeName, typeof(global::ChildListElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hge, global::DissolveEffect.hdv, typeof(global::DissolveEffect));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgd, global::ChildGroup.uep, typeof(global::ChildGroup));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgd, global::EffectKindNuTwo.otu, typeof(global::EffectKindNuTwo));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hfz, global::ShapeStyleElement.NameAttribute, typeof(global::ShapeStyleElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::EffectTargetElement.TagName, typeof(global::EffectTargetElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::AttributeElement.DefaultName, typeof(global::AttributeElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::FormulaXmlElement.EmptyValue, typeof(global::FormulaXmlElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ShapeStyleElement2.PrimaryName, typeof(global::ShapeStyleElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hge, global::EffectKindRhoTwo.igw, typeof(global::EffectKindRhoTwo));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ChildCollection.hff, typeof(global::ChildCollection));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ChildNode.ggh, typeof(global::ChildNode));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hfz, global::ChartPropertyBag.defaultName, typeof(global::ChartPropertyBag));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ContainerElement2.nameKey, typeof(global::ContainerElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ShapeGroup.run, typeof(global::ShapeGroup));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::EffectElement2.DefaultTag, typeof(global::EffectElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::EffectKindDeltaThree.zwa, typeof(global::EffectKindDeltaThree));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::PresentationXmlElement.Prefix, typeof(global::PresentationXmlElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::AnimationEffectElement2.PrimaryAttributeName, typeof(global::AnimationEffectElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::SlideElementContainer.ElementName, typeof(global::SlideElementContainer));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ScrollEffect.cyb, typeof(global::ScrollEffect));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::NamespaceAttributeElement.NamespaceAttributeName, typeof(global::NamespaceAttributeElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::LineStyleElement.TagName, typeof(global::LineStyleElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::PointListElement2.AttributeKey, typeof(global::PointListElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::PointListElement.PointsAttribute, typeof(global::PointListElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::TimeNodeElement2.ElementName, typeof(global::TimeNodeElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hgg, global::ValueElement.ElementName, typeof(global::ValueElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hge, global::RelationshipElement2.ReferenceAttributeName, typeof(global::RelationshipElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hge, global::EffectXmlElement2.ElementNamespace, typeof(global::EffectXmlElement2));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hge, global::BehaviorElement.ElementName, typeof(global::BehaviorElement));
		AnimationEffectRegistry3.hfw.qqe(AnimationEffectRegistry3.hge, global::EffectKindNuThree.kqg, typeof(global::EffectKindNuThree));
	}

	/// <summary>
	/// Adds no per-instance state. Every instance shares the static hfw through the override below,
	/// so a registration made on hfw is seen by all of them.
	/// </summary>
	public AnimationEffectRegistry3(global::PartContext context) : base(context)
	{
	}
	/// <summary>
	/// GetElementsByTagName with a local name and namespace searches all descendants, not only
	/// direct children. The XmlNodeList it returns is live, but the array built here is a snapshot.
	/// Nodes inserted or removed later do not change an array already returned. With no matches the
	/// result is a zero-length array.
	/// </summary>
	public global::ElementAttributes[] Entries()
	{
		XmlNodeList xmlNodeList = this.GetElementsByTagName(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), global::AnimationEffectRegistry3.hgg);
		global::ElementAttributes[] array = new global::ElementAttributes[xmlNodeList.Count];
		for (int i = 0; i < xmlNodeList.Count; i++)
		{
			// The cast assumes each matched node was created as ElementAttributes. A node of any
			// other class makes this throw InvalidCastException partway through the loop.
			array[i] = (global::ElementAttributes)xmlNodeList.Item(i);
		}
		return array;
	}
	/// <summary>
	/// Overrides the ContentRegistryBase hook to supply the single static map, so lookups from any
	/// instance use the same registrations.
	/// </summary>
	protected override global::AnimationEffectMap __n5feceb66ffc86f38d952786c()
	{
		return global::AnimationEffectRegistry3.hfw;
	}
	/// <summary>
	/// Nothing is cached in this class: each call goes through hfu again with the same name
	/// constant and the hfx namespace.
	/// </summary>
	internal global::PresentationXmlElement2 Catalog()
	{
		return this.hfu(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), global::AnimationEffectRegistry3.hfx);
	}
	/// <summary>
	/// Each call appends a new child under the element Catalog returns, so repeated calls produce
	/// repeated entries. The result is cast to ElementAttributes, which throws InvalidCastException
	/// if the created child is of another class.
	/// </summary>
	internal global::ElementAttributes AppendEntry(string name)
	{
		return (global::ElementAttributes)this.Catalog().AppendChildElement(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), global::AnimationEffectRegistry3.hgg);
	}
	/// <summary>
	/// Same pattern as Catalog but with a different name constant. It still passes hfx as the
	/// namespace.
	/// </summary>
	internal global::PresentationXmlElement2 Index()
	{
		return this.hfu(global::Spire.Presentation.Collections.AnimationEffectCollection.b("", 9), global::AnimationEffectRegistry3.hfx);
	}
}
