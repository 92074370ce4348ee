internal partial class MarkerCache : MarkerBase
{
	private System.Drawing.Image GetImage(MarkerItem item)
	{
		// A Hashtable indexer yields null for a missing key rather than throwing, so a first
		// lookup reaches the null branch.
		System.Drawing.Image image = (System.Drawing.Image)imageCache[item];
		lock (imageCache)
		{
			if (image == null)
			{
				imageCache[item] = image;
			}
		}
		return image;
	}

	private Glyph CreateGlyph(MarkerItem item, int index)
	{
		System.Drawing.Image image = GetImage(item);
		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16);
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		// The 16 by 16 bitmap is encoded as PNG into the stream, and the glyph is built from that
		// stream at the origin with a 12 by 12 size.
		bitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
		return Glyph.FromStream(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), memoryStream);
	}

	private int FindIndex()
	{
		try
		{
			// Both lists are filled in token order, so a token and its evaluated value (or null
			// when the token has no value) share an index.
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
			System.Collections.ArrayList records = new System.Collections.ArrayList();
			foreach (Token item in source.GetTokens())
			{
				records.Add(item);
				if (item.GetValue() != null)
				{
					object value = MarkerBase.Evaluate(expression, item, layoutEngine, imageLoader);
					arrayList.Add(value);
				}
				else
				{
					arrayList.Add(null);
				}
			}
			double num = 0.0;
			int num2 = source.GetTokens().Count - 1;
			// Walks from the last token to the first; with non-inclusive values 10, 20, 30 and a
			// number of 25, index 2 fails and index 1 is returned.
			for (; num2 >= 0; num2--)
			{
				Token token = (Token)records[num2];
				// A token that produced no value is skipped.
				if (arrayList[num2] == null)
				{
					continue;
				}
				// The evaluated value must be a boxed double, and any other type throws here and
				// ends in the catch.
				num = (double)arrayList[num2];
				if (expression.GetStatus() == Status.Error || expression.GetStatus() == Status.Invalid)
				{
					return -1;
				}
				if (token.IsInclusive() ? expression.GetNumber() >= num : expression.GetNumber() > num)
				{
					return num2;
				}
			}
			// No token's threshold was met, so the first index is used.
			return 0;
		}
		catch
		{
			// Any failure, including a bad cast above, reports -1, which makes CreateGraphic
			// return null.
			return -1;
		}
	}

	public override GraphicsState CreateGraphic(System.Drawing.RectangleF bounds, double[] scales, Alignment alignment)
	{
		int count = source.GetTokens().Count;
		int index = FindIndex();
		if (index == -1)
		{
			return null;
		}
		if (!source.IsReverseOrder())
		{
			// Unless the source is in reverse order, the index is mirrored: with 5 tokens, index 1
			// becomes 3.
			index = count - 1 - index;
		}
		Glyph result = null;
		if (source.GetMarkerItem() != MarkerItem.Mixed)
		{
			result = CreateGlyph(source.GetMarkerItem(), index);
		}
		else if (source.GetItems().GetAt(index).GetMarkerItem() != MarkerItem.None)
		{
			// For a mixed source, the chosen item's own marker item is written back to the source
			// before the glyph is built.
			source.SetMarkerItem(source.GetItems().GetAt(index).GetMarkerItem());
			result = CreateGlyph(source.GetMarkerItem(), index);
		}
		GraphicsState state = new GraphicsState();
		GraphicsState inner = new GraphicsState();
		if (result == null)
		{
			// With no glyph, an empty state is returned without a clip.
			return state;
		}
		inner.Add(result);
		// The smaller of the two scales is used on both axes so the glyph keeps its shape.
		float scale = (float)System.Math.Min(scales[0], scales[1]);
		float top;
		float left = bounds.Left;
		if (alignment == Alignment.Middle)
		{
			// The glyph is 12 units tall, so subtracting 6 times the scale centres it: top 0,
			// bottom 40 and scale 2 give 20 - 12 = 8.
			top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
		}
		else if (alignment != Alignment.Top)
		{
			// Any alignment other than Middle or Top places the glyph at the bottom with a 1 unit
			// margin.
			top = bounds.Bottom - 12f * scale - 1f;
		}
		else
		{
			top = bounds.Top;
		}
		if (!source.IsLeftAligned())
		{
			left = bounds.Left + bounds.Width / 2f - 6f * scale;
		}
		// Scales the glyph and then moves it to the computed left and top corner, while the outer
		// state clips it to the bounds.
		inner.SetTransform(new Transform(scale, 0f, 0f, scale, left, top));
		state.SetClip(Bounds.FromRectangle(bounds));
		state.Add(inner);
		return state;
	}

	public override bool IsLeftAligned()
	{
		return source.IsLeftAligned();
	}

	public MarkerCache(MarkerSource source, ImageLoader imageLoader, Expression expression, LayoutEngine layoutEngine)
	{
		if (defaultImages == null)
		{
			imageCache = new System.Collections.Hashtable();
		}
		this.source = source;
		this.imageLoader = imageLoader;
		this.expression = expression;
		this.layoutEngine = layoutEngine;
	}

	static MarkerCache()
	{
	}
}
