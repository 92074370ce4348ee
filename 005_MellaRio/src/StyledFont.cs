/*
 * Keeps a current font and queues name, size or style changes, resolving each into a next font
 * that reuses an existing cached font.
 */
using System.Drawing;

internal partial class StyledFont : FontBase
{
	internal StyledFont(string name, int size, FontStyle style, bool flag) : base(flag)
	{
		this.ready = true;
		this.currentFont = new FontKey(name, size, style, true, null);
		this.Initialize();
	}

	/// <summary>
	/// Only records the request and clears ready; ApplyPendingFont decides whether a new font is
	/// built.
	/// </summary>
	internal void QueueFontChange(string name, int size, FontStyle style)
	{
		this.hasPendingChange = true;
		this.ready = false;
		this.pendingName = name;
		this.pendingSize = size;
		this.pendingStyle = style;
	}

	protected override bool IsReady
	{
		get
		{
			return this.ready;
		}
	}

	protected override void Reset()
	{
	}

	protected override void ApplyPendingFont()
	{
		if (this.pendingName == null)
		{
			this.ready = true;
			return;
		}
		if (this.currentFont.MatchesStyle(this.pendingName, this.pendingStyle))
		{
			if (this.currentFont.EmSize == this.pendingSize)
			{
				this.ready = true;
				return;
			}
			// A next font already at the requested size is kept. One with a cached font is rebuilt
			// at the new size on that cache. In both cases ready stays false.
			if (this.nextFont != null && this.nextFont.MatchesStyle(this.pendingName, this.pendingStyle))
			{
				if (this.nextFont.EmSize == this.pendingSize)
				{
					return;
				}
				if (this.nextFont.CachedFont != null)
				{
					this.nextFont = new FontKey(this.pendingName, this.pendingSize, this.pendingStyle, this.nextFont.CachedFont);
					this.OnFontChanged();
					return;
				}
			}
		}
		// Any other change builds the next font on the current font's cached font and signals the
		// change.
		this.nextFont = new FontKey(this.pendingName, this.pendingSize, this.pendingStyle, this.currentFont.CachedFont);
		this.OnFontChanged();
	}

	public override double Scale
	{
		get
		{
			return this.scale;
		}
	}

	public void SetScale(double value)
	{
		this.scale = value;
	}
}
