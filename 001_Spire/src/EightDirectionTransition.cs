/*
 * Represents a transition that carries one of eight directions and converts it to and from XML.
 * Load reads one attribute string and maps it through a lazily built static table to an index from
 * 0 to 7. A switch then turns that index into a TransitionEightDirection, and a null or unknown
 * string leaves the direction unchanged. Save appends an element named after the transition type
 * and writes one attribute for the direction, and Direction lets callers read or replace it
 * between the two.
 */
using System.Collections.Generic;

internal class EightDirectionTransition : Spire.Presentation.Drawing.Transition.Transition
{
	/// <summary>
	/// Shared by every instance and filled on the first Load call that gets a non-null string, then
	/// reused by each later call. Its values are the indexes that the switch in Load understands.
	/// </summary>
	private static Dictionary<string, int> directionLookup;

	/// <summary>
	/// Keeps its default value until Load matches a known string or the Direction setter runs.
	/// </summary>
	private Spire.Presentation.Drawing.Transition.TransitionEightDirection direcation;

	/// <summary>
	/// Only forwards the transition type to the base class and leaves the direction unset.
	/// </summary>
	public EightDirectionTransition(Spire.Presentation.Drawing.Transition.TransitionType type) : base(type)
	{

	}

	/// <summary>
	/// Gets or sets the direction of this transition.
	/// </summary>
	/// <returns>
	///  The direction of this transition.
	/// </returns>
	public Spire.Presentation.Drawing.Transition.TransitionEightDirection Direction
	{
		get
		{
			return direcation;
		}
		// Accepts any enum value without checks, and Save writes no direction attribute for a
		// value outside its eight cases.
		set
		{
			direcation = value;
		}
	}

	internal override void Load(ElementNode reader)
	{
		string str = reader.GetAttributeOrDefault(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), "", Spire.Presentation.Collections.AnimationEffectCollection.b("", 8));
		// A null attribute value ends loading before the table is built and leaves the direction
		// unchanged.
		if (str == null)
		{
			return;
		}
		if (directionLookup == null)
		{
			Dictionary<string, int> lookup = new Dictionary<string, int>(8);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 0);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 1);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 2);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 3);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 4);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 5);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 6);
			lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), 7);
			directionLookup = lookup;
		}
		int num;
		// A string that is not in the table skips the switch, so the previous direction stays. The
		// cases are out of numeric order, but each index maps to one direction: for example, index
		// 4 sets LeftDown and index 7 sets RightUp.
		if (directionLookup.TryGetValue(str, out num))
		{
			switch (num)
			{
				case 0:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.Left;
					break;
				case 1:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.Right;
					break;
				case 3:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.Down;
					break;
				case 5:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.LeftUp;
					break;
				case 7:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.RightUp;
					break;
				case 6:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.RightDown;
					break;
				case 2:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.Up;
					break;
				case 4:
					direcation = Spire.Presentation.Drawing.Transition.TransitionEightDirection.LeftDown;
					break;
			}
		}
	}

	internal override void Save(ElementNode accessor)
	{
		// The new element's name comes from the transition type, and its namespace is always
		// RegistryPart.NamespaceUri rather than the namespace of the parent node.
		ElementNode xmlNodeAccessor = accessor.AppendChild(Spire.Presentation.Drawing.Transition.Transition.GetElementName(transitionType), RegistryPart.NamespaceUri);
		// Every case sets the same attribute name with a different value, so exactly one direction
		// attribute is written, and an enum value that matches no case leaves the element without
		// it.
		switch (direcation)
		{
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.LeftDown:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5,<", 4));
				break;
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.Left:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5,3", 4));
				break;
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.RightDown:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5,+", 4));
				break;
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.LeftUp:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5;8", 4));
				break;
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.RightUp:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5:.", 4));
				break;
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.Right:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5,/", 4));
				break;
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.Down:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5>;", 4));
				break;
			case Spire.Presentation.Drawing.Transition.TransitionEightDirection.Up:
				xmlNodeAccessor.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("A3l4\u0002o\u0017\u0001ב@\u0004\u0000e", 4), Spire.Presentation.Collections.AnimationEffectCollection.b("\u00115\u0002=5,\u0003", 4));
				break;
		}
	}
}
