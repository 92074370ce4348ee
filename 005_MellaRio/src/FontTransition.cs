/*
 * Drives a font change toward a target name, size and style. SetFont stores the target and marks
 * the transition unfinished. Each Update then either finishes or builds a new next font, reusing
 * an existing font family where it can.
 */
using System.Drawing;

internal class FontTransition : TransitionBase
{
	private bool finished;

	private bool pending;

	private string fontName;

	private int fontSize;

	private FontStyle fontStyle;

	private double progressValue;

	internal FontTransition(string P_0, int P_1, FontStyle P_2, bool P_3)
		: base(P_3)
	{
		finished = true;
		currentFont = new FontInstance(P_0, P_1, P_2, true, null);
		Initialize();
	}

	internal void SetFont(string P_0, int P_1, FontStyle P_2)
	{
		pending = true;
		finished = false;
		fontName = P_0;
		fontSize = P_1;
		fontStyle = P_2;
	}

	protected override bool IsFinished
	{
		get
		{
			return finished;
		}
	}

	protected override void OnReset()
	{
	}

	protected override void Update()
	{
		if (fontName == null)
		{
			finished = true;
			return;
		}
		if (currentFont.Matches(fontName, fontStyle))
		{
			if (currentFont.GetSize() == fontSize)
			{
				finished = true;
				return;
			}
			if (nextFont != null && nextFont.Matches(fontName, fontStyle))
			{
				if (nextFont.GetSize() == fontSize)
				{
					// The next font already has the target size, so nothing is rebuilt, and
					// finished stays false until the current font matches.
					return;
				}
				// The name and style match and only the size differs, so the family the next font
				// already holds is carried over.
				if (nextFont.GetFontFamily() != null)
				{
					nextFont = new FontInstance(fontName, fontSize, fontStyle, nextFont.GetFontFamily());
					OnFontChanged();
					return;
				}
			}
		}
		// Any other case builds the next font on the current font's family.
		nextFont = new FontInstance(fontName, fontSize, fontStyle, currentFont.GetFontFamily());
		OnFontChanged();
	}

	public override double Progress
	{
		get
		{
			return progressValue;
		}
	}

	public void SetProgress(double P_0)
	{
		progressValue = P_0;
	}
}
