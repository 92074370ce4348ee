/// <summary>
/// Holds fourteen string attributes of a presentation XML element. LoadAttributes reads them in one
/// pass under a namespace chosen by the constructor, and each one is exposed through a get/set
/// pair. The setters change only these fields; this class itself never writes them back to an
/// element.
/// </summary>
internal class StyleAttributes
{
	/// <summary>
	/// The fields are protected, so subclasses can read and change them directly without going
	/// through the accessors.
	/// </summary>
	protected string Alias;

	protected string Target;

	protected string Source;

	protected string Origin;

	protected string Anchor;

	protected string Pattern;

	protected string Scheme;

	protected string Mode;

	protected string Unit;

	protected string Format;

	protected string Tag;

	protected string Kind;

	protected string Reference;

	protected string Holder;

	/// <summary>
	/// Set once by each constructor, the two of which use different key strings. Every lookup in
	/// LoadAttributes uses it.
	/// </summary>
	private string namespaceUri;

	/// <summary>
	/// All fourteen fields stay null here until they are set or loaded.
	/// </summary>
	public StyleAttributes()
	{
		namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
	}

	public StyleAttributes(PresentationXmlElement2 element)
	{
		// The namespace is assigned before loading because LoadAttributes reads it. A null element
		// leaves every field null rather than empty.
		namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
		if (element != null)
		{
			LoadAttributes(element);
		}
	}

	/// <summary>
	/// Any attribute that is absent becomes "", not null. Calling this again reloads every field
	/// and overwrites values changed through the setters.
	/// </summary>
	internal void LoadAttributes(PresentationXmlElement2 element)
	{
		Alias = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Target = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Source = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Origin = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Anchor = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Pattern = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Scheme = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Mode = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Unit = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Format = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Tag = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Kind = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Reference = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
		Holder = element.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), namespaceUri, "");
	}

	/// <summary>
	/// These accessors read or write the field directly with no validation, so null is stored as
	/// given.
	/// </summary>
	public string GetAlias()
	{
		return Alias;
	}

	public void SetAlias(string value)
	{
		Alias = value;
	}

	public string GetTarget()
	{
		return Target;
	}

	public void SetTarget(string value)
	{
		Target = value;
	}

	public string GetSource()
	{
		return Source;
	}

	public void SetSource(string value)
	{
		Source = value;
	}

	public string GetOrigin()
	{
		return Origin;
	}

	public void SetOrigin(string value)
	{
		Origin = value;
	}

	public string GetAnchor()
	{
		return Anchor;
	}

	public void SetAnchor(string value)
	{
		Anchor = value;
	}

	public string GetPattern()
	{
		return Pattern;
	}

	public void SetPattern(string value)
	{
		Pattern = value;
	}

	public string GetScheme()
	{
		return Scheme;
	}

	public void SetScheme(string value)
	{
		Scheme = value;
	}

	public string GetMode()
	{
		return Mode;
	}

	public void SetMode(string value)
	{
		Mode = value;
	}

	public string GetUnit()
	{
		return Unit;
	}

	public void SetUnit(string value)
	{
		Unit = value;
	}

	public string GetFormat()
	{
		return Format;
	}

	public void SetFormat(string value)
	{
		Format = value;
	}

	public string GetTag()
	{
		return Tag;
	}

	public void SetTag(string value)
	{
		Tag = value;
	}

	public string GetKind()
	{
		return Kind;
	}

	public void SetKind(string value)
	{
		Kind = value;
	}

	public string GetReference()
	{
		return Reference;
	}

	public void SetReference(string value)
	{
		Reference = value;
	}

	public string GetHolder()
	{
		return Holder;
	}

	public void SetHolder(string value)
	{
		Holder = value;
	}
}
