/// <summary>
/// Lazily creates and caches one outline, stroke and mask layer, each built with the shared host
/// and this set as its owner. The Peek methods return the cached outline or stroke, or null,
/// without creating one. CopyFrom hands each layer that the other set holds to this set's matching
/// layer, and builds a new mask before copying into it.
/// </summary>
internal class LayerSet
{
	private OutlineLayer _outline;

	private StrokeLayer _stroke;

	private ChartHost _host;

	private MaskLayer _mask;

	internal LayerSet(ChartHost host)
	{
		_host = host;
	}

	public StrokeLayer Stroke()
	{
		if (_stroke == null)
		{
			_stroke = new StrokeLayer(_host, this);
		}
		return _stroke;
	}

	internal StrokeLayer PeekStroke()
	{
		return _stroke;
	}

	internal OutlineLayer PeekOutline()
	{
		return _outline;
	}

	public OutlineLayer Outline()
	{
		if (_outline == null)
		{
			_outline = new OutlineLayer(_host, this);
		}
		return _outline;
	}

	internal void CopyFrom(LayerSet other)
	{
		if (other._outline != null)
		{
			_outline.aakz(other._outline);
		}
		if (other._stroke != null)
		{
			_stroke.gbk(other._stroke);
		}
		if (other._mask != null)
		{
			_mask = new MaskLayer(_host, (object)this, LayerKind.Mask);
			_mask.abpw(other._mask);
		}
	}

	internal MaskLayer Mask()
	{
		if (_mask == null)
		{
			_mask = new MaskLayer(_host, (object)this, LayerKind.Mask);
		}
		return _mask;
	}
}
