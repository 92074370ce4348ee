/*
 * Draws the laid-out lines column by column, shifting each column sideways and upward, and sends
 * every line to RenderParagraph with one hyperlink color body and running state that carries
 * across lines.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using System;

internal sealed partial class ParagraphBulletLayout
{
	public void RenderHyperlinks(RenderContext2 A_0, RenderContext4 A_1)
	{
		TextParagraph textParagraph = null;
		int num = 0;
		ClickHyperlink cHyperlink = null;
		ColorFormat.ColorAdjuster fColor = new ColorFormat.ColorAdjuster(0f, 0.6f, 0.6f);
		if (Lines.Length > 0 && activeSlide != null)
		{
			fColor = activeSlide.bti(SchemeColor.Hyperlink).FColor;
		}
		CellBody body = new CellBody(fColor.bfan());
		for (int i = 0; i < akli; i++)
		{
			// A column ends where the next one starts; the last column runs to the end of Lines.
			int end = (i < akli - 1) ? ColumnStartIndices[i + 1] : Lines.Length;
			float x = (ColumnHeight + ColumnSpacing) * (float)i;
			float y = 0f;
			if (ColumnStartIndices[i] < end)
			{
				// Lifts this column so its first line sits level with the first column's top.
				y = -(Lines[ColumnStartIndices[i]].akop - Lines[ColumnStartIndices[0]].akou);
			}
			for (int k = ColumnStartIndices[i]; k < end; k++)
			{
				HyperlinkRun run = Lines[k];
				// Checking the last index first keeps Lines[k + 1] in range.
				bool lastInParagraph = k == Lines.Length - 1 || !ReferenceEquals(run.akok, Lines[k + 1].akok);
				TextParagraph paragraph = run.akok;
				try
				{
					if (ReferenceEquals(paragraph, textParagraph))
					{
						TextCursor cursor = TextCursor.akob(run.akom, 1);
						if (cursor.akno() == 11)
						{
							A_0.__n4523540f1504cd17100c4835();
						}
					}
				}
				catch (IndexOutOfRangeException ex)
				{
					ErrorLogger.aepy(ex);
				}
				if (!ReferenceEquals(textParagraph, paragraph) && TextCursor.akof(run.akom, run.akon) && textParagraph != null)
				{
					A_0.__n3fdba35f04dc8c462986c992();
				}
				// cHyperlink and num are passed by ref so their state carries into the next line.
				this.RenderParagraph(A_0, A_1, true, run, x, y, ref cHyperlink, lastInParagraph, ref num, body);
				textParagraph = paragraph;
			}
		}
	}
}
