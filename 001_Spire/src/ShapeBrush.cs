/// <summary>
/// Turns a stored fill description into a System.Drawing brush for a path. The kind reported by the
/// wrapped IFillBrush picks the source: Solid uses the FillData, Gradient uses the GradientFiller,
/// and Hatch uses the HatchBrush stored by SetHatch. Callers get a new brush from FillPath or
/// FillRectangle and pass it back to ReleaseBrush, which disposes it. MatchesStyle compares two
/// instances by the same kind.
/// </summary>
internal class ShapeBrush : IBrushProvider
{
	private IFillBrush fillBrush;

	private System.Drawing.Drawing2D.HatchBrush hatchBrush;

	private GradientFiller gradientFiller;

	private FillData fillData;

	public ShapeBrush(IFillBrush color)
	{
		this.fillBrush = color;
		fillData = new FillData();
		gradientFiller = new GradientFiller();
	}

	internal System.Drawing.Drawing2D.HatchBrush Hatch()
	{
		return hatchBrush;
	}

	internal FillData Outline()
	{
		return fillData;
	}

	internal GradientFiller Gradient()
	{
		return gradientFiller;
	}

	IOutlinePainter IBrushProvider.GetOutlinePainter()
	{
		return this.OutlinePainter();
	}

	/// <summary>
	/// The outline painter and the Solid fill path share one FillData object, so settings made
	/// through either one affect both.
	/// </summary>
	public IOutlinePainter OutlinePainter()
	{
		return fillData;
	}

	IFillPainter IBrushProvider.GetFillPainter()
	{
		return this.FillPainter();
	}

	public IFillPainter FillPainter()
	{
		return gradientFiller;
	}

	public void SetHatch(System.Drawing.Color fgColor, System.Drawing.Color bgColor, System.Drawing.Drawing2D.HatchStyle style)
	{
		// SetHatch switches the kind before storing the brush, and the Hatch branches of FillPath
		// and MatchesStyle read this field.
		fillBrush.SetKind(BrushKind.Hatch);
		hatchBrush = new System.Drawing.Drawing2D.HatchBrush(style, fgColor, bgColor);
	}

	internal BrushKind Kind()
	{
		return fillBrush.GetKind();
	}

	internal System.Drawing.Brush FillRectangle(System.Drawing.Rectangle rect)
	{
		// The rectangle becomes a path so that every kind goes through FillPath. Passing outline
		// false and opacity 1 leaves the colours unscaled.
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddRectangle(rect);
		return FillPath(path, false, 1f);
	}

	internal System.Drawing.Brush FillRectangle(System.Drawing.RectangleF rect)
	{
		System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
		path.AddRectangle(rect);
		return FillPath(path, false, 1f);
	}

	public System.Drawing.Brush FillPath(System.Drawing.Drawing2D.GraphicsPath path, bool outline, float opacity)
	{
		switch (Kind())
		{
		case BrushKind.Solid:
			return Outline().CreateBrush(path, null, outline, opacity);
		case BrushKind.Gradient:
			return gradientFiller.CreateBrush(path, opacity);
		case BrushKind.Hatch:
		{
			System.Drawing.Color color = default(System.Drawing.Color);
			System.Drawing.Color color2 = default(System.Drawing.Color);
			System.Drawing.Color foregroundColor = hatchBrush.ForegroundColor;
			// Opacity scales the RGB channels but keeps alpha. For example, R 200 at opacity 0.5
			// gives 100, so the colour darkens instead of becoming transparent. An opacity above 1
			// can push a channel past 255, which FromArgb rejects with an exception.
			color = System.Drawing.Color.FromArgb(foregroundColor.A, (int)((float)(int)foregroundColor.R * opacity), (int)((float)(int)foregroundColor.G * opacity), (int)((float)(int)foregroundColor.B * opacity));
			System.Drawing.Color backgroundColor = hatchBrush.BackgroundColor;
			color2 = System.Drawing.Color.FromArgb(backgroundColor.A, (int)((float)(int)backgroundColor.R * opacity), (int)((float)(int)backgroundColor.G * opacity), (int)((float)(int)backgroundColor.B * opacity));
			// Each call builds a fresh brush that the caller owns. The stored hatchBrush itself is
			// never handed out here.
			return new System.Drawing.Drawing2D.HatchBrush(hatchBrush.HatchStyle, color, color2);
		}
		}
		// Any kind other than the three handled ones falls back to a plain white brush.
		return new System.Drawing.SolidBrush(System.Drawing.Color.White);
	}

	public void ReleaseBrush(System.Drawing.Brush hBrush)
	{
		switch (Kind())
		{
		case BrushKind.Solid:
		case BrushKind.Hatch:
			// Brushes of every handled kind are created per call, so each one is disposed here.
			hBrush.Dispose();
			break;
		case BrushKind.Gradient:
			hBrush.Dispose();
			break;
		}
	}

	public bool MatchesStyle(ShapeBrush toBrush)
	{
		if (toBrush == null)
		{
			return false;
		}
		// Brushes of different kinds never match. Brushes of the same kind are then compared with
		// that kind's own rule.
		if (Kind() == toBrush.Kind())
		{
			switch (Kind())
			{
			case BrushKind.Solid:
				return Outline().MatchesStyle(toBrush.Outline());
			case BrushKind.Hatch:
			{
				// Two hatch brushes match only when their style and all eight channels (A, R, G
				// and B of the foreground and background colours) are equal. The first mismatch
				// returns false.
				System.Drawing.Color foregroundColor = Hatch().ForegroundColor;
				if (foregroundColor.A == toBrush.Hatch().ForegroundColor.A)
				{
					System.Drawing.Color backgroundColor = Hatch().BackgroundColor;
					if (backgroundColor.A == toBrush.Hatch().BackgroundColor.A)
					{
						if (Hatch().HatchStyle == toBrush.Hatch().HatchStyle)
						{
							foregroundColor = Hatch().ForegroundColor;
							if (foregroundColor.R == toBrush.Hatch().ForegroundColor.R)
							{
								foregroundColor = Hatch().ForegroundColor;
								if (foregroundColor.G == toBrush.Hatch().ForegroundColor.G)
								{
									foregroundColor = Hatch().ForegroundColor;
									if (foregroundColor.B == toBrush.Hatch().ForegroundColor.B)
									{
										backgroundColor = Hatch().BackgroundColor;
										if (backgroundColor.R == toBrush.Hatch().BackgroundColor.R)
										{
											backgroundColor = Hatch().BackgroundColor;
											if (backgroundColor.G == toBrush.Hatch().BackgroundColor.G)
											{
												backgroundColor = Hatch().BackgroundColor;
												if (backgroundColor.B == toBrush.Hatch().BackgroundColor.B)
												{
													return true;
												}
											}
										}
									}
								}
							}
						}
						return false;
					}
					return false;
				}
				return false;
			}
			case BrushKind.Gradient:
				return Gradient().MatchesStyle(toBrush.Gradient());
			}
		}
		return false;
	}
}
