/*
 * ApplyEffects rebuilds animations and then adds and fills, or removes, the media child with code
 * 1040, depending on whether effectQueue holds any items. It then passes the holder to every shape
 * and updates the shapes on both slide lists. GetOrAddEntry returns or creates a ContainerNode in
 * the media record. The static Table supplies the type codes that decide where a new container is
 * inserted.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;

internal sealed partial class PresentationDocument
{
	private AnimationEffectList document;

	private NamedItemCollection effectQueue;

	private static readonly IDictionary Table;

	internal static string Label;

	internal void ResetEffects()
	{
		ArrayList shapes = ShapeSearch.CollectShapeList(this);
		foreach (ShapeRenderer item in shapes)
		{
			if (item != null && item.GetBody() != null)
			{
				item.GetBody().mvk();
			}
		}
	}

	/// <summary>
	/// Calls ban and then bal on Effects() five times in a row. The last two bal calls pass the
	/// operating system version and the runtime version strings.
	/// </summary>
	private void WriteEnvironmentInfo()
	{
		Effects().ban(AnimationEffectCollection.b("", 13));
		Effects().bal(AnimationEffectCollection.b("", 13), AnimationEffectCollection.b("", 13));
		Effects().ban(AnimationEffectCollection.b("", 13));
		Effects().bal(AnimationEffectCollection.b("", 13), AnimationEffectCollection.b("", 13));
		Effects().ban(AnimationEffectCollection.b("", 13));
		Effects().bal(AnimationEffectCollection.b("", 13), AnimationEffectCollection.b("", 13));
		Effects().ban(AnimationEffectCollection.b("", 13));
		Effects().bal(AnimationEffectCollection.b("", 13), Environment.OSVersion.ToString());
		Effects().ban(AnimationEffectCollection.b("", 13));
		Effects().bal(AnimationEffectCollection.b("", 13), Environment.Version.ToString());
	}

	internal void ApplyEffects(ObjectHolder holder, bool rebuild)
	{
		RebuildAnimations(holder, rebuild);
		if (effectQueue.our() > 0)
		{
			ItemContainer container = (ItemContainer)document.GetMedia().bfl(1040);
			if (container == null)
			{
				container = new ItemContainer();
				container.set_Suffix(0);
				// Scans back from the second-to-last child for one whose type code is in Table and
				// inserts just after it. With 6 children where only child 2 matches, num goes 4,
				// 3, 2 and the container lands at index 3. Index 0 is never tested, so with no
				// match it goes in at index 1.
				int num = document.GetMedia().bfk.Count - 2;
				while (num > 0 && !Table.Contains(((BinaryRecord)document.GetMedia().bfk[num]).__n5feceb66ffc86f38d952786c()))
				{
					num--;
				}
				document.GetMedia().bfk.Insert(num + 1, container);
			}
			effectQueue.ExportItems(container, this);
		}
		else
		{
			BinaryRecord record = document.GetMedia().bfl(1040);
			document.GetMedia().bfk.Remove(record);
		}
		foreach (ShapeRenderer item in ShapeSearch.CollectShapeList(this))
		{
			item.__n5feceb66ffc86f38d952786c(holder);
		}
		// On each Columns() slide, the timeline gets gtv and each PresentationShape gets avi and
		// then avk. An empty part collection on the current slide receives one Paragraph holding a
		// ShapeStyle4 run.
		foreach (Slide2 item2 in Columns())
		{
			item2.Timeline().gtv();
			foreach (DictionaryEntry entry in item2.bsu())
			{
				PresentationShape value = entry.Value as PresentationShape;
				if (value != null)
				{
					value.avi();
					value.avk();
				}
			}
			ShapeWrapper wrapper = item2.CurrentSlide();
			if (wrapper != null)
			{
				PartCollection parts = wrapper.__n5feceb66ffc86f38d952786c();
				if (parts != null && parts.Count == 0)
				{
					parts.frz(new Paragraph());
					parts.fry(0).Runs().gyb(new ShapeStyle4());
				}
			}
		}
		// Rows() slides get the same avi and avk pass, but no timeline or paragraph step.
		foreach (Slide2 item3 in Rows())
		{
			foreach (DictionaryEntry entry2 in item3.bsu())
			{
				PresentationShape value2 = entry2.Value as PresentationShape;
				if (value2 != null)
				{
					value2.avi();
					value2.avk();
				}
			}
		}
	}

	/// <summary>
	/// alternate selects hzw() over hzx(). A missing node is created with suffix 1 or 0 to match,
	/// marked continued, owned by this document and added to the media record.
	/// </summary>
	internal ContainerNode GetOrAddEntry(bool alternate)
	{
		ContainerNode containerNode = alternate ? Presentation().GetMedia().hzw() : Presentation().GetMedia().hzx();
		if (containerNode == null)
		{
			containerNode = new ContainerNode();
			containerNode.set_Suffix((short)(alternate ? 1u : 0u));
			containerNode.set_IsContinued(true);
			containerNode.Owner = this;
			Presentation().GetMedia().__n5feceb66ffc86f38d952786c((BinaryRecord)containerNode);
		}
		return containerNode;
	}

	static PresentationDocument()
	{
		// The seven type codes here are the ones the insertion scan in ApplyEffects stops at.
		Table = GraphicsUtils.CreateHashtable(new object[] { 1025, 4080, 4057, 1035, 2020, 1033, 1001 });
		Label = AnimationEffectCollection.b("", 17);
	}
}
