/*
 * Lays out up to three child nodes of a node from spacing and ratio properties and two settings
 * values. The first child sits at the origin. The second is placed beside the first on the side
 * chosen by the settings, then aligned across that axis by the ratio rule. The third is placed on
 * the same side but centred, and when present the second is pushed past it. Finally all three
 * offsets are shifted so that the smallest x and y become zero.
 */
using System.Collections.Generic;

internal class sprᩜ : sprὺ
{
	/// <summary>
	/// Reports true only for the two properties this layout reads, ᜟ and ᜁ.
	/// </summary>
	public override bool ᜀ(sprⵈ property)
	{
		if (property == sprⵈ.ᜟ)
		{
			return true;
		}
		return property == sprⵈ.ᜁ;
	}

	public override bool ᜀ(sprᰛ node)
	{
		double spacing = node.ᜀ(sprⵈ.ᜟ);
		double ratio = node.ᜀ(sprⵈ.ᜁ);
		sprᰛ first = (node.ᜧ().Count > 0) ? (sprᰛ)node.ᜧ()[0] : null;
		// With no children, only ᜅ is called on the node's ᜊ().
		if (first == null)
		{
			node.ᜊ().ᜅ();
			return true;
		}
		sprᰛ second = (node.ᜧ().Count > 1) ? (sprᰛ)node.ᜧ()[1] : null;
		sprᰛ third = (node.ᜧ().Count > 2) ? (sprᰛ)node.ᜧ()[2] : null;
		cs firstOffset = default(cs);
		cs secondOffset = this.CalculateOffset(first, second, spacing, ratio, false);
		cs thirdOffset = this.CalculateOffset(first, third, spacing, ratio, true);
		double minX = double.MaxValue;
		double minY = double.MaxValue;
		if (second != null && HasContent(second))
		{
			if (minX > secondOffset.ᜂ())
			{
				minX = secondOffset.ᜂ();
			}
			if (minY > secondOffset.ᜃ())
			{
				minY = secondOffset.ᜃ();
			}
		}
		if (third != null && HasContent(third))
		{
			// The third takes the slot next to the first, so the second moves one more spacing
			// plus the third's size further out. For example, with cit.ᜁ, a third size of 20 and
			// spacing 5, the second's y grows by 25.
			if (second != null)
			{
				switch (this.Settings.ᜁ())
				{
				case cit.ᜁ:
					secondOffset = new cs(secondOffset.ᜂ(), secondOffset.ᜃ() + third.ᜊ().ᜊ() + spacing);
					break;
				case cit.ᜂ:
					secondOffset = new cs(secondOffset.ᜂ(), secondOffset.ᜃ() - third.ᜊ().ᜊ() - spacing);
					break;
				case cit.ᜃ:
					secondOffset = new cs(secondOffset.ᜂ() + spacing + third.ᜊ().ᜨ(), secondOffset.ᜃ());
					break;
				case cit.ᜄ:
					secondOffset = new cs(secondOffset.ᜂ() - spacing - third.ᜊ().ᜨ(), secondOffset.ᜃ());
					break;
				}
				if (minX > secondOffset.ᜂ())
				{
					minX = secondOffset.ᜂ();
				}
				if (minY > secondOffset.ᜃ())
				{
					minY = secondOffset.ᜃ();
				}
			}
			if (minX > thirdOffset.ᜂ())
			{
				minX = thirdOffset.ᜂ();
			}
			if (minY > thirdOffset.ᜃ())
			{
				minY = thirdOffset.ᜃ();
			}
		}
		// The first offset is (0,0), so minX and minY end up at most zero and every final position
		// is non-negative.
		if (minX > firstOffset.ᜂ())
		{
			minX = firstOffset.ᜂ();
		}
		if (minY > firstOffset.ᜃ())
		{
			minY = firstOffset.ᜃ();
		}
		first.ᜊ().ᜂ(firstOffset.ᜂ() - minX, firstOffset.ᜃ() - minY);
		if (second != null)
		{
			second.ᜊ().ᜂ(secondOffset.ᜂ() - minX, secondOffset.ᜃ() - minY);
		}
		if (third != null)
		{
			third.ᜊ().ᜂ(thirdOffset.ᜂ() - minX, thirdOffset.ᜃ() - minY);
		}
		node.ᜊ().ᜅ();
		return true;
	}

	private cs CalculateOffset(sprᰛ anchor, sprᰛ target, double spacing, double ratio, bool secondary)
	{
		double x = 0.0;
		double y = 0.0;
		// A missing or empty child on either side gives a zero offset.
		if (anchor == null || target == null || !HasContent(anchor) || !HasContent(target))
		{
			return new cs(x, y);
		}
		bool vertical = this.Settings.ᜁ() == cit.ᜁ || this.Settings.ᜁ() == cit.ᜂ;
		switch (this.Settings.ᜁ())
		{
		case cit.ᜁ:
			y = anchor.ᜊ().ᜊ() + spacing;
			break;
		case cit.ᜂ:
			// Placing before the anchor needs a negative offset. For example, a target size of 20
			// with spacing 5 gives y = -25, and the later shift moves the first child to y = 25.
			y = -target.ᜊ().ᜊ() - spacing;
			break;
		case cit.ᜃ:
			x = anchor.ᜊ().ᜨ() + spacing;
			break;
		case cit.ᜄ:
			x = -target.ᜊ().ᜨ() - spacing;
			break;
		}
		// The secondary child skips the ratio rules and is centred across the axis.
		if (secondary)
		{
			cs center = CenterOffset(anchor, target);
			if (vertical)
			{
				x = center.ᜂ();
			}
			else
			{
				y = center.ᜃ();
			}
			return new cs(x, y);
		}
		switch (this.Settings.ᜀ())
		{
		case ciq.ᜀ:
			y = anchor.ᜊ().ᜊ() * ratio;
			break;
		case ciq.ᜁ:
			// Aligns the far edges with a ratio inset. For example, anchor 100, target 30 and
			// ratio 0.1 give 100 - (30 + 10) = 60.
			y = anchor.ᜊ().ᜊ() - (target.ᜊ().ᜊ() + anchor.ᜊ().ᜊ() * ratio);
			break;
		case ciq.ᜂ:
			x = anchor.ᜊ().ᜨ() * ratio;
			break;
		case ciq.ᜃ:
			x = -(target.ᜊ().ᜨ() - anchor.ᜊ().ᜨ()) - anchor.ᜊ().ᜨ() * ratio;
			break;
		case ciq.ᜄ:
		{
			cs center = CenterOffset(anchor, target);
			if (center.ᜀ() > 0.0)
			{
				if (vertical)
				{
					x = center.ᜂ();
				}
				else
				{
					y = center.ᜃ();
				}
			}
			else
			{
				// Used when CenterOffset gives no positive result, so the target is centred by the
				// bounds built from wyj().
				sprⴷ bounds = new sprⴷ((IEnumerable<sprⴷ>)target.ᜊ().wyj());
				if (vertical)
				{
					x = target.ᜊ().ᜭ() - bounds.ᜆ() + (anchor.ᜊ().ᜨ() - bounds.ᜀ()) / 2.0;
				}
				else
				{
					y = target.ᜊ().ᜃ() - bounds.ᜅ() + (anchor.ᜊ().ᜊ() - bounds.ᜐ()) / 2.0;
				}
			}
			break;
		}
		case ciq.ᜅ:
		{
			cs center = CenterOffset(anchor, target);
			if (center.ᜀ() > 0.0)
			{
				if (vertical)
				{
					x = center.ᜂ();
				}
				else
				{
					y = center.ᜃ();
				}
			}
			else if (vertical)
			{
				x = (anchor.ᜊ().ᜨ() - target.ᜊ().ᜨ()) / 2.0;
			}
			else
			{
				y = (anchor.ᜊ().ᜊ() - target.ᜊ().ᜊ()) / 2.0;
			}
			break;
		}
		}
		return new cs(x, y);
	}

	private static cs CenterOffset(sprᰛ anchor, sprᰛ target)
	{
		sprỵ shape = target.ᜏ() as sprỵ;
		double centerX = target.ᜊ().ᜀ(sprឦ.ᜄ);
		double centerY = target.ᜊ().ᜀ(sprឦ.ᜅ);
		// Returns (0,0) when the target's ᜏ() is not a sprỵ or both centre values are zero.
		if (shape == null || (centerX == 0.0 && centerY == 0.0))
		{
			return default(cs);
		}
		return new cs(anchor.ᜊ().ᜨ() / 2.0 - centerX, anchor.ᜊ().ᜊ() / 2.0 - centerY);
	}

	private static bool HasContent(sprᰛ node)
	{
		// A node counts as having content if ᜐ() is true or it has children.
		if (node.ᜐ())
		{
			return true;
		}
		return node.ᜧ().Count > 0;
	}

	private sprᶺ Settings
	{
		get
		{
			return (sprᶺ)ᜉ();
		}
	}
}
