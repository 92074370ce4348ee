/*
 * Holds a slide's timing data, which is a collection of time nodes, one optional extra child
 * element and an extension list, all read from and written to a single timing element. IndexShapes
 * matches the loaded nodes against the slide's shapes by id and drops any node whose check fails.
 */
using System;

internal class SlideTiming2
{
	private const string ElementName = "timing";

	internal ElementNode TimingElement;

	/// <summary>
	/// Top-level collection, so its Owner is null.
	/// </summary>
	internal TimeNodeCollection2 TimeNodes = new TimeNodeCollection2(null);

	internal Spire.Presentation.Drawing.ExtensionList Extensions = new Spire.Presentation.Drawing.ExtensionList();

	public TimeNodeCollection2 Nodes
	{
		get
		{
			return TimeNodes;
		}
	}

	internal SlideTiming2()
	{
	}

	internal SlideTiming2(ElementNode element)
	{
		LoadFrom(element);
	}

	internal void LoadFrom(ElementNode element)
	{
		int key = 15;
		string text = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
		ElementNode timing = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), text);
		// Without a timing child, the existing nodes, element and extensions are left as they
		// were.
		if (timing == null)
		{
			return;
		}
		TimeNodes.AddMatchingChildren(timing, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), text);
		TimingElement = timing.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), text);
		Extensions.abtv(timing);
	}

	internal void SaveTo(ElementNode element)
	{
		int key = 17;
		string text = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
		// When there are no nodes, no extra element and no extensions, nothing is emitted.
		if (TimeNodes.Count == 0 && TimingElement == null && Extensions.IsEmpty)
		{
			return;
		}
		ElementNode timing = element.__n7902699be42c8a8e46fbbb45(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), text);
		TimeNodes.WriteChildren(timing, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), text);
		if (TimingElement != null)
		{
			timing.AppendChild(TimingElement);
		}
		Extensions.abtu(timing);
	}

	/// <summary>
	/// Keys are shape ids as strings. A duplicate id or a non-Shape entry throws before
	/// ApplyShapeIds runs, so the error is only logged and no node is matched or removed.
	/// </summary>
	internal void IndexShapes(System.Collections.ArrayList shapes)
	{
		try
		{
			System.Collections.Hashtable hashtable = new System.Collections.Hashtable(shapes.Count);
			foreach (Spire.Presentation.Shape shape in shapes)
			{
				hashtable.Add(shape.ShapeId.ToString(), shape);
			}
			TimeNodes.ApplyShapeIds(hashtable);
		}
		catch (Exception ex)
		{
			GraphicsUtils.LogException(ex);
		}
	}
}
