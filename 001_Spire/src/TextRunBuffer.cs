/*
 * Queues TextRun items and draws them through TextLayout with a ShapeRenderer3, placing them side
 * by side from the first run's left edge, or its right edge when right-to-left, walking from the
 * last added run back to the first.
 */
using System.Collections;
using System.Drawing;

internal sealed class TextRunBuffer
{
	private bool pending;
	public void Add(TextRun run)
	{
		if (run == null)
		{
			return;
		}
		if (this.items.Count < 1)
		{
			this.pending = true;
		}
		this.items.Add((object)run);
	}
	public void Render(ShapeRenderer3 renderer, TextLayout layout, bool rightToLeft)
	{
		// Returns before clearing, so queued runs stay pending.
		if (layout == null || renderer == null)
		{
			return;
		}
		if (this.items.Count < 1)
		{
			return;
		}
		TextRun first = (TextRun)this.items[0];
		float x = first.Bounds().X;
		if (rightToLeft)
		{
			x = first.Bounds().X + first.Bounds().Width;
		}
		int index = this.items.Count;
		while (index > 0)
		{
			index--;
			TextRun run = (TextRun)this.items[index];
			if (rightToLeft)
			{
				x -= run.Bounds().Width;
			}
			// Each run keeps its own Y and size; only X comes from the running position.
			System.Drawing.RectangleF rectangleF = new System.Drawing.RectangleF(new System.Drawing.PointF(x, run.Bounds().Y), run.Bounds().Size);
			layout.bab(renderer, run.Text(), rectangleF, run.Style());
			if (!rightToLeft)
			{
				x += run.Bounds().Width;
			}
		}
		this.items.Clear();
		this.pending = false;
	}
	public void Clear()
	{
		this.items.Clear();
		this.pending = false;
	}
	public bool IsPending()
	{
		return this.pending;
	}
	private System.Collections.ArrayList items = new System.Collections.ArrayList();
	public TextRunBuffer()
	{
	}
}
