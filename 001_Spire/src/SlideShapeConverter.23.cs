/*
 * Rescales a presentation's geometry and text by two factors, dividing every position, width,
 * height, margin and font size it touches by them. The slides are walked in order, and each
 * slide's own shapes are scaled. Its layout and master, shared among slides, are scaled only the
 * first time the loop meets them, tracked in two local lists. Text frames whose overall font
 * height comes out NaN fall back to scaling the per-level defaults of their text style.
 * Placeholder shapes on slides with an already-handled master or layout are scaled only under the
 * placeholder-index test at the end of the shape loop.
 */
using System.Collections.Generic;
using Spire.Presentation;

internal sealed partial class SlideShapeConverter
{
	/// <summary>
	/// Every size is divided by a factor, so the factor is old size over new size. With asScale
	/// true, width and height act as multipliers instead. Under float rules a zero width or height
	/// gives an infinite factor rather than an exception.
	/// </summary>
	internal void ScaleShapes(float width, float height, bool asScale)
	{
		float xFactor;
		float yFactor;
		// Example with asScale true: width 2 gives xFactor 0.5, and a left of 100 becomes 100 /
		// 0.5 = 200.
		if (asScale)
		{
			xFactor = 1f / width;
			yFactor = 1f / height;
		}
		else
		{
			// Example with asScale false: a current width of 720 and a target of 960 give xFactor
			// 0.75, so a left of 150 becomes 200.
			xFactor = akid().Size.Width / width;
			yFactor = akid().Size.Height / height;
		}
		// Masters and layouts already processed by an earlier slide, found with a linear Equals
		// search, so that shared ones are not rescaled once per slide.
		List<MasterSlide> masters = new List<MasterSlide>();
		List<LayoutSlide> layouts = new List<LayoutSlide>();
		int slideIndex = 0;
		while (slideIndex < akic().Count)
		{
			TextStyle defaultStyle = akii();
			foreach (TextParagraphProperties paragraph in defaultStyle.LevelStyles)
			{
				paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
			}
			SlideContainer slide = (SlideContainer)akic()[slideIndex];
			// These flags must be computed from the lists before the current master and layout are
			// added, because every later branch reads them as meaning "handled by an earlier
			// slide".
			bool masterSeen = false;
			bool layoutSeen = false;
			MasterSlide master = slide.akbz();
			LayoutSlide layout = slide.__nf5ca38f748a1d6eaf726b8a4() as LayoutSlide;
			for (int i = 0; i < masters.Count; i++)
			{
				if (masters[i].Equals(master))
				{
					masterSeen = true;
					break;
				}
			}
			for (int i = 0; i < layouts.Count; i++)
			{
				if (layouts[i].Equals(layout))
				{
					layoutSeen = true;
					break;
				}
			}
			if (!masterSeen)
			{
				masters.Add(master);
			}
			if (!layoutSeen)
			{
				layouts.Add(layout);
			}
			if (!masterSeen)
			{
				// Only level defaults above twice yFactor and not NaN are divided. Example:
				// yFactor 0.75 gives a threshold of 1.5, so 18 becomes 24, while 1 or an unset NaN
				// stays unchanged.
				foreach (TextParagraphProperties paragraph in master.pjq.LevelStyles)
				{
					if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
					{
						paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
					}
				}
				foreach (TextParagraphProperties paragraph in master.pjr.LevelStyles)
				{
					if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
					{
						paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
					}
				}
				foreach (TextParagraphProperties paragraph in master.pjs.LevelStyles)
				{
					if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
					{
						paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
					}
				}
			}
			// The slide's own shapes are scaled on every pass, whatever the master and layout
			// flags say about text.
			for (int j = 0; j < slide.Shapes.Count; j++)
			{
				IShape shape = slide.Shapes[j];
				if (shape is IAutoShape)
				{
					IAutoShape autoShape = (IAutoShape)shape;
					if (autoShape.TextFrame != null)
					{
						// Dividing a NaN font height leaves it NaN, so the following check catches
						// frames with no single overall height and scales their style levels
						// instead.
						autoShape.TextFrame.TextRange.Format.FontHeight = autoShape.TextFrame.TextRange.Format.FontHeight / yFactor;
						if (float.IsNaN(autoShape.TextFrame.TextRange.Format.FontHeight))
						{
							foreach (TextParagraphProperties paragraph in autoShape.TextFrame.TextStyle.LevelStyles)
							{
								if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
								{
									paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
								}
							}
						}
					}
				}
				else if (shape is ITable)
				{
					ITable table = (ITable)shape;
					// Column widths follow the horizontal factor. Cell fonts, top and bottom
					// margins and row heights follow the vertical one.
					for (int column = 0; column < table.ColumnsList.Count; column++)
					{
						table.ColumnsList[column].Width = table.ColumnsList[column].Width / xFactor;
					}
					for (int row = 0; row < table.TableRows.Count; row++)
					{
						for (int column = 0; column < table.ColumnsList.Count; column++)
						{
							table[column, row].TextFrame.TextRange.Format.FontHeight = table[column, row].TextFrame.TextRange.Format.FontHeight / yFactor;
							table[column, row].MarginBottom = table[column, row].MarginBottom / yFactor;
							table[column, row].MarginTop = table[column, row].MarginTop / yFactor;
							if (float.IsNaN(table[column, row].TextFrame.TextRange.Format.FontHeight))
							{
								foreach (TextParagraphProperties paragraph in table[column, row].TextFrame.TextStyle.LevelStyles)
								{
									if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
									{
										paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
									}
								}
							}
						}
						// The row height is set through cck after that row's cells are processed.
						// The layout and master branches do it before the cells.
						table.TableRows[row].cck(table.TableRows[row].Height / yFactor);
					}
				}
				// Non-placeholder shapes, and any shape on a slide whose master and layout are
				// both new, are always moved and resized.
				bool scale = true;
				if ((masterSeen || layoutSeen) && shape.Placeholder != null && shape is IAutoShape)
				{
					// When a placeholder autoshape's layout or master was seen before, it is
					// scaled only if its layout is new and holds the same placeholder index, or
					// its master is new and lacks it. Example: with layout seen and master new, a
					// placeholder whose index the master contains is left as is.
					scale = (!layoutSeen && ContainsPlaceholderIndex(shape.Placeholder.Index, layout)) || (!masterSeen && !ContainsPlaceholderIndex(shape.Placeholder.Index, master));
				}
				if (scale)
				{
					// The new left and top are computed from the original values before the size
					// changes, and are written only after width and height.
					float left = shape.Left / xFactor;
					float top = shape.Top / yFactor;
					shape.Width = shape.Width / xFactor;
					shape.Height = shape.Height / yFactor;
					shape.Left = left;
					shape.Top = top;
				}
			}
			// A layout met for the first time has all its shapes, placeholders included, moved and
			// resized, and its text and tables scaled like slide shapes.
			if (!layoutSeen)
			{
				for (int k = 0; k < layout.Shapes.Count; k++)
				{
					IShape shape = layout.Shapes[k];
					shape.Left = shape.Left / xFactor;
					shape.Top = shape.Top / yFactor;
					shape.Width = shape.Width / xFactor;
					shape.Height = shape.Height / yFactor;
					if (shape is IAutoShape)
					{
						IAutoShape autoShape = (IAutoShape)shape;
						if (autoShape.TextFrame != null)
						{
							autoShape.TextFrame.TextRange.Format.FontHeight = autoShape.TextFrame.TextRange.Format.FontHeight / yFactor;
							if (float.IsNaN(autoShape.TextFrame.TextRange.Format.FontHeight))
							{
								foreach (TextParagraphProperties paragraph in autoShape.TextFrame.TextStyle.LevelStyles)
								{
									if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
									{
										paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
									}
								}
							}
						}
					}
					else if (shape is ITable)
					{
						ITable table = (ITable)shape;
						for (int column = 0; column < table.ColumnsList.Count; column++)
						{
							table.ColumnsList[column].Width = table.ColumnsList[column].Width / xFactor;
						}
						for (int row = 0; row < table.TableRows.Count; row++)
						{
							table.TableRows[row].cck(table.TableRows[row].Height / yFactor);
							for (int column = 0; column < table.ColumnsList.Count; column++)
							{
								table[column, row].TextFrame.TextRange.Format.FontHeight = table[column, row].TextFrame.TextRange.Format.FontHeight / yFactor;
								if (float.IsNaN(table[column, row].TextFrame.TextRange.Format.FontHeight))
								{
									foreach (TextParagraphProperties paragraph in table[column, row].TextFrame.TextStyle.LevelStyles)
									{
										if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
										{
											paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
										}
									}
								}
							}
						}
					}
				}
			}
			// On a first-seen master, only shapes without a placeholder are moved and resized.
			// Text and tables in every master shape are still scaled.
			if (!masterSeen)
			{
				for (int m = 0; m < slide.akbz().Shapes.Count; m++)
				{
					IShape shape = slide.akbz().Shapes[m];
					if (shape.Placeholder == null)
					{
						shape.Left = shape.Left / xFactor;
						shape.Top = shape.Top / yFactor;
						shape.Width = shape.Width / xFactor;
						shape.Height = shape.Height / yFactor;
					}
					if (shape is IAutoShape)
					{
						IAutoShape autoShape = (IAutoShape)shape;
						if (autoShape.TextFrame != null)
						{
							autoShape.TextFrame.TextRange.Format.FontHeight = autoShape.TextFrame.TextRange.Format.FontHeight / yFactor;
							if (float.IsNaN(autoShape.TextFrame.TextRange.Format.FontHeight))
							{
								foreach (TextParagraphProperties paragraph in autoShape.TextFrame.TextStyle.LevelStyles)
								{
									if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
									{
										paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
									}
								}
							}
						}
					}
					else if (shape is ITable)
					{
						ITable table = (ITable)shape;
						for (int column = 0; column < table.ColumnsList.Count; column++)
						{
							table.ColumnsList[column].Width = table.ColumnsList[column].Width / xFactor;
						}
						for (int row = 0; row < table.TableRows.Count; row++)
						{
							table.TableRows[row].cck(table.TableRows[row].Height / yFactor);
							for (int column = 0; column < table.ColumnsList.Count; column++)
							{
								table[column, row].TextFrame.TextRange.Format.FontHeight = table[column, row].TextFrame.TextRange.Format.FontHeight / yFactor;
								if (float.IsNaN(table[column, row].TextFrame.TextRange.Format.FontHeight))
								{
									foreach (TextParagraphProperties paragraph in table[column, row].TextFrame.TextStyle.LevelStyles)
									{
										if (paragraph != null && paragraph.DefaultTextRangeProperties.FontHeight > yFactor * 2f && !float.IsNaN(paragraph.DefaultTextRangeProperties.FontHeight))
										{
											paragraph.DefaultTextRangeProperties.FontHeight = paragraph.DefaultTextRangeProperties.FontHeight / yFactor;
										}
									}
								}
							}
						}
					}
				}
			}
			// The loop runs until the index reaches the count from akic(), which is read again on
			// every pass.
			slideIndex++;
		}
	}
}
