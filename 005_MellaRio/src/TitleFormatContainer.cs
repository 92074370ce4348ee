/// <summary>
/// Lazily owns three format objects for a chart element: an Annotation, a FillFormat2 body and an
/// EffectFormat fill, each bound to the chart and this container. The public accessors create them
/// on first use, while the Existing accessors return them without creating anything. CopyFrom
/// copies only the objects the source has, and leaves alone any that the source lacks.
/// </summary>
internal class TitleFormatContainer
{
	private Annotation format;

	private FillFormat2 body;

	private ChartModel2 chart;

	private EffectFormat fill;

	public FillFormat2 Body()
	{
		if (body == null)
		{
			body = new FillFormat2(chart, this);
		}
		return body;
	}

	internal FillFormat2 ExistingBody()
	{
		return body;
	}

	internal Annotation ExistingFormat()
	{
		return format;
	}

	public Annotation Format()
	{
		if (format == null)
		{
			format = new Annotation(chart, this);
		}
		return format;
	}

	internal void CopyFrom(TitleFormatContainer source)
	{
		if (source.format != null)
		{
			if (format == null)
			{
				format = new Annotation(chart, this);
			}
			format.method_18(source.format);
		}
		if (source.body != null)
		{
			if (body == null)
			{
				body = new FillFormat2(chart, this);
			}
			body.CopyFrom(source.body);
		}
		if (source.fill != null)
		{
			// Unlike format and body, fill is always recreated before copying instead of reusing
			// an existing instance.
			fill = new EffectFormat(chart, this, EffectType.const_9);
			fill.method_11(source.fill);
		}
	}

	internal EffectFormat Fill()
	{
		if (fill == null)
		{
			fill = new EffectFormat(chart, this, EffectType.const_9);
		}
		return fill;
	}

	internal TitleFormatContainer(ChartModel2 owner)
	{
		chart = owner;
	}
}
