/*
 * Loads a font in the background. SetFont records the requested name, size and style and clears
 * the ready flag. Each Refresh from the base loader compares that request with the current and
 * pending handles, then either marks it ready, waits on a pending handle that already matches, or
 * builds a new pending handle and calls Reload.
 */
using System.Drawing;

internal partial class FontLoader: LoaderBase
{
	internal FontLoader(string name, int size, System.Drawing.FontStyle style, bool deferred): base(deferred)
	{
		readyFlag = true;
		currentHandle = new FontHandle(name, size, style, true, null);
		base.Start();
	}

	internal void SetFont(string name, int size, System.Drawing.FontStyle style)
	{
		hasRequest = true;
		readyFlag = false;
		fontName = name;
		fontSize = size;
		fontStyle = style;
	}

	protected override bool IsReady()
	{
		return readyFlag;
	}

	protected override void Initialize()
	{
	}

	protected override void Refresh()
	{
		if (fontName == null)
		{
			readyFlag = true;
			return;
		}

		if (currentHandle.Matches(fontName, fontStyle))
		{
			if (currentHandle.GetSize() == fontSize)
			{
				readyFlag = true;
				return;
			}

			if (pendingHandle != null && pendingHandle.Matches(fontName, fontStyle))
			{
				if (pendingHandle.GetSize() == fontSize)
				{
					// A pending handle already targets this exact request, so nothing is reloaded
					// and readyFlag is left false.
					return;
				}

				if (pendingHandle.GetSource() != null)
				{
					pendingHandle = new FontHandle(fontName, fontSize, fontStyle, pendingHandle.GetSource());
					Reload();
					return;
				}
			}
		}

		pendingHandle = new FontHandle(fontName, fontSize, fontStyle, currentHandle.GetSource());
		Reload();
	}

	public override double GetScale()
	{
		return scale;
	}

	public void SetScale(double value)
	{
		scale = value;
	}
}
