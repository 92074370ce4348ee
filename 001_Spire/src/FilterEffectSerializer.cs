/*
 * Converts between filter-effect enums and the text form "type(subtype)", such as "wipe(down)".
 * Two static SortedLists, filled once in the static constructor, pair each enum value with its
 * text. Saving looks the text up by enum key, and loading goes back through IndexOfValue.
 * LoadFilterEffect copies reveal, XML content, type and subtype from a data object onto the
 * effect. SaveFilterEffect gets a data object from the handler, hands back a handle through the
 * ref parameter and writes the same values.
 */
using System;
using System.Collections.Generic;
using Spire.Presentation;
using Spire.Presentation.Drawing.Animation;

internal class FilterEffectSerializer
{
    /// <summary>
    /// IndexOfValue returns the first match, so each text must stay unique within its list for the
    /// reverse lookup to give the right enum.
    /// </summary>
    private static SortedList<FilterEffectType, string> _filter = new SortedList<FilterEffectType, string>();
    private static SortedList<FilterEffectSubtype, string> _subFilter = new SortedList<FilterEffectSubtype, string>();
    static FilterEffectSerializer()
    {
        _filter.Add(FilterEffectType.None,"");
		_filter.Add(FilterEffectType.Barn, "barn"); 
		_filter.Add(FilterEffectType.Blinds, "blinds"); 
		_filter.Add(FilterEffectType.Box, "box"); 
		_filter.Add(FilterEffectType.Checkerboard, "checkerboard"); 
		_filter.Add(FilterEffectType.Circle, "circle"); 
		_filter.Add(FilterEffectType.Diamond, "diamond"); 
		_filter.Add(FilterEffectType.Dissolve, "dissolve"); 
		_filter.Add(FilterEffectType.Fade, "fade"); 
		_filter.Add(FilterEffectType.Image, "image"); 
		_filter.Add(FilterEffectType.Pixelate, "pixelate"); 
		_filter.Add(FilterEffectType.Plus, "plus"); 
		_filter.Add(FilterEffectType.RandomBar, "randombar"); 
		_filter.Add(FilterEffectType.Slide, "slide"); 
		_filter.Add(FilterEffectType.Stretch, "stretch"); 
		_filter.Add(FilterEffectType.Strips, "strips"); 
		_filter.Add(FilterEffectType.Wedge, "wedge"); 
		_filter.Add(FilterEffectType.Wheel, "wheel"); 
		_filter.Add(FilterEffectType.Wipe, "wipe"); 

		_subFilter.Add(FilterEffectSubtype.None, ""); 
		_subFilter.Add(FilterEffectSubtype.Across, "across"); 
		_subFilter.Add(FilterEffectSubtype.Down, "down"); 
		_subFilter.Add(FilterEffectSubtype.DownLeft, "downLeft"); 
		_subFilter.Add(FilterEffectSubtype.DownRight, "downRight"); 
		_subFilter.Add(FilterEffectSubtype.FromBottom, "fromBottom"); 
		_subFilter.Add(FilterEffectSubtype.FromLeft , "fromLeft"); 
		_subFilter.Add(FilterEffectSubtype.FromRight, "fromRight"); 
		_subFilter.Add(FilterEffectSubtype.FromTop, "fromTop"); 
		_subFilter.Add(FilterEffectSubtype.Horizontal, "horizontal"); 
		_subFilter.Add(FilterEffectSubtype.In, "in"); 
		_subFilter.Add(FilterEffectSubtype.InHorizontal, "inHorizontal"); 
		_subFilter.Add(FilterEffectSubtype.InVertical, "inVertical"); 
		_subFilter.Add(FilterEffectSubtype.Left, "left"); 
		_subFilter.Add(FilterEffectSubtype.Out, "out"); 
		_subFilter.Add(FilterEffectSubtype.OutHorizontal, "outHorizontal"); 
		_subFilter.Add(FilterEffectSubtype.OutVertical, "outVertical"); 
		_subFilter.Add(FilterEffectSubtype.Right, "right"); 
		_subFilter.Add(FilterEffectSubtype.Spokes1, "spokes1"); 
		_subFilter.Add(FilterEffectSubtype.Spokes2, "spokes2"); 
		_subFilter.Add(FilterEffectSubtype.Spokes3, "spokes3"); 
		_subFilter.Add(FilterEffectSubtype.Spokes4, "spokes4"); 
		_subFilter.Add(FilterEffectSubtype.Spokes8, "spokes8"); 
		_subFilter.Add(FilterEffectSubtype.Up, "up"); 
		_subFilter.Add(FilterEffectSubtype.UpLeft, "upLeft"); 
		_subFilter.Add(FilterEffectSubtype.UpRight, "upRight"); 
		_subFilter.Add(FilterEffectSubtype.Vertical, "vertical"); 
    }
    

    public static void LoadFilterEffect(AnimationFilterEffect effect, FilterEffectData filterEffect)
    {
        OpenXmlProps xmlData = effect.OpenXmlDataProps;
        // Reveal takes the stored number by direct cast.
        effect.Reveal = (FilterRevealType)filterEffect.evn();
        xmlData.Content(filterEffect.evp());
        // Type and subtype are both parsed from the one filter string: "wipe(down)" gives Wipe and
        // Down, while "fade" gives Fade and None.
        effect.Type = ReadFilterEffectType(filterEffect.evo());
        effect.Subtype = ReadFilterEffectSubtype(filterEffect.evo());
    }

    public static void SaveFilterEffect(AnimationFilterEffect effect, ChoiceContainer.ChangeHandler act, ref EffectHandle effectAct)
    {
        string filter = "";
        OpenXmlProps xmlData = effect.OpenXmlDataProps;
        FilterEffectData ae = (FilterEffectData)(act("").sof());
        // The handle of the new data object goes back to the caller through the ref parameter
        // before any field is written.
        effectAct = ae.evq();
        ae.__n4ec9599fc203d176a301536c((SignedLevel)(sbyte)effect.Reveal);
        ae.evj(xmlData.Content());
        filter = "";
        // Subtype None writes the bare type name, so Fade gives "fade", while Wipe with Down gives
        // "wipe(down)"; both Read methods parse this shape back. A type or subtype missing from
        // the tables makes the indexer throw KeyNotFoundException.
        if (effect.Subtype != FilterEffectSubtype.None)
        {
            filter = _filter[effect.Type] + '(' + _subFilter[effect.Subtype] + ')';
        }
        else
        {
            filter = _filter[effect.Type]; 
        }
        
        ae.__n4ec9599fc203d176a301536c(filter);
    }
	/// <summary>
	/// Read FilterEffectType
	/// </summary>
	private static FilterEffectType ReadFilterEffectType(string key)
	{
		// Text before any '(' is matched exactly, case included, and a null string gives None.
		// Text not in the table gives index -1, which makes the Keys indexer throw
		// ArgumentOutOfRangeException.
		if (key != null) {
			string sTrim = key.Trim();
			int index = sTrim.IndexOf('(');
			if (index != -1) {
				sTrim = sTrim.Substring(0, index);
				return _filter.Keys[_filter.IndexOfValue(sTrim)];
			}
			return _filter.Keys[_filter.IndexOfValue(sTrim)];
		}
		return FilterEffectType.None;
	}

	/// <summary>
	/// Read FilterEffectSubtype
	/// </summary>
	private static FilterEffectSubtype ReadFilterEffectSubtype(string key)
	{
		if (key != null)
		{
			string sTrim = key.Trim();
			// The subtype is the text between the first '(' and the first ')'. For "wipe(down)",
			// indexOne is 4 and indexTwo is 9, so Substring(5, 4) yields "down". A ')' must follow
			// the '('.
			int indexOne = sTrim.IndexOf('(');
			if (indexOne != -1)
			{
				int indexTwo = sTrim.IndexOf(')');
				sTrim = sTrim.Substring((indexOne + 1), indexTwo - indexOne - 1);
				return _subFilter.Keys[_subFilter.IndexOfValue(sTrim)];
			}
			// A filter string with no parentheses carries no subtype.
			return FilterEffectSubtype.None;
		}
		return FilterEffectSubtype.None;
	}
}
