/*
 * Draws a conditional-format icon for one cell. It evaluates each condition's threshold and picks
 * an icon index by scanning the conditions from last to first. It then loads that icon's picture
 * from a shared archive and positions it in the plot area. The archive and the picture cache are
 * static, so every instance shares them, and the first construction creates both. BuildGraphics is
 * the entry point: it returns null when no icon applies and an empty layer when the chosen entry
 * has no picture.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal class ChartItemRenderer : RendererBase {
	private static ConvertOptions imageArchive;
	private static Hashtable imageCache;
	private SeriesSource source;
	private ColorMap colorMap;
	private Cell2 cell;
	private CellRange3 cellRange;

	public ChartItemRenderer(SeriesSource chart, ColorMap calcEngine, Cell2 serie, CellRange3 builder) {
		if (imageArchive == null) {
			imageArchive = ConvertOptions.Open(ByteConverter.Decode(""));
			imageCache = new Hashtable();
		}

		this.source = chart;
		this.colorMap = calcEngine;
		this.cell = serie;
		this.cellRange = builder;
	}

	private Picture2 GetIconPicture(ShapeKind iconSet, int iconIndex) {
		// The same string serves as the cache key and as the archive entry name, joining the icon
		// set's hex form and the index, each followed by "20".
		string key = HexFormatter.hex(iconSet) + "20" + iconIndex + "20";
		Picture2 picture = (Picture2)imageCache[key];
		lock (imageCache) {
			if (picture == null) {
				ImageEntry entry = imageArchive.GetEntry(key);
				BinaryReader reader = new BinaryReader(imageArchive.OpenEntry(entry));
				byte[] data = new byte[(int)entry.Length()];
				reader.Read(data, 0, data.Length);
				MemoryStream stream = new MemoryStream(data);
				// Each icon is stored as a 12 by 12 picture at the origin; BuildGraphics scales
				// and moves it afterwards.
				picture = Picture2.FromStream(new PointF(0f, 0f), new SizeF(12f, 12f), stream);
				imageCache[key] = picture;
			}
		}

		return picture;
	}

	private int FindIconIndex() {
		// Holds one entry per condition, with null where a condition has no value, so the indexes
		// line up with Conditions().
		ArrayList thresholds = new ArrayList();
		try {
			foreach (IconCriterion operand in this.source.Conditions()) {
				if (operand.Value() == null) {
					thresholds.Add(null);
					continue;
				}

				thresholds.Add(RendererBase.EvaluateThreshold(this.cell, operand, this.cellRange, this.colorMap));
			}

			// Scanning downward returns the highest condition the value passes; with conditions at
			// index 1 (>=33) and index 2 (>=67) and a value of 50, index 2 fails and 1 is
			// returned. If none passes, the result is 0.
			for (int index = this.source.Conditions().Count - 1; index >= 0; index--) {
				IconCriterion condition = this.source.Conditions().GetAt(index);
				if (thresholds[index] == null) {
					continue;
				}
				double threshold = (double)thresholds[index];
				// Error or text values give -1, but only once a non-null threshold is reached.
				if (this.cell.ValueType() == AxisKind.Error || this.cell.ValueType() == AxisKind.Text) {
					return -1;
				}

				if (condition.IsGreaterOrEqual()) {
					if (this.cell.NumericValue() >= threshold) {
						return index;
					}
				} else if (this.cell.NumericValue() > threshold) {
					return index;
				}
			}
		} catch {
			return -1;
		}

		return 0;
	}

	public override ColorLayer BuildGraphics(RectangleF plotArea, double[] dataValues, AlignmentKind align) {
		int count = this.source.Conditions().Count;
		int index = this.FindIconIndex();
		if (index == -1) {
			return null;
		}

		if (this.source.IsReversed()) {
			// Reversed sets mirror the index; with 3 conditions, index 0 becomes 2.
			index = count - 1 - index;
		}

		Picture2 picture;
		// Built-in sets use the index directly, while custom sets take the set and index from the
		// custom icon at that position; a NoIcons entry yields no picture.
		if (this.source.IconSetType() != ShapeKind.Custom) {
			picture = this.GetIconPicture(this.source.IconSetType(), index);
		} else if (this.source.CustomIcons().GetAt(index).IconSetType() != ShapeKind.NoIcons) {
			picture = this.GetIconPicture(this.source.CustomIcons().GetAt(index).IconSetType(), this.source.CustomIcons().GetAt(index).IconIndex());
		} else {
			picture = null;
		}

		ColorLayer result = new ColorLayer();
		ColorLayer iconLayer = new ColorLayer();
		if (picture == null) {
			return result;
		}

		((DrawingContainer)iconLayer).Add((DrawingElement)picture);
		// The smaller of the first two data values scales both axes, so the icon stays square.
		float scale = (float)Math.Min(dataValues[0], dataValues[1]);
		float top;
		float left = plotArea.Left;
		if (align == AlignmentKind.Center) {
			// Centering puts the icon's midpoint (6 × scale) at mid-height; with top 0, bottom 40
			// and scale 1, top is 14. The default case places it 12 × scale + 1 above the bottom.
			top = (plotArea.Top + plotArea.Bottom) / 2f - 6f * scale;
		} else if (align == AlignmentKind.Top) {
			top = plotArea.Top;
		} else {
			top = plotArea.Bottom - 12f * scale - 1f;
		}

		// Without a displayed value the icon is centered horizontally; otherwise it sits at the
		// left edge.
		if (!this.source.ShowValue()) {
			left = plotArea.Left + plotArea.Width / 2f - 6f * scale;
		}

		iconLayer.Apply(new AffineMatrix(scale, 0f, 0f, scale, left, top));
		// The outer layer gets a shape built from the plot area and then holds the transformed
		// icon layer.
		result.Apply(CompositeShape.FromRectangle(plotArea));
		((DrawingContainer)result).Add((DrawingElement)iconLayer);
		return result;
	}

	public override bool HasLabels() {
		return this.source.ShowValue();
	}
}
