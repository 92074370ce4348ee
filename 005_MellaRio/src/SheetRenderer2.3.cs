/*
 * Draws a table of values: a caption row across the top, optional stacked header levels above the
 * rows, and one row per entry with an optional legend key, row text and one centered value per
 * column. MeasureRowHeaders stores each row's padded size in its layout's lbz field, and
 * DrawDataTable reads lbz to place row lines and text, so measuring has to run before drawing.
 * MeasureHeight sizes the caption row and the header levels, and MeasureRow gives the per-level
 * size that both measuring and DrawHeaderRows use. When the context's reverse flag is set, caption
 * and point indices are mirrored and header levels are laid out from the right edge.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

internal struct SheetRenderer2
{
	/// <summary>
	/// Returns without drawing when the first context check fails or the second one passes; it is
	/// the same first check that makes MeasureRowHeaders return an empty size.
	/// </summary>
	internal static void DrawDataTable(ShapeContext shape, PageContext page, bool includeAll)
	{
		if (!page.avpa().__n624b60c58c9d8bfb6ff1886c())
			return;
		if (page.avpa().aepd().aemv())
			return;
		RenderContext2 context = page.avpa();
		// The current hint is saved so that the check at the end, which is the same condition as
		// the switch to AntiAlias here, can restore it.
		TextRenderingHint hint = context.__nd59eced1ded07f84c145592f().__ne629fa6598d732768f7c726b();
		if (context.aeoz().aemk().__nd4735e3a265e16eee03f5971())
			context.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(TextRenderingHint.AntiAlias);
		context.__n4a44dc15364204a80fe80e90();
		bool reversed = context.aeox().__n2c624232cdd221771294dfbb();
		int left = page.avou.X;
		int top = page.avou.Y;
		int width = page.avou.Width;
		Size headerSize = page.avpi();
		// The table rectangle covers the caption area (avpj) plus the total row height from avpi.
		int height = headerSize.Height + page.avpj();
		LayoutConstants.lab(shape, page.avpa().aepb());
		ArrayList rows = page.avph().ncr(true, includeAll);
		Rectangle tableBounds = new Rectangle(left, top, width, height);
		// The row rectangle reaches headerSize.Width to the left of the table so that the row text
		// column sits outside it, and it starts avpj below the table top.
		Rectangle rowBounds = new Rectangle(left - headerSize.Width, top + page.avpj(), width + headerSize.Width, headerSize.Height);
		if (page.__ne7f6c011776e8db7cd330b54())
		{
			DrawHelper.vve(shape, tableBounds, page.avpb());
			DrawHelper.vve(shape, rowBounds, page.avpb());
		}
		if (page.__nef2d127de37b942baad06145())
		{
			float lineY = rowBounds.Top;
			for (int i = 0; i < rows.Count - 1; i++)
			{
				CellLayout rowLayout = ((CellHolder)rows[i]).__n5feceb66ffc86f38d952786c();
				float lineLeft = rowBounds.Left;
				lineY += rowLayout.lbz.Height;
				float lineRight = rowBounds.Right;
				DrawHelper.vvd(shape, lineLeft, lineY, lineRight, lineY, page.avpb());
			}
		}
		int columnCount = context.aepc().apdj();
		Font font = page.__n5feceb66ffc86f38d952786c();
		using (Brush brush = new SolidBrush(page.__n6b86b273ff34fce19d6b804e()))
		{
			// If columnCount is zero, the float division yields an infinite or NaN width, but the
			// caption loop then does not run.
			float columnWidth = (float)width / (float)columnCount;
			for (int column = 0; column < columnCount; column++)
			{
				if (page.__n4b227777d4dd1fc61c6f884f())
				{
					float x = left + columnWidth * column;
					float y = tableBounds.Top;
					DrawHelper.vvd(shape, x, y, x, y + page.avpk(), page.avpb());
				}
				int index = column;
				// Mirrors the caption order, so with 4 columns, column 0 shows caption 3.
				if (reversed)
					index = columnCount - column - 1;
				string caption;
				// Columns beyond the number of caption items get an empty caption instead of an
				// index error.
				if (index > context.aepc().apdd().Count - 1)
					caption = "";
				else
					caption = ((ValueItem)context.aepc().apdd()[index]).__n5feceb66ffc86f38d952786c().ToString();
				// The caption box starts avpc below the top and is avpk minus avpc tall, with the
				// text centered horizontally and aligned to its top.
				RectangleF captionBounds = new RectangleF(left + column * columnWidth, (float)(top + page.avpc()), columnWidth, (float)(page.avpk() - page.avpc()));
				StringFormat captionFormat = new StringFormat(StringFormat.GenericTypographic);
				captionFormat.LineAlignment = StringAlignment.Near;
				captionFormat.Alignment = StringAlignment.Center;
				shape.__n5feceb66ffc86f38d952786c(caption, font, brush, captionBounds, captionFormat);
			}
			ArrayList[] levels = context.aepc().apdh();
			// Header levels are drawn only when there are levels and at least one caption item;
			// the first item of the first level is read, so that level has to be non-empty.
			if (levels != null && levels.Length > 0 && context.aepc().apdd().Count > 0)
			{
				ImageElement element = context.aeox();
				float padding = page.avpc();
				IList firstLevel = levels[0];
				ValueItem firstItem = (ValueItem)firstLevel[0];
				string firstText = RotationHelper.aykw(context.__n0b918943df0962bc7a1824c0(), firstItem.__n5feceb66ffc86f38d952786c(), firstItem.__nd4735e3a265e16eee03f5971(), firstItem.__n6b86b273ff34fce19d6b804e());
				LayoutHelper.kzo(element.nfl().__nd59eced1ded07f84c145592f(), firstText, 0, font, new Size(width, page.avpj()), ItemAlignment.Center, ItemAlignment.Center);
				float lineTop = top;
				bool upward = false;
				float levelTop = rowBounds.Top;
				float levelLeft;
				// element is context.aeox(), the same object that supplies the reverse flag, so in
				// the reversed case DrawHeaderRows steps leftward from this right edge.
				if (reversed)
					levelLeft = tableBounds.Right;
				else
					levelLeft = tableBounds.Left;
				// With upward false, each level is placed above levelTop and the next level moves
				// further up.
				DrawHeaderRows(shape, levels, levelLeft, levelTop, padding, upward, element, (double)columnWidth, page, ItemAlignment.Center, lineTop, tableBounds, false);
			}
			float rowTop = rowBounds.Top;
			for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
			{
				CellLayout rowLayout = ((CellHolder)rows[rowIndex]).__n5feceb66ffc86f38d952786c();
				// The row text is inset by avpd horizontally and avpc vertically from the row's
				// top-left corner.
				PointF textOrigin = new PointF((float)(rowBounds.Left + page.avpd()), rowTop + page.avpc());
				float textWidth = rowLayout.lbz.Width;
				float textHeight = rowLayout.lbz.Height;
				// When legend keys are shown, the key is drawn avpe in from the row's left edge,
				// and the text is moved right and narrowed by avpe + avpf so the two do not
				// overlap.
				if (page.__ne629fa6598d732768f7c726b())
				{
					RectangleF keyBounds = new RectangleF((float)(rowBounds.Left + page.avpe()), rowTop + page.avpc(), (float)page.avpf(), page.__n4e07408562bedb8b60ce05c1());
					DrawLegendKey(shape, page, keyBounds, rowLayout);
					textOrigin.X += page.avpe() + page.avpf();
					textWidth -= page.avpe() + page.avpf();
				}
				string rowText = rowLayout.__n19581e27de7ced00ff1ce50b();
				RectangleF textBounds = new RectangleF(textOrigin.X, textOrigin.Y, textWidth, textHeight);
				StringFormat textFormat = new StringFormat(StringFormat.GenericTypographic);
				shape.__n5feceb66ffc86f38d952786c(rowText, font, brush, textBounds, textFormat);
				// Vertical lines go at the right edge of each value column except the last, whose
				// edge is the table border.
				for (int column = 0; column < rowLayout.lco().Count; column++)
				{
					if (page.__n4b227777d4dd1fc61c6f884f() && column < rowLayout.lco().Count - 1)
					{
						float x = left + (column + 1) * columnWidth;
						DrawHelper.vvd(shape, x, rowTop, x, rowTop + rowLayout.lbz.Height, page.avpb());
					}
					int pointIndex = column;
					// Mirrors the point order in the same way as the captions, so values stay
					// under their matching captions.
					if (reversed)
						pointIndex = rowLayout.lco().Count - column - 1;
					DataPoint3 point = rowLayout.lco().ncu(pointIndex);
					// Points for which this check is true get no text, and their cell stays empty.
					if (point.__n5feceb66ffc86f38d952786c())
						continue;
					string numberFormat = point.__n4523540f1504cd17100c4835();
					bool formatFlag = point.__n4ec9599fc203d176a301536c();
					string valueText = RotationHelper.aykw(context.__n0b918943df0962bc7a1824c0(), (object)point.__n8527a891e224136950ff32ca(), numberFormat, formatFlag);
					// The value box is padded by avpc at the top and bottom of the row height.
					RectangleF valueBounds = new RectangleF(left + column * columnWidth, rowTop + page.avpc(), columnWidth, (float)(rowLayout.lbz.Height - 2 * page.avpc()));
					StringFormat valueFormat = new StringFormat(StringFormat.GenericTypographic);
					valueFormat.Alignment = StringAlignment.Center;
					valueFormat.LineAlignment = StringAlignment.Near;
					shape.__n5feceb66ffc86f38d952786c(valueText, font, brush, valueBounds, valueFormat);
				}
				// Rows are stacked by their measured heights, so row positions depend on lbz
				// having been set by MeasureRowHeaders.
				rowTop += rowLayout.lbz.Height;
			}
		}
		if (context.aeoz().aemk().__nd4735e3a265e16eee03f5971())
			context.__nd59eced1ded07f84c145592f().__n5feceb66ffc86f38d952786c(hint);
	}

	/// <summary>
	/// Chooses one of three key styles: area types get a filled and outlined square of side avpg;
	/// layouts where lde() is false get a bar as wide as the bounds and avpg tall; all other
	/// layouts get an optional horizontal line through the middle and a marker unless the marker
	/// mode is None. Each shape is centered vertically in bounds.
	/// </summary>
	internal static void DrawLegendKey(ShapeContext shape, PageContext page, RectangleF bounds, CellLayout layout)
	{
		CellType type = layout.__n8527a891e224136950ff32ca();
		if (type == CellType.Area || type == CellType.AreaStacked)
		{
			float keySize = page.avpg();
			RectangleF keyBounds = new RectangleF(bounds.X, bounds.Y + (bounds.Height - keySize) / 2f, keySize, keySize);
			using (Brush brush = BrushFactory2.srf(layout.lcl(), keyBounds))
			{
				shape.__n5feceb66ffc86f38d952786c(brush, keyBounds);
			}
			using (Pen pen = DrawHelper.vve(layout.lck()))
			{
				shape.__n5feceb66ffc86f38d952786c(pen, keyBounds);
			}
			return;
		}
		if (!layout.lde())
		{
			float barWidth = bounds.Width;
			float barHeight = page.avpg();
			RectangleF barBounds = new RectangleF(bounds.X, bounds.Y + bounds.Height / 2f - barHeight / 2f, barWidth, barHeight);
			BrushFactory2.srf(shape, barBounds, layout.lcl());
			DrawHelper.vve(shape, barBounds, layout.lck());
			return;
		}
		if (layout.lck().avny())
		{
			DrawHelper.vvd(shape, bounds.X, bounds.Y + bounds.Height / 2f, bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f, layout.lck());
		}
		if (layout.lcm().__n4e07408562bedb8b60ce05c1() == DisplayMode.None)
			return;
		float centerX = bounds.X + bounds.Width / 2f;
		float centerY = bounds.Y + bounds.Height / 2f;
		float markerSize;
		// A marker value of 0 uses the base size, which is bounds.Height times kzx.
		if (layout.lcm().__nd4735e3a265e16eee03f5971() == 0)
		{
			markerSize = bounds.Height * LayoutConstants.kzx;
		}
		else
		{
			// The value is scaled by 72 divided by shape.__n7902699be42c8a8e46fbbb45() and
			// truncated to an int before it is compared with the base size.
			int fontSize = (int)(layout.__n2c624232cdd221771294dfbb().__nd4735e3a265e16eee03f5971() * 72 / shape.__n7902699be42c8a8e46fbbb45());
			if (fontSize <= bounds.Height * LayoutConstants.kzx)
			{
				markerSize = layout.lcm().__nd4735e3a265e16eee03f5971();
			}
			else
			{
				// The ratio is capped at 1, so an oversized marker grows to between one and two
				// times the base size; the next line undoes the 72 scaling and rounds by adding
				// 0.5 before truncation.
				float ratio = fontSize / layout.lcg().aeoz().__n535fa30d7e25dd8a49f15367();
				if (ratio > 1f)
					ratio = 1f;
				markerSize = bounds.Height * LayoutConstants.kzx * (1f + ratio);
				markerSize = (int)(markerSize * shape.__n7902699be42c8a8e46fbbb45() / 72f + 0.5);
			}
		}
		LayoutConstants.laa(shape, centerX, centerY, layout.lcm(), markerSize, true);
	}

	/// <summary>
	/// For each level, measures the largest item, centers each item over its span (span times
	/// cellWidth), then steps x by that span to the right, or to the left when the element's
	/// reverse flag is set. y moves by padding plus the level height after each level. When the
	/// element's line check passes, the method draws a vertical line at each item's start and one
	/// after the last item, plus child separators for items that have them.
	/// </summary>
	private static void DrawHeaderRows(ShapeContext shape, ArrayList[] levels, float left, float top, float padding, bool upward, ImageElement element, double cellWidth, PageContext page, ItemAlignment alignment, float lineTop, Rectangle bounds, bool nested)
	{
		RenderContext2 context = page.avpa();
		int rotation = 0;
		float y = top;
		// Each item's text is limited to one cell wide and half the table height, and rotation
		// stays 0 throughout.
		SizeF maxSize = new SizeF((float)cellWidth, bounds.Height / 2f);
		for (int level = 0; level < levels.Length; level++)
		{
			IList items = levels[level];
			Size itemSize = MeasureRow(shape, items, rotation, page, maxSize);
			float x = left;
			for (int index = 0; index < items.Count; index++)
			{
				ValueItem item = (ValueItem)items[index];
				string text = RotationHelper.aykw(context.__n0b918943df0962bc7a1824c0(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				int span = ItemSizer.avno(item);
				float spanWidth = (float)(span * cellWidth);
				float textLeft;
				// Example: x = 100, span 2, cellWidth 30 (spanWidth 60) and item width 20 give
				// textLeft 120 when going forward and 60 when reversed.
				if (element.__n2c624232cdd221771294dfbb())
					textLeft = x - spanWidth / 2f - itemSize.Width / 2;
				else
					textLeft = x + spanWidth / 2f - itemSize.Width / 2;
				float textTop;
				if (upward)
					textTop = y;
				else
					textTop = y - itemSize.Height;
				RectangleF textBounds = new RectangleF(textLeft, textTop, (float)itemSize.Width, (float)itemSize.Height);
				ItemSizer.avno(shape, Rectangle.Round(textBounds), text, rotation, page.__n5feceb66ffc86f38d952786c(), page.__n6b86b273ff34fce19d6b804e(), ItemAlignment.Center, alignment);
				if (element.nfl().__n5f9c4ab08cac7457e9111a30().__n4b227777d4dd1fc61c6f884f())
				{
					DrawHelper.vvd(shape, x, lineTop, x, y, page.avpb());
				}
				if (element.nfl().__n5f9c4ab08cac7457e9111a30().__n4b227777d4dd1fc61c6f884f() && item.__nef2d127de37b942baad06145() != null)
				{
					float bottom;
					// The separators reach one level step beyond the current y, covering the level
					// that follows.
					if (upward)
						bottom = y + (padding + itemSize.Height);
					else
						bottom = y - (padding + itemSize.Height);
					DrawSeparators(shape, item.__nef2d127de37b942baad06145(), x, lineTop, bottom, upward, element, cellWidth);
				}
				if (element.__n2c624232cdd221771294dfbb())
					x -= spanWidth;
				else
					x += spanWidth;
			}
			if (element.nfl().__n5f9c4ab08cac7457e9111a30().__n4b227777d4dd1fc61c6f884f())
			{
				DrawHelper.vvd(shape, x, lineTop, x, y, page.avpb());
			}
			if (upward)
				y += padding + itemSize.Height;
			else
				y -= padding + itemSize.Height;
		}
	}

	/// <summary>
	/// Width and height are maximized separately, so they can come from different items; an empty
	/// list gives 0 by 0.
	/// </summary>
	internal static Size MeasureRow(ShapeContext shape, IList items, int rotation, PageContext page, SizeF maxSize)
	{
		int width = 0;
		int height = 0;
		for (int i = 0; i < items.Count; i++)
		{
			ValueItem item = (ValueItem)items[i];
			string text = RotationHelper.aykw(page.avpa().__n0b918943df0962bc7a1824c0(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
			Size size = LayoutHelper.kzo(shape, text, rotation, page.__n5feceb66ffc86f38d952786c(), maxSize, ItemAlignment.Center, ItemAlignment.Center);
			if (size.Width > width)
			{
				width = size.Width;
			}
			if (size.Height > height)
			{
				height = size.Height;
			}
		}
		return new Size(width, height);
	}

	/// <summary>
	/// x advances before each line, so every separator marks the far end of an item's span rather
	/// than its start.
	/// </summary>
	private static void DrawSeparators(ShapeContext shape, EntryItem items, float start, float top, float bottom, bool upward, ImageElement element, double cellWidth)
	{
		float x = start;
		for (int i = 0; i < items.Count; i++)
		{
			ValueItem item = (ValueItem)(object)items.__n5feceb66ffc86f38d952786c(i);
			int span = ItemSizer.avno(item);
			float spanWidth = (float)(span * cellWidth);
			if (element.__n2c624232cdd221771294dfbb())
				x -= spanWidth;
			else
				x += spanWidth;
			DrawHelper.vvd(shape, x, top, x, bottom, element.nfl().__ne7f6c011776e8db7cd330b54().avpb());
		}
	}

	/// <summary>
	/// Sizes each row text within a third of the bounds, adds padding (2 times avpd wide, 2 times
	/// avpc tall) and the key width when keys are shown, then stores the result in the row's lbz.
	/// It returns the widest row and the sum of all row heights.
	/// </summary>
	internal static Size MeasureRowHeaders(ShapeContext shape, PageContext page, Rectangle bounds)
	{
		if (!page.avpa().__n624b60c58c9d8bfb6ff1886c())
			return new Size(0, 0);
		page.avpa();
		// bounds.Width / 3 is integer division before the cast, so a width of 100 gives 33.
		SizeF maxSize = new SizeF((float)(bounds.Width / 3), (float)(bounds.Height / 3));
		int keyWidth = page.avpf();
		if (page.__ne629fa6598d732768f7c726b())
		{
			// The key space is removed from the text limit here and added back to the measured
			// width below, so text plus key stays within the limit.
			maxSize.Width -= page.avpe() + keyWidth;
		}
		SizeF total = new SizeF(0f, 0f);
		ItemGroup rows = page.avph();
		for (int i = 0; i < rows.Count; i++)
		{
			CellHolder holder = rows.ncr(i);
			CellLayout layout = holder.__n5feceb66ffc86f38d952786c();
			string text = layout.__n19581e27de7ced00ff1ce50b();
			SizeF size = LayoutHelper.kzp(shape, text, page.__n5feceb66ffc86f38d952786c(), maxSize);
			size.Width += 2 * page.avpd();
			size.Height += 2 * page.avpc();
			if (page.__ne629fa6598d732768f7c726b())
			{
				size.Width += page.avpe() + keyWidth;
			}
			layout.lbz = new Size(MathHelper.avmp(size.Width), MathHelper.avmp(size.Height));
			if (total.Width < size.Width)
			{
				total.Width = size.Width;
			}
			// The total uses the unrounded heights, and it is passed through avmp only once at the
			// end.
			total.Height += size.Height;
		}
		return new Size(MathHelper.avmp(total.Width), MathHelper.avmp(total.Height));
	}

	internal static int MeasureHeight(ShapeContext shape, PageContext page, Rectangle bounds)
	{
		// The height of the text "1" is used below to limit the caption height to two lines of
		// that text.
		Size digitSize = LayoutHelper.kzq(shape, "1", page.__n5feceb66ffc86f38d952786c());
		int height = 0;
		Font font = page.__n5feceb66ffc86f38d952786c();
		RenderContext2 context = page.avpa();
		ArrayList values = context.aepc().apdd();
		ArrayList[] levels = context.aepc().apdh();
		// With no caption items this divides by zero in float, and only the "1" sample is then
		// measured.
		float columnWidth = (float)bounds.Width / (float)values.Count;
		SizeF maxSize = new SizeF(columnWidth, bounds.Height / 2f);
		Size headerSize = new Size(0, 0);
		if (values.Count > 0)
		{
			for (int i = 0; i < values.Count; i++)
			{
				ValueItem item = (ValueItem)values[i];
				string text = RotationHelper.aykw(page.avpa().__n0b918943df0962bc7a1824c0(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
				Size size = LayoutHelper.kzo(shape, text, 0, font, maxSize, ItemAlignment.Center, ItemAlignment.Center);
				if (size.Width > headerSize.Width)
				{
					headerSize.Width = size.Width;
				}
				if (size.Height > headerSize.Height)
				{
					headerSize.Height = size.Height;
				}
			}
		}
		else
		{
			// With no captions, the sample text "1" sets a placeholder caption size.
			headerSize = LayoutHelper.kzo(shape, "1", 0, font, maxSize, ItemAlignment.Center, ItemAlignment.Center);
		}
		if (headerSize.Height > digitSize.Height * 2)
		{
			headerSize.Height = digitSize.Height * 2;
		}
		// The value passed to page.avpb is the capped caption height plus avpc padding above and
		// below.
		page.avpb(headerSize.Height + page.avpc() * 2);
		height += page.avpk();
		int levelsHeight = 0;
		// Each header level adds avpc padding plus its tallest item, and only when there are both
		// levels and captions, which matches the condition DrawDataTable uses to draw them.
		if (levels != null && levels.Length > 0 && values.Count > 0)
		{
			height += page.avpc() * levels.Length;
			for (int level = 0; level < levels.Length; level++)
			{
				IList items = levels[level];
				Size levelSize = MeasureRow(shape, items, 0, page, maxSize);
				levelsHeight += levelSize.Height;
			}
		}
		height += levelsHeight;
		return height;
	}
}
