/*
 * Reads, writes and resolves one effect format that takes one of two forms: a line format, or a
 * color format with an index. Load chooses the form from a matching child element and records the
 * choice in state. Store writes back only the form that state names. GetFormat turns state into
 * the format to use, sending the color form through the theme.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation;

internal class TextEffectApplier
{
	internal TextEffectApplier(IActiveSlide activeSlide)
	{
		this.textLineFormat = new TextLineFormat(activeSlide);
		this.colorFormat = new ColorFormat(activeSlide);
	}

	internal EffectState state;
	internal TextLineFormat textLineFormat;
	internal ColorFormat colorFormat;
	internal uint colorIndex;
	private static readonly string[] elementNames = new string[] { AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8) };

	internal void ApplyAttribute(ElementNode el,string name,string NS)
	{
		this.Load(el.GetChild(name, NS));
	}

	internal void Load(ElementNode el)
	{
		// A null element changes nothing, so state, colorIndex and both formats keep their earlier
		// values.
		if (el != null) //wenn ein Element angegeben wurde
		{
			// Will search for any of these children...
			ElementNode ctx = el.FindChild(elementNames, AnimationEffectCollection.b("", 3));
			// These are reset before matching, so an element with no matching child ends in the
			// default state with index 0.
			this.colorIndex = 0u;
			this.state = EffectState.DefaultSlideItemAttr;

			if (ctx != null)
			{
				if (ctx.LocalName == AnimationEffectCollection.b("", 3))
				{
					this.state = EffectState.SlideItemAttr;
					this.textLineFormat.Parse(ctx);
					return;
				}
				if (ctx.LocalName == AnimationEffectCollection.b("", 3))
				{
					this.state = EffectState.SlideTransitionAttr;
					this.colorFormat.Parse(ctx, false);
					// The long attribute falls back to 0 and is cast to uint.
					this.colorIndex = (uint)ctx.GetLongAttribute(AnimationEffectCollection.b("", 3), "", 0L);
				}
			}
		}
	}

	internal void Store(ElementNode el,string name,string NS)
	{
		// The default state matches no case, so Store writes nothing for it.
		switch (this.state)
		{
			case EffectState.SlideItemAttr:
				{
					this.textLineFormat.Write(el.AddChild(name, NS), AnimationEffectCollection.b("", 9));
				}
				break;
			case EffectState.SlideTransitionAttr:
				{
					ElementNode new_el = el.AddChild(name, NS).AddChild(AnimationEffectCollection.b("", 9), NS);
					this.colorFormat.Write(new_el, (string)null, false);
					new_el.SetLongAttribute(AnimationEffectCollection.b("", 9), "", (long)this.colorIndex);
				}
				break;
		}
	}

	internal LineFormatBase GetFormat(ActiveSlide currentSlide, Theme theme)
	{
		switch (this.state)
		{
			case EffectState.SlideTransitionAttr:
				{
					// Passes the slide, the stored index and colorFormat to the theme, and returns
					// whatever the theme gives back.
					return theme.GetColorMap(currentSlide, (int)colorIndex, colorFormat);
				}
			case EffectState.SlideItemAttr:
				{
					return textLineFormat;
				}
			case EffectState.DefaultSlideItemAttr:
			default:
				{
					return null;
				}
		}
	}
}
