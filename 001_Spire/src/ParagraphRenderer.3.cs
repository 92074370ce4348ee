/*
 * Draws the line list aklt column by column, passing each line to DrawParagraph. ColumnStarts
 * splits the lines into aklo columns, and each column gets its own horizontal and vertical offset.
 * Hyperlink state carries across lines through ref arguments, and changes of paragraph decide when
 * BeginParagraph runs.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

internal sealed partial class ParagraphRenderer
{
	public void LayoutRuns(Graphics2 graphics, PaintOptions2 options)
	{
		TextParagraph lastParagraph = null;
		int hyperlinkCounter = 0;
		ClickHyperlink lastLineHyperlink = null;
		var lineHrefColor = new FColor(0F, 0.6F, 0.6F);

		// The fixed default color is replaced by the slide's hyperlink scheme color only when
		// there are lines and a current slide.
		if (aklt.Length > 0 && CurrentSlide != null)
			lineHrefColor = CurrentSlide.GetReferenceColor(SchemeColor.Hyperlink).FColor;

		var border = new Border(lineHrefColor.ToColor());

		for (int columnIndex = 0; columnIndex < aklo; columnIndex++)
		{
			// Each column except the last ends where the next one starts.
			int columnEnd = columnIndex < aklo - 1 ? ColumnStarts[columnIndex + 1] : aklt.Length;
			float chartX = (ColumnWidth + ColumnSpacing) * columnIndex;
			float chartY = 0F;

			if (ColumnStarts[columnIndex] < columnEnd)
				chartY = -(aklt[ColumnStarts[columnIndex]].Top - aklt[ColumnStarts[0]].FirstLineNominalTop);

			for (int lineIndex = ColumnStarts[columnIndex]; lineIndex < columnEnd; lineIndex++)
			{
				var line = aklt[lineIndex];
				// The end-of-list check comes first, so the last line never reads past the array.
				bool isLastParagraphLine = lineIndex == aklt.Length - 1
					|| !object.ReferenceEquals(line.Paragraph, aklt[lineIndex + 1].Paragraph);
				TextParagraph paragraph = line.Paragraph;

				try
				{
					if (object.ReferenceEquals(paragraph, lastParagraph))
					{
						var cursor = TextCursor.FromText(line.Text, 1);
						if (cursor.Kind() == 11)
							graphics.ContinueLine();
					}
				}
				catch (IndexOutOfRangeException ex)
				{
					ErrorLogger.Handle(ex);
				}

				// The null check stops BeginParagraph from running before the first paragraph.
				if (!object.ReferenceEquals(lastParagraph, paragraph)
					&& TextCursor.StartsNewLine(line.Text, line.Start)
					&& lastParagraph != null)
					graphics.BeginParagraph();

				this.DrawParagraph(graphics, options, true, line, chartX, chartY, ref lastLineHyperlink, isLastParagraphLine, ref hyperlinkCounter, border);
				lastParagraph = paragraph;
			}
		}
	}
}
