/*
 * A notes master slide that holds a theme in uzl and a colour mapping in uzm. Construction points
 * the shared SlideDocument.ho() at the static name lookup uzn and builds the mapping from the
 * part. After loading, the first entry returned by FindAll is resolved to a cached resource whose
 * Tag holds the theme, so a resource already seen reuses one MasterTheme. Before saving, a present
 * theme is prepared with accd and recorded by its part name. Without a theme, all entries of that
 * name are removed.
 */
#pragma warning disable CS1591

/// <summary>
/// Represents a note master slide.
/// </summary>
internal partial class NoteMasterSlide : Spire.Presentation.ActiveSlide, Spire.Presentation.INoteMasterSlide
{
	internal NoteMasterSlide(PresentationContext context, PartKind part, SlideRegistry registry): base(context, ((XmlElementBase)part), registry)
	{
		Initialize(part);
	}

	/// <summary>
	/// Gets the slides theme.
	/// </summary>
	public override Spire.Presentation.Theme Theme
	{
		get
		{
			// Stays null until PptxAfterLoad finds an entry.
			return this.uzl;
		}
	}

	private void Initialize(PartKind part)
	{
		SlideDocument.ho().ExcludedNames = uzn;
		this.uzm = new ColorScheme2(((ElementNode)part));
	}

	internal override void PptxAfterLoad(SlideRegistry registry)
	{
		base.PptxAfterLoad( registry);
		AnimationItem[] items = SlideDocument.ho().FindAll( Spire.Presentation.Collections.AnimationEffectCollection.b(null, 10));
		// With no entries, the theme is left unchanged.
		if (items.Length > 0)
		{
			CachedResource resource = SlideDocument.hb.FindPart(items[0].hwv());
			if (resource.Tag != null)
			{
				// A Tag set by an earlier load is reused instead of building a second MasterTheme.
				this.uzl = ((Spire.Presentation.MasterTheme)resource.Tag);
			}
			else
			{
				this.uzl = new Spire.Presentation.MasterTheme(Parent, resource.Info);
				resource.Tag = uzl;
			}
		}
	}

	internal override void PresentationBeforeSave(PropertyBag properties)
	{
		string name = Spire.Presentation.Collections.AnimationEffectCollection.b(null, 1);
		base.PresentationBeforeSave(properties);
		if (uzl != null)
		{
			this.uzl.accd();
			SlideDocument.ho().LocateEntry(name, this.uzl.PartName, Spire.Presentation.TriState.Null);
			return;
		}
		SlideDocument.ho().RemoveAllNamed(name);
	}

	public override Spire.Presentation.SlideColorScheme SlideColorScheme
	{
		set
		{
			// Both uzl and value are dereferenced, so this needs a loaded theme and a non-null
			// value.
			uzl.ColorScheme.abiu(value.ColorScheme);
			uzm.CopyFrom(value.ColorMapping);
		}
	}

	static NoteMasterSlide()
	{
		// The lookup is built once per type and assigned to ExcludedNames in every instance's
		// Initialize.
		NoteMasterSlide.uzn = XmlEntryCollection.BuildLookup(new System.String[]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5),
			Spire.Presentation.Collections.AnimationEffectCollection.b(null, 5)
		});
	}
}

#pragma warning restore CS1591
