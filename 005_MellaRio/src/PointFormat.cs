/// <summary>
/// Formats a single point of a series: selection, label position, visibility, and a FontRecord
/// format that is built only when first needed. When a source index is set (-1 means none), the
/// format starts from a workbook font and takes a copy of the matching connector's label. Otherwise
/// it starts from the series surface and gets a new label while the point is visible. Changing
/// visibility adds the label to the format or removes it.
/// </summary>
internal class PointFormat
{
	private ChartSeries3 series;
	private bool selected;
	private FontRecord format;
	private int pointIndex;
	private LabelPosition position;
	private int sourceIndex = -1;
	private bool visible = true;

	internal PointFormat(ChartSeries3 series, int pointIndex)
	{
		this.series = series;
		this.pointIndex = pointIndex;
	}

	public bool GetSelected()
	{
		return selected;
	}

	public void SetSelected(bool value)
	{
		selected = value;
	}

	public FontRecord GetOrCreateFormat()
	{
		if (format == null)
		{
			format = new FontRecord(series.OwnerDocument().Workbook, null, true);
			format.SetSize(10);
			if (sourceIndex != -1)
			{
				// Indexes above 4 read one slot lower: sourceIndex 6 reads Fonts[5], while 3 reads
				// Fonts[3].
				FontRecord source = (FontRecord)series.OwnerDocument().Workbook.Fonts[sourceIndex > 4 ? sourceIndex - 1 : sourceIndex];
				format.CopyFrom(source);
				DataLabel4 label = series.OwnerDocument().FindConnectorById(sourceIndex);
				if (label != null)
				{
					// The connector's label is cloned into a new DataLabel4, so the format gets
					// its own label object.
					DataLabel4 copy = new DataLabel4(label.Chart, 0, false);
					copy.CopyFrom(label);
					format.SetLabel(copy);
				}
			}
			else
			{
				if (series.ExistingSurface() != null)
				{
					format.CopyFrom(series.BuildSurface());
				}
				// A label is attached only while the point is visible, and it is built from the
				// new format's own index.
				if (IsVisible())
				{
					format.SetLabel(new DataLabel4(series.OwnerDocument(), format.GetIndex(), true));
				}
			}
		}
		return format;
	}

	public virtual FontRecord ResolveFormat()
	{
		return GetOrCreateFormat();
	}

	internal FontRecord FindFormat()
	{
		// Reads the workbook font at the source index without building or caching a format.
		if (format == null && sourceIndex != -1)
		{
			return series.OwnerDocument().Workbook.GetFont(sourceIndex);
		}
		return format;
	}

	internal int GetSourceIndex()
	{
		return sourceIndex;
	}

	internal void SetSourceIndex(int value)
	{
		sourceIndex = value;
	}

	internal int GetPointIndex()
	{
		return pointIndex;
	}

	internal void SetPointIndex(int value)
	{
		pointIndex = value;
	}

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		// Setting the current value does nothing, so no label is added or removed.
		if (visible == value)
		{
			return;
		}
		// Showing restores a label only when a format already exists, while hiding builds the
		// format if needed so that its label can be cleared.
		if (value)
		{
			if (format != null)
			{
				format.SetLabel(new DataLabel4(series.OwnerDocument(), format.GetIndex(), true));
			}
		}
		else
		{
			GetOrCreateFormat().SetLabel(null);
		}
		visible = value;
	}

	internal void SetVisibleRaw(bool value)
	{
		visible = value;
	}

	public LabelPosition GetPosition()
	{
		return position;
	}

	public void SetPosition(LabelPosition value)
	{
		position = value;
	}

	public LabelPosition GetAlignment()
	{
		return position;
	}

	public void SetAlignment(LabelPosition value)
	{
		position = value;
	}

	internal void CopyFrom(PointFormat source)
	{
		visible = source.visible;
		position = source.position;
		// The copy never keeps the source index: a source with either a format or an index is
		// turned into this point's own FontRecord, and reading it through GetOrCreateFormat builds
		// the source's format if it had only an index.
		sourceIndex = -1;
		if (source.format == null && source.sourceIndex == -1)
		{
			format = null;
			return;
		}
		format = new FontRecord(series.OwnerDocument().Workbook, null, true);
		format.CopyFrom(source.GetOrCreateFormat());
		// The label is copied only when the source point is visible.
		if (source.GetOrCreateFormat().GetLabel() != null && source.visible)
		{
			DataLabel4 label = (DataLabel4)source.GetOrCreateFormat().GetLabel();
			DataLabel4 copy = new DataLabel4(series.OwnerDocument(), 0, false);
			copy.CopyFrom(label);
			format.SetLabel(copy);
		}
	}
}
