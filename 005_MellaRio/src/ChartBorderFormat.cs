/*
 * Holds the line color, fill mode, visibility and text body of a chart border, and exposes them
 * both through public methods and through explicit BorderTarget members that forward to those
 * methods. Fill mode ᜁ acts as no fill: LineColor then reports Color.Empty and HasFill returns
 * false whatever color is stored, and SameFormat treats two such borders as alike.
 */
using System.Drawing;
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Drawing.Charts;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Implementation;
using MellaRio.Core.Spreadsheet.QueryTables;
using Spire.Additions.Ss.Chart;

internal class ChartBorderFormat : BorderTarget
{
	private Layout2 layout;

	private Color lineColor;

	private TextBody textBody;

	private FillKind2 fillMode;

	private bool isVisible;

	internal ChartBorderFormat(Layout2 owner)
	{
		// The defaults start in mode ᜁ, so a new border reports Color.Empty even though black is
		// stored.
		fillMode = FillKind2.ᜁ;
		isVisible = true;
		layout = owner;
		lineColor = Color.Black;
		textBody = new TextBody();
	}

	internal Layout2 Anchor()
	{
		return layout;
	}

	public GradientWriter Owner()
	{
		return null;
	}

	Color BorderTarget.ᜀ()
	{
		return LineColor();
	}

	public Color LineColor()
	{
		if (fillMode == FillKind2.ᜁ)
		{
			return Color.Empty;
		}
		return lineColor;
	}

	void BorderTarget.ᜀ(Color value)
	{
		SetLineColor(value);
	}

	public void SetLineColor(Color value)
	{
		lineColor = value;
	}

	/// <summary>
	/// Maps to IsVisible, not to HasFill.
	/// </summary>
	bool BorderTarget.ᜄ()
	{
		return IsVisible();
	}

	public bool HasFill()
	{
		if (fillMode == FillKind2.ᜁ)
		{
			return false;
		}
		return true;
	}

	internal TextBody TextBody()
	{
		return textBody;
	}

	TextContent BorderTarget.ᜁ()
	{
		return Body();
	}

	public TextContent Body()
	{
		return textBody;
	}

	FillKind2 BorderTarget.ᜂ()
	{
		return FillMode();
	}

	public FillKind2 FillMode()
	{
		return fillMode;
	}

	public void SetFillMode(FillKind2 value)
	{
		fillMode = value;
	}

	public bool IsVisible()
	{
		return isVisible;
	}

	public void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	internal void ApplyColor(Color value)
	{
		// The color is stored in every case except a hidden border whose fill mode is not ᜁ.
		if (fillMode == FillKind2.ᜁ || (IsVisible() && FillMode() != FillKind2.ᜁ))
		{
			SetLineColor(value);
		}
	}

	public bool SameFormat(ChartBorderFormat other)
	{
		if (HasFill() != other.HasFill())
		{
			return false;
		}
		if (!HasFill())
		{
			return true;
		}
		if (!other.HasFill())
		{
			return true;
		}
		if (FillMode() != other.FillMode())
		{
			return false;
		}
		// Beyond the mode and the line color, two values read from each text body must also match.
		if (Body().ᜂ() != other.Body().ᜂ())
		{
			return false;
		}
		Color color = LineColor();
		if (!color.Equals(other.LineColor()))
		{
			return false;
		}
		if (Body().ᜀ() != other.Body().ᜀ())
		{
			return false;
		}
		return true;
	}
}
