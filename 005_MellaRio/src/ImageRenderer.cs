internal partial class ImageRenderer : RenderBase {
    public ImageRenderer(RenderContext context, RenderOptions options, CellRecord2 cell, CellRange2 range)
	{
		// The ajuy and ajuz fields are created only while ajuy is still null, so values already
		// set are kept and reused by later constructions instead of being replaced.
		if (ajuy == null)
		{
			ajuy = CacheFactory.fdd(StringEncoder.ayay(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6)));
			ajuz = new System.Collections.Hashtable();
		}
		ajuu = context;
		ajuv = options;
		ajuw = cell;
		ajux = range;
	}

	private CachedImage LoadIcon(BorderKind kind, int index)
	{
		// The key is the formatted kind, a separator, the index and the separator again, so each
		// kind and index pair always maps to the same entry in ajuz.
		string key = string.Concat(new object[]
		{
			FieldKeyFormatter.gew(kind),
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16),
			index,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)
		});
		// A hit in ajuz returns the stored image without reading ajuy; on a miss the entry's bytes
		// are read, wrapped in a stream and the resulting image is stored under the key.
		CachedImage icon = (CachedImage)ajuz[key];
		lock (ajuz)
		{
			if (icon == null)
			{
				CacheEntry entry = ajuy.ffd(key);
				System.IO.BinaryReader reader = new System.IO.BinaryReader(ajuy.fek(entry));
				byte[] bytes = new byte[(int)entry.fiu()];
				reader.Read(bytes, 0, bytes.Length);
				System.IO.MemoryStream stream = new System.IO.MemoryStream(bytes);
				// The image is placed at the origin with a 12 by 12 size, and DrawLabels relies on
				// that size when it offsets by 6 and 12 times the scale factor.
				icon = CachedImage.__nd6d824abba4afde81129c71d(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), stream);
				ajuz[key] = icon;
			}
		}
		return icon;
	}

	/// <summary>
	/// Scans the items from last to first and returns the first index whose value the cell's sev()
	/// reaches, using &gt;= when inn() is true and &gt; otherwise. Example: values 0, 33, 67 with
	/// sev() 50 and inn() true skip 2 and return 1. It returns 0 when nothing matches, and -1 for
	/// Error or Blank cells or on any exception.
	/// </summary>
	private int FindIconIndex()
	{
		System.Collections.ArrayList values = new System.Collections.ArrayList();
		try
		{
			foreach (ItemRecord item in ajuu.mwl())
			{
				if (item.inl() != null)
				{
					values.Add(RenderBase.__n5feceb66ffc86f38d952786c(ajuw, item, ajux, ajuv));
				}
			}
			for (int index = ajuu.mwl().Count - 1; index >= 0; index--)
			{
				ItemRecord threshold = ajuu.mwl().arka(index);
				double value = (double)values[index];
				// This check runs inside the loop, so with no items the method returns 0 even for
				// an Error or Blank cell.
				if (ajuw.sej() == CellKind3.Error || ajuw.sej() == CellKind3.Blank)
				{
					return -1;
				}
				if (threshold.inn())
				{
					if (ajuw.sev() >= value)
					{
						return index;
					}
				}
				else if (ajuw.sev() > value)
				{
					return index;
				}
			}
			return 0;
		}
		catch
		{
			return -1;
		}
	}

	public override DrawingGroup DrawLabels(System.Drawing.RectangleF bounds, double[] scale, AlignMode align)
	{
		int count = ajuu.mwl().Count;
		int index = FindIconIndex();
		if (index == -1)
		{
			return null;
		}
		if (ajuu.mwp())
		{
			// When mwp() is true the order is reversed: with 3 items, index 0 becomes 2.
			index = count - 1 - index;
		}
		CachedImage icon = null;
		// Custom mode looks up the per-index entry in mwk() and uses its own kind and imw() index,
		// skipping entries marked NoIcons.
		if (ajuu.mwm() != BorderKind.Custom)
		{
			icon = LoadIcon(ajuu.mwm(), index);
		}
		else if (ajuu.mwk().ayfu(index).imx() != BorderKind.NoIcons)
		{
			icon = LoadIcon(ajuu.mwk().ayfu(index).imx(), ajuu.mwk().ayfu(index).imw());
		}
		DrawingGroup group = new DrawingGroup();
		DrawingGroup iconGroup = new DrawingGroup();
		if (icon == null)
		{
			// Without an icon an empty group is returned; null is returned only when no index was
			// found.
			return group;
		}
		((IDrawableContainer)iconGroup).__n29db0c6782dbd5000559ef4d(icon);
		// The smaller of the two scales is used for both axes so the icon stays square.
		float factor = (float)System.Math.Min(scale[0], scale[1]);
		float top;
		float left = bounds.Left;
		if (align == AlignMode.Center)
		{
			// The scaled icon is 12 times factor tall, so this centres it: bounds 0 to 40 with
			// factor 2 give 20 minus 12, which is 8.
			top = (bounds.Top + bounds.Bottom) / 2f - 6f * factor;
		}
		else if (align != AlignMode.Top)
		{
			// Any alignment other than Center or Top places the icon at the bottom, 1 unit above
			// the edge.
			top = bounds.Bottom - 12f * factor - 1f;
		}
		else
		{
			top = bounds.Top;
		}
		// When mwo() is false the icon is centred horizontally; otherwise it stays at the left
		// edge.
		if (!ajuu.mwo())
		{
			left = bounds.Left + bounds.Width / 2f - 6f * factor;
		}
		iconGroup.__nd6d824abba4afde81129c71d(new AffineMatrix(factor, 0f, 0f, factor, left, top));
		group.__nd6d824abba4afde81129c71d(BoundsHelper.__n8c1f1046219ddd216a023f79(bounds));
		((IDrawableContainer)group).__n29db0c6782dbd5000559ef4d(iconGroup);
		return group;
	}

	public override bool HasPendingItems()
	{
		return ajuu.mwo();
	}
}
