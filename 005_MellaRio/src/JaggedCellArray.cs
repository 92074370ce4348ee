/// <summary>
/// Holds an array constant of formula expressions, and draws a conditional-format icon inside a
/// rectangle. JaggedCellArray stores rows of expressions. It returns its top-left cell, treats
/// reads outside a row as EmptyValue.tea, writes brace-delimited text and compares row by row.
/// ShapeRenderer turns a sheet value into a rule index by comparing it with thresholds computed
/// from the store's rules. It maps that index to an icon, loaded from resources and kept in a
/// static Hashtable cache, and places the 12-unit icon scaled by the smaller of two factors. The
/// first ShapeRenderer constructor creates the resource loader and the cache, and every instance
/// shares them.
/// </summary>
internal class JaggedCellArray : FormulaToken2 {
	private Expression[][] cells;

	public JaggedCellArray(Expression[][] cells) {
		this.cells = cells;
	}

	public Expression[][] Cells {
		get { return cells; }
	}

	public override TokenKind GetKind() {
		return TokenKind.Array;
	}

	public override object AsObject {
		get { return cells; }
	}

	public override ReferenceKind GetKindFor(EvalContext context) {
		return ReferenceKind.Array;
	}

	public override byte __n5feceb66ffc86f38d952786c() {
		return 32;
	}

	/// <summary>
	/// Requires a first row with at least one element.
	/// </summary>
	public override Expression __nef2d127de37b942baad06145(EvalContext context) {
		return cells[0][0];
	}

	public override CellReader __n5feceb66ffc86f38d952786c(EvalContext context, ReferenceKind kind) {
		return new ArrayReader(cells);
	}

	/// <summary>
	/// A row past the end, a null row or a row too short for the column reads as EmptyValue.tea, so
	/// ragged rows behave as if padded.
	/// </summary>
	public override Expression __n5feceb66ffc86f38d952786c(int row, int column, EvalContext context) {
		if (row < cells.Length && cells[row] != null && column < cells[row].Length)
			return cells[row][column];
		return EmptyValue.tea;
	}

	/// <summary>
	/// For rows [1,2] and [3,4] this writes {1,2;3,4} by default and {1;2|3;4} in Localized mode.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c(System.Text.StringBuilder builder, EvalContext context) {
		builder.Append('{');
		if (cells != null) {
			char rowSeparator = ';';
			char columnSeparator = ',';
			if (context != null && context.gvu() == ContextMode.Localized) {
				rowSeparator = '|';
				columnSeparator = ';';
			}
			foreach (Expression[] row in cells) {
				if (row != null) {
					foreach (Expression item in row) {
						if (item != null) {
							item.__n785f3ec7eb32f30b90cd0fcf(builder, context);
						}
						// Every item, including a null one, is followed by a separator, so a null
						// item leaves an empty slot such as {1,,3}.
						builder.Append(columnSeparator);
					}
					// Removes the trailing column separator left by the last item.
					builder.Length--;
				}
				builder.Append(rowSeparator);
			}
			// Removes the trailing row separator.
			builder.Length--;
		}
		builder.Append('}');
	}

	/// <summary>
	/// An array with null or zero rows equals only another such array. Otherwise both need the same
	/// row count and each row pair must pass ArrayHelper.astx.
	/// </summary>
	public override bool __n5feceb66ffc86f38d952786c(Expression value) {
		if (value.__nc2356069e9d1e79ca9243781() != TokenKind.Array)
			return false;
		JaggedCellArray other = (JaggedCellArray)value;
		bool isEmpty = cells == null || cells.Length < 1;
		bool otherIsEmpty = other.cells == null || other.cells.Length < 1;
		if (isEmpty || otherIsEmpty)
			return isEmpty && otherIsEmpty;
		if (cells.Length != other.cells.Length)
			return false;
		for (int index = 0; index < cells.Length; index++) {
			if (!ArrayHelper.astx(cells[index], other.cells[index]))
				return false;
		}
		return true;
	}
}

internal class ShapeRenderer : ShapeRendererBase {
	private static ResourceLoader resources;
	private static System.Collections.Hashtable iconCache;

	private ShapeStore store;
	private ShapeStyle style;
	private Worksheet sheet;
	private ShapeFactory factory;

	public ShapeRenderer(ShapeStore store, ShapeStyle style, Worksheet sheet, ShapeFactory factory) {
		if (resources == null) {
			resources = ResourceLoader.gke(ResourceKey.azna(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)));
			iconCache = new System.Collections.Hashtable();
		}
		this.store = store;
		this.style = style;
		this.sheet = sheet;
		this.factory = factory;
	}

	private ImageData LoadIcon(ObjectType iconSet, int iconIndex) {
		object[] obj = new object[4];
		obj[0] = TypeName.hlx(iconSet);
		obj[1] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		obj[2] = iconIndex;
		obj[3] = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		string text = string.Concat(obj);
		// The lookup happens before the lock is taken. On a miss, the entry's bytes are read into
		// memory, turned into a 12x12 image at the origin and cached under the built key.
		ImageData image = (ImageData)iconCache[text];
		lock (iconCache) {
			if (image == null) {
				StreamReader2 entry = resources.gme(text);
				System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(resources.gll(entry));
				byte[] array = new byte[entry.gpv()];
				binaryReader.Read(array, 0, array.Length);
				System.IO.MemoryStream stream = new System.IO.MemoryStream(array);
				image = ImageData.__n454f63ac30c8322997ef025e(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), stream);
				iconCache[text] = image;
			}
		}
		return image;
	}

	/// <summary>
	/// Builds one threshold for each rule whose jwu is not null, then scans from the last rule to
	/// the first. It returns the first index whose threshold tpr meets, using &gt;= when jww is
	/// true and &gt; otherwise. For example, with thresholds 0, 33, 67, strict compares and a value
	/// of 50, index 2 fails and index 1 is returned.
	/// </summary>
	private int FindRuleIndex() {
		System.Collections.ArrayList values = new System.Collections.ArrayList();
		try {
			foreach (PivotItem rule in store.ogf()) {
				if (rule.jwu() == null)
					continue;
				object value = ShapeRendererBase.__n5feceb66ffc86f38d952786c(sheet, rule, factory, style);
				values.Add(value);
			}
			for (int index = store.ogf().Count - 1; index >= 0; index--) {
				PivotItem rule = store.ogf().aswh(index);
				double threshold = (double)values[index];
				// An Error or Blank field gives -1, as does any exception. If no rule matches, the
				// result is 0.
				if (sheet.tpg() == FieldKind.Error || sheet.tpg() == FieldKind.Blank)
					return -1;
				if (rule.jww()) {
					if (sheet.tpr() >= threshold)
						return index;
				} else {
					if (sheet.tpr() > threshold)
						return index;
				}
			}
		}
		catch {
			return -1;
		}
		return 0;
	}

	public override RenderBounds BuildLayout(System.Drawing.RectangleF widget, double[] stops, AnchorMode gradientStyle) {
		int count = store.ogf().Count;
		int index = FindRuleIndex();
		if (index == -1)
			return null;
		// Reverses the order: with 3 rules, index 0 becomes 2.
		if (store.ogj())
			index = count - 1 - index;
		ImageData icon;
		if (store.ogg() != ObjectType.Custom) {
			icon = LoadIcon(store.ogg(), index);
		} else if (store.oge().azrw(index).jwg() != ObjectType.NoIcon) {
			icon = LoadIcon(store.oge().azrw(index).jwg(), store.oge().azrw(index).jwf());
		} else {
			icon = null;
		}
		RenderBounds result = new RenderBounds();
		RenderBounds layer = new RenderBounds();
		if (icon != null) {
			((GraphicsContext)layer).__n5ef6fdf32513aa7cd11f72be((GraphicsPath2)icon);
			// The icon is 12 units square, so 6*scale is half its size. For top 0, bottom 20 and
			// scale 1, Center gives y 4 and Bottom gives y 7.
			float scale = (float)System.Math.Min(stops[0], stops[1]);
			float x = widget.Left;
			float y;
			if (gradientStyle == AnchorMode.Center) {
				y = (widget.Top + widget.Bottom) / 2f - 6f * scale;
			} else if (gradientStyle != AnchorMode.Top) {
				y = widget.Bottom - 12f * scale - 1f;
			} else {
				y = widget.Top;
			}
			// When ogi is false the icon is centred horizontally, otherwise it sits at the left
			// edge.
			if (!store.ogi()) {
				x = widget.Left + widget.Width / 2f - 6f * scale;
			}
			layer.__n454f63ac30c8322997ef025e(new TransformMatrix(scale, 0f, 0f, scale, x, y));
			result.__n454f63ac30c8322997ef025e(ShapeBounds.__n1253e9373e781b7500266caa(widget));
			((GraphicsContext)result).__n5ef6fdf32513aa7cd11f72be((GraphicsPath2)layer);
		}
		return result;
	}

	public override bool IsReady() {
		return store.ogi();
	}
}
