/// <summary>
/// Picks one item from the sheet's ordered list by testing the evaluator's current value against
/// each item's threshold, then places a 12-unit image for it inside the given bounds. ArrangeLayout
/// calls FindIconIndex, may mirror the chosen position, builds the image through CreateIcon, then
/// scales and places it by alignment and the sheet's mvc flag.
/// </summary>
internal class IconCacheRenderer : RenderBase {
	private SheetModel sheet = null;
	private StyleSet styles = null;
	private Evaluator evaluator = null;
	private ColorPalette palette = null;
	private System.Collections.Hashtable sharedCache = null;
	private System.Collections.Hashtable iconCache = null;

	public IconCacheRenderer(SheetModel sheetModel, StyleSet styleSet, Evaluator valueEvaluator, ColorPalette colorPalette) {
		if (sharedCache == null) {
			iconCache = new System.Collections.Hashtable();
		}
		sheet = sheetModel;
		styles = styleSet;
		evaluator = valueEvaluator;
		palette = colorPalette;
	}

	private System.Drawing.Image GetCachedIcon(ItemKind kind) {
		System.Drawing.Image icon = (System.Drawing.Image)iconCache[kind];
		lock (iconCache) {
			if (icon == null) {
				iconCache[kind] = icon;
			}
		}
		return icon;
	}

	/// <summary>
	/// Encodes a new 16 by 16 bitmap as PNG into a memory stream and wraps that stream as a 12 by
	/// 12 element at the origin.
	/// </summary>
	private ImageElement CreateIcon(ItemKind kind, int index) {
		GetCachedIcon(kind);
		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(16, 16);
		System.IO.MemoryStream stream = new System.IO.MemoryStream();
		bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
		ImageElement element = ImageElement.__nd6d824abba4afde81129c71d(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), stream);
		return element;
	}

	/// <summary>
	/// Returns the highest item position whose threshold the value clears, 0 when none does, and -1
	/// when an Error or Blank mode is seen or any step throws.
	/// </summary>
	private int FindIconIndex() {
		System.Collections.ArrayList thresholds = new System.Collections.ArrayList();
		System.Collections.ArrayList records = new System.Collections.ArrayList();
		try {
			System.Collections.IEnumerator items = sheet.muz().GetEnumerator();
			try {
				while (items.MoveNext()) {
					ItemRecord item = (ItemRecord)items.Current;
					records.Add(item);
					if (item.ilz() != null) {
						object threshold = RenderBase.__n5feceb66ffc86f38d952786c(evaluator, item, palette, styles);
						thresholds.Add(threshold);
					}
				}
			} finally {
				System.IDisposable disposable = items as System.IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			// Second pass walks down from the last index: for thresholds 0, 33, 67 and value 50,
			// index 2 fails 50 > 67 and index 1 passes 50 > 33, so 1 is returned.
			int index = sheet.muz().Count - 1;
			System.Collections.IEnumerator entries = sheet.muz().GetEnumerator();
			try {
				while (entries.MoveNext()) {
					ItemRecord entry = (ItemRecord)records[index];
					// The unboxing cast needs a boxed double; anything else throws and the catch
					// turns it into -1.
					double limit = (double)thresholds[index];
					if (evaluator.scv() == ContextMode.Error || evaluator.scv() == ContextMode.Blank) {
						return -1;
					}
					// With imb() set the limit is inclusive, so a value equal to it selects this
					// item.
					if (entry.imb()) {
						if (evaluator.sdg() >= limit) {
							return index;
						}
					} else if (evaluator.sdg() > limit) {
						return index;
					}
					index--;
				}
			} finally {
				System.IDisposable disposable = entries as System.IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
		} catch {
			return -1;
		}
		return 0;
	}

	public override DrawingGroup ArrangeLayout(System.Drawing.RectangleF bounds, double[] scales, AlignmentMode alignment) {
		int count = sheet.muz().Count;
		int index = FindIconIndex();
		if (index == -1) {
			return null;
		}
		// Without mvd the position is mirrored: with 3 items, index 0 becomes 2.
		if (!sheet.mvd()) {
			index = count - 1 - index;
		}
		ImageElement icon = null;
		if (sheet.mva() != ItemKind.None) {
			icon = CreateIcon(sheet.mva(), index);
		} else if (sheet.muy().aydx(index).ill() != ItemKind.NoIcon) {
			sheet.muz(sheet.muy().aydx(index).ill());
			icon = CreateIcon(sheet.mva(), index);
		}
		DrawingGroup group = new DrawingGroup();
		DrawingGroup icons = new DrawingGroup();
		if (icon != null) {
			icons.__n29db0c6782dbd5000559ef4d(icon);
			float scale = (float)System.Math.Min(scales[0], scales[1]);
			float top;
			float left = bounds.Left;
			if (alignment == AlignmentMode.Center) {
				// Six is half the 12-unit icon, so bounds 0 to 40 at scale 2 give top 20 - 12 = 8.
				top = (bounds.Top + bounds.Bottom) / 2f - 6f * scale;
			} else if (alignment == AlignmentMode.Top) {
				top = bounds.Top;
			} else {
				// Any other alignment sits at the bottom with a one-unit gap.
				top = bounds.Bottom - 12f * scale - 1f;
			}
			if (!sheet.mvc()) {
				left = bounds.Left + bounds.Width / 2f - 6f * scale;
			}
			icons.__nd6d824abba4afde81129c71d(new TransformMatrix(scale, 0f, 0f, scale, left, top));
			group.__nd6d824abba4afde81129c71d(RectangleHelper.__n8c1f1046219ddd216a023f79(bounds));
			group.__n29db0c6782dbd5000559ef4d(icons);
		}
		// With no icon the group comes back empty, not null.
		return group;
	}

	public override bool CanEdit() {
		return sheet.mvc();
	}

	static IconCacheRenderer() {
	}
}
