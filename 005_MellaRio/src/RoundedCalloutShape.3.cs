/*
 * Builds the outline of a rounded-rectangle callout with a pointer as a GraphicsPath, and places
 * its label text, using two adjust values read from element.atkk.afru. Each adjust value is a
 * signed offset, in units of 1/21600 of the shape's width or height, that places the pointer tip
 * relative to the top-left corner. CreatePath turns the tip position into an angle around the box,
 * picks one of eight sectors, and inserts a three-point wedge into the matching side. A negative
 * value moves the rounded body right or down so that the tip sits on the bounds' edge.
 * RenderDecoration repeats the same angle and sector tests so that it can shift the text rectangle
 * by the same amount, and then draws the label.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// The path and the text placement both depend on the adjust values, and each method reads them
/// again on every call, so neither method depends on the other having run first.
/// </summary>
internal class RoundedCalloutShape : ShapePainter2 {

	internal RoundedCalloutShape(RenderContext context, float x, float y, ShapeStyle2 style) : base(context, x, y, style) {

	}

	/// <summary>
	/// Returns a new closed path in the coordinates of bounds, and the caller owns it. Corners are
	/// added clockwise from the top-left, and the pointer wedge is spliced in between the arcs of
	/// whichever side the tip faces.
	/// </summary>
	internal override GraphicsPath CreatePath(RectangleF bounds) {

		GraphicsPath _result = new GraphicsPath();
		float _fpTabHeight = 0F, _fpTabWidth = 0F;
		PointF[] _points = new PointF[7];
		// Corner arcs use 30% of the shorter side: for a 100x60 box, 2 * 60 * 0.15 = 18.
		float _diameter = 2 * Math.Min(bounds.Width, bounds.Height) * 0.15F;
		// These defaults apply when no entry overrides them: 1111/21600 ≈ 0.051 of the width and
		// 26041/21600 ≈ 1.206 of the height, which puts the tip just right of the left edge and
		// below the bottom.
		float _fpIAdjValue = 1111;
		float _fpJAdjValue = 26041;

		//get adjust value
		ArrayList _list = element.atkk.afru;
		// Only a non-empty list can take the early plain-rectangle return. An empty list keeps the
		// defaults, which always draw a pointer.
		if (_list.Count > 0)
		{
			// This is the expanded form of a foreach loop. The as-cast gives null for an
			// enumerator that is not IDisposable, so Dispose is skipped in that case.
			IEnumerator Enumerator = _list.GetEnumerator();
			try
			{
				while (Enumerator.MoveNext())
				{
					// The cast throws InvalidCastException if the list holds anything other than
					// AdjustValue.
					AdjustValue myElement = (AdjustValue)Enumerator.Current;

					// Entries with other codes are ignored. If a code repeats, the later entry
					// overwrites the earlier one, so the last one wins.
					switch (myElement.xdr())
					{
						case 327://Adj1
							_fpIAdjValue = Convert.ToSingle(myElement.xdq());
							break;
						case 328://Adj2
							_fpJAdjValue = Convert.ToSingle(myElement.xdq());
							break;
					}
				}
			}
			finally
			{
				IDisposable disposable = Enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			// The tab sizes are magnitudes, while the adjust values keep their sign, because the
			// sign is what selects the angle branch and the shifts below.
			_fpTabWidth = Math.Abs(bounds.Width * (_fpIAdjValue / 21600));
			_fpTabHeight = Math.Abs(bounds.Height * (_fpJAdjValue / 21600));

			//the pointer lies inside the box: plain rounded rectangle
			if (_fpIAdjValue > 0 && _fpJAdjValue > 0 && _fpTabWidth <= bounds.Width && _fpTabHeight <= bounds.Height)
			{
				// The tip lies within the box, so no wedge is drawn. The four corner arcs are
				// joined by the implicit straight edges that GraphicsPath adds between them.
				RectangleF _rectLeft = new RectangleF(bounds.Location, new SizeF(_diameter, _diameter));
				_result.AddArc(_rectLeft, 180, 90);
				_rectLeft.X = bounds.Right - _diameter;
				_result.AddArc(_rectLeft, 270, 90);
				_rectLeft.Y = bounds.Bottom - _diameter;
				_result.AddArc(_rectLeft, 0, 90);
				_rectLeft.X = bounds.Left;
				_result.AddArc(_rectLeft, 90, 90);
				_result.CloseFigure();
				return _result;
			}
		}
		else
		{
			// This branch runs only for the defaults, which are positive, so the result matches
			// the Abs-outside form above.
			_fpTabWidth = bounds.Width * Math.Abs(_fpIAdjValue / 21600);
			_fpTabHeight = bounds.Height * Math.Abs(_fpJAdjValue / 21600);
		}

		// This is the angle of the box diagonal measured from vertical. A square gives 45, so the
		// sector limits become 45, 90, 135, 225, 270 and 315.
		float _fpOAngle = (float)(Math.Atan(bounds.Width / bounds.Height) * 180 / Math.PI);
		float _fpAngle = 0;

		if (_fpIAdjValue > 0 && _fpJAdjValue > 0)
		{
			// Default trace for a 100x100 box: tab = 5.14 by 120.56; (50 - 5.14) / (120.56 - 50) ≈
			// 0.636, atan ≈ 32.4°, giving an angle of ≈ 122.4. That falls between 90 and 135, so
			// the wedge goes on the left part of the bottom side.
			if (_fpTabWidth < bounds.Width / 2 && _fpTabHeight > bounds.Height)
				_fpAngle = 90 + (float)(Math.Atan((bounds.Width / 2 - _fpTabWidth) / (_fpTabHeight - bounds.Height / 2)) * 180 / Math.PI);
			else if (_fpTabWidth > bounds.Width && _fpTabHeight < bounds.Height / 2)
				_fpAngle = 360 - (float)(Math.Atan((bounds.Height / 2 - _fpTabHeight) / (_fpTabWidth - bounds.Width / 2)) * 180 / Math.PI);
			else
				_fpAngle = (float)(Math.Atan(_fpTabHeight / _fpTabWidth) * 180 / Math.PI);
		}
		else if (_fpIAdjValue < 0 && _fpJAdjValue > 0)
		{
			// Adj1 is negative, so the tip is left of the box. The horizontal run from the centre
			// is half the width plus the tab width.
			if (_fpTabHeight > bounds.Height / 2)
				_fpAngle = 90 + (float)(Math.Atan((bounds.Width / 2 + _fpTabWidth) / (_fpTabHeight - bounds.Height / 2)) * 180 / Math.PI);
			else
				_fpAngle = 180 + (float)(Math.Atan((bounds.Height / 2 - _fpTabHeight) / (_fpTabWidth + bounds.Width / 2)) * 180 / Math.PI);
		}
		else if (_fpIAdjValue < 0 && _fpJAdjValue < 0)
		{
			// Both values are negative, so the tip is above and to the left, which gives an angle
			// between 180 and 270.
			_fpAngle = 180 + (float)(Math.Atan((bounds.Height / 2 + _fpTabHeight) / (_fpTabWidth + bounds.Width / 2)) * 180 / Math.PI);
		}
		else if (_fpTabWidth > bounds.Width / 2)
		{
			// Reached when Adj1 is positive and Adj2 is not, or when either value is zero. A tip
			// further right than the centre gives an angle just below 360.
			_fpAngle = 360 - (float)(Math.Atan((bounds.Height / 2 + _fpTabHeight) / (_fpTabWidth - bounds.Width / 2)) * 180 / Math.PI);
		}
		else
		{
			// Same cases as above with the tip left of the centre. The angle lands between 180 and
			// 270.
			_fpAngle = 180 + (float)(Math.Atan((bounds.Height / 2 + _fpTabHeight) / (bounds.Width / 2 - _fpTabWidth)) * 180 / Math.PI);
		}

		// _rect is moved from corner to corner between the arcs. Each sector therefore depends on
		// the order of the X and Y updates, because every update carries into the next arc.
		RectangleF _rect = new RectangleF(bounds.Location, new SizeF(_diameter, _diameter));

		// The ranges use strict comparisons except at 270, which the top-left range takes, so an
		// angle landing exactly on another boundary (0, 90, 90 ± the diagonal angle, 180) matches
		// no branch, and only CloseFigure runs on an empty path.
		if (_fpAngle > 0 && _fpAngle < 90 - _fpOAngle)
		{
			//pointer on the right side
			_points[0] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.58F);
			// The tip point. The two base points bracket it on the right edge at 58% and 83% of
			// the height.
			_points[1] = new PointF(bounds.X + _fpTabWidth, bounds.Y + _fpTabHeight);
			_points[2] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height * 0.83F);

			_result.AddArc(_rect, 180, 90);
			_rect.X = bounds.Right - _diameter;
			_result.AddArc(_rect, 270, 90);
			// The wedge is placed after the top-right arc and before the bottom-right arc, so that
			// it interrupts the right edge.
			_result.AddLine(_points[0], _points[1]);
			_result.AddLine(_points[1], _points[2]);
			_rect.Y = bounds.Bottom - _diameter;
			_result.AddArc(_rect, 0, 90);
			_rect.X = bounds.Left;
			_result.AddArc(_rect, 90, 90);
		}
		else if (_fpAngle > 90 - _fpOAngle && _fpAngle < 90)
		{
			//pointer on the right part of the bottom side
			_points[0] = new PointF(bounds.X + bounds.Width * 0.83F, bounds.Y + bounds.Height);
			_points[1] = new PointF(bounds.X + _fpTabWidth, bounds.Y + _fpTabHeight);
			_points[2] = new PointF(bounds.X + bounds.Width * 0.58F, bounds.Y + bounds.Height);

			_result.AddArc(_rect, 180, 90);
			_rect.X = bounds.Right - _diameter;
			_result.AddArc(_rect, 270, 90);
			_rect.Y = bounds.Bottom - _diameter;
			_result.AddArc(_rect, 0, 90);
			// The base runs right to left (83% to 58%), which keeps the clockwise order along the
			// bottom edge.
			_result.AddLine(_points[0], _points[1]);
			_result.AddLine(_points[1], _points[2]);
			_rect.X = bounds.Left;
			_result.AddArc(_rect, 90, 90);
		}
		else if (_fpAngle > 90 && _fpAngle < 90 + _fpOAngle)
		{
			//pointer on the left part of the bottom side
			if (_fpIAdjValue < 0)
			{
				// The base points are offset by tabWidth because the whole body is shifted right
				// of the tip, which sits on bounds.X.
				_points[0] = new PointF(_fpTabWidth + 0.42F * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				_points[1] = new PointF(bounds.X, _fpTabHeight + bounds.Y);
				_points[2] = new PointF(_fpTabWidth + 0.17F * bounds.Width + bounds.X, bounds.Height + bounds.Y);

				// The body moves right by tabWidth, so it extends past bounds.Right by that
				// amount.
				_rect.X += _fpTabWidth;
				_result.AddArc(_rect, 180, 90);
				_rect.X = bounds.Right - _diameter + _fpTabWidth;
				_result.AddArc(_rect, 270, 90);
				_rect.Y = bounds.Bottom - _diameter;
				_result.AddArc(_rect, 0, 90);
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);
				_rect.X = bounds.Left + _fpTabWidth;
				_result.AddArc(_rect, 90, 90);
			}
			else
			{
				_points[0] = new PointF(0.42F * bounds.Width + bounds.X, bounds.Height + bounds.Y);
				_points[1] = new PointF(bounds.X + _fpTabWidth, _fpTabHeight + bounds.Y);
				_points[2] = new PointF(0.17F * bounds.Width + bounds.X, bounds.Height + bounds.Y);

				_result.AddArc(_rect, 180, 90);
				_rect.X = bounds.Right - _diameter;
				_result.AddArc(_rect, 270, 90);
				_rect.Y = bounds.Bottom - _diameter;
				_result.AddArc(_rect, 0, 90);
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);
				_rect.X = bounds.Left;
				_result.AddArc(_rect, 90, 90);
			}
		}
		else if (_fpAngle > 90 + _fpOAngle && _fpAngle < 180)
		{
			//pointer on the lower part of the left side
			_points[0] = new PointF(_fpTabWidth + bounds.X, bounds.Height * 0.83F + bounds.Y);
			// The tip sits on the left edge of bounds, while the wedge base lies on the shifted
			// body's left side, between 58% and 83% of the height.
			_points[1] = new PointF(bounds.X, _fpTabHeight + bounds.Y);
			_points[2] = new PointF(_fpTabWidth + bounds.X, bounds.Height * 0.58F + bounds.Y);

			_rect.X += _fpTabWidth;
			_result.AddArc(_rect, 180, 90);
			_rect.X = bounds.Right - _diameter + _fpTabWidth;
			_result.AddArc(_rect, 270, 90);
			_rect.Y = bounds.Bottom - _diameter;
			_result.AddArc(_rect, 0, 90);
			_rect.X = bounds.Left + _fpTabWidth;
			_result.AddArc(_rect, 90, 90);
			// The wedge is added after the bottom-left arc. CloseFigure then joins it back up to
			// the top-left arc.
			_result.AddLine(_points[0], _points[1]);
			_result.AddLine(_points[1], _points[2]);
		}
		else if (_fpAngle > 180 && _fpAngle < 180 + (90 - _fpOAngle))
		{
			//pointer on the upper part of the left side
			if (_fpJAdjValue < 0)
			{
				// Both offsets are negative, so the body is shifted right and down and the tip
				// stays at the top-left corner of bounds.
				_points[0] = new PointF(_fpTabWidth + bounds.X, bounds.Height * 0.42F + _fpTabHeight + bounds.Y);
				_points[1] = new PointF(bounds.X, bounds.Y);
				_points[2] = new PointF(_fpTabWidth + bounds.X, bounds.Height * 0.17F + _fpTabHeight + bounds.Y);

				_rect.X += _fpTabWidth;
				_rect.Y += _fpTabHeight;
				_result.AddArc(_rect, 180, 90);
				_rect.X = bounds.Right - _diameter + _fpTabWidth;
				_result.AddArc(_rect, 270, 90);
				// The bottom arcs also carry the vertical shift, so the body keeps its full height
				// below the tip.
				_rect.Y = bounds.Bottom - _diameter + _fpTabHeight;
				_result.AddArc(_rect, 0, 90);
				_rect.X = bounds.Left + _fpTabWidth;
				_result.AddArc(_rect, 90, 90);
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);
			}
			else
			{
				_points[0] = new PointF(_fpTabWidth + bounds.X, bounds.Height * 0.42F + bounds.Y);
				_points[1] = new PointF(bounds.X, _fpTabHeight + bounds.Y);
				_points[2] = new PointF(_fpTabWidth + bounds.X, bounds.Height * 0.17F + bounds.Y);

				_rect.X += _fpTabWidth;
				_result.AddArc(_rect, 180, 90);
				_rect.X = bounds.Right - _diameter + _fpTabWidth;
				_result.AddArc(_rect, 270, 90);
				_rect.Y = bounds.Bottom - _diameter;
				_result.AddArc(_rect, 0, 90);
				_rect.X = bounds.Left + _fpTabWidth;
				_result.AddArc(_rect, 90, 90);
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);
			}
		}
		else if (_fpAngle > 180 + (90 - _fpOAngle) && _fpAngle <= 270)
		{
			//pointer on the left part of the top side
			if (_fpIAdjValue < 0)
			{
				// The base points lie on the shifted top edge, at 17% and 42% of the width beyond
				// the horizontal shift.
				_points[0] = new PointF(_fpTabWidth + 0.17F * bounds.Width + bounds.X, _fpTabHeight + bounds.Y);
				_points[1] = new PointF(bounds.X, bounds.Y);
				_points[2] = new PointF(_fpTabWidth + 0.42F * bounds.Width + bounds.X, _fpTabHeight + bounds.Y);

				_rect.X += _fpTabWidth;
				_rect.Y += _fpTabHeight;

				_result.AddArc(_rect, 180, 90);
				// The wedge is added directly after the top-left arc, so it interrupts the top
				// edge.
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);

				_rect.X = bounds.Right - _diameter + _fpTabWidth;
				_result.AddArc(_rect, 270, 90);

				_rect.Y = bounds.Bottom - _diameter + _fpTabHeight;
				_result.AddArc(_rect, 0, 90);

				_rect.X = bounds.Left + _fpTabWidth;
				_result.AddArc(_rect, 90, 90);
			}
			else
			{
				_points[0] = new PointF(bounds.Width * 0.17F + bounds.X, _fpTabHeight + bounds.Y);
				// Adj1 is positive here, so the tip keeps its x offset but sits on bounds.Y, with
				// the body shifted down by tabHeight.
				_points[1] = new PointF(bounds.X + _fpTabWidth, bounds.Y);
				_points[2] = new PointF(0.42F * bounds.Width + bounds.X, _fpTabHeight + bounds.Y);

				_rect.Y += _fpTabHeight;

				_result.AddArc(_rect, 180, 90);
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);
				_rect.X = bounds.Right - _diameter;
				_result.AddArc(_rect, 270, 90);
				_rect.Y = bounds.Bottom - _diameter + _fpTabHeight;
				_result.AddArc(_rect, 0, 90);
				_rect.X = bounds.Left;
				_result.AddArc(_rect, 90, 90);
			}
		}
		else if (_fpAngle > 270 && _fpAngle < 270 + _fpOAngle)
		{
			//pointer on the right part of the top side
			_points[0] = new PointF(0.58F * bounds.Width + bounds.X, _fpTabHeight + bounds.Y);
			// The tip is above the top edge. The base spans 58% to 83% of the width on the shifted
			// top side.
			_points[1] = new PointF(bounds.X + _fpTabWidth, bounds.Y);
			_points[2] = new PointF(0.83F * bounds.Width + bounds.X, _fpTabHeight + bounds.Y);

			_rect.Y += _fpTabHeight;
			_result.AddArc(_rect, 180, 90);
			_result.AddLine(_points[0], _points[1]);
			_result.AddLine(_points[1], _points[2]);
			_rect.X = bounds.Right - _diameter;
			_result.AddArc(_rect, 270, 90);
			_rect.Y = bounds.Bottom - _diameter + _fpTabHeight;
			_result.AddArc(_rect, 0, 90);
			_rect.X = bounds.Left;
			_result.AddArc(_rect, 90, 90);
		}
		else if (_fpAngle > 270 + _fpOAngle && _fpAngle < 360)
		{
			//pointer on the upper part of the right side
			if (_fpJAdjValue < 0)
			{
				// A negative Adj2 shifts the body down. The wedge base sits on the right edge at
				// 17% and 42% of the height below the shifted top.
				_points[0] = new PointF(bounds.Width + bounds.X, _fpTabHeight + bounds.Height * 0.17F + bounds.Y);
				_points[1] = new PointF(bounds.X + _fpTabWidth, bounds.Y);
				_points[2] = new PointF(bounds.Width + bounds.X, 0.42F * bounds.Height + _fpTabHeight + bounds.Y);

				_rect.Y += _fpTabHeight;

				_result.AddArc(_rect, 180, 90);
				_rect.X = bounds.Right - _diameter;
				_result.AddArc(_rect, 270, 90);
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);
				_rect.Y = bounds.Bottom - _diameter + _fpTabHeight;
				_result.AddArc(_rect, 0, 90);
				_rect.X = bounds.Left;
				_result.AddArc(_rect, 90, 90);
			}
			else
			{
				_points[0] = new PointF(bounds.Width + bounds.X, bounds.Height * 0.17F + bounds.Y);
				// Adj2 is not negative here, so the tip keeps both offsets and the body stays
				// inside bounds.
				_points[1] = new PointF(bounds.X + _fpTabWidth, bounds.Y + _fpTabHeight);
				_points[2] = new PointF(bounds.Width + bounds.X, 0.42F * bounds.Height + bounds.Y);

				_result.AddArc(_rect, 180, 90);
				_rect.X = bounds.Right - _diameter;
				_result.AddArc(_rect, 270, 90);
				_result.AddLine(_points[0], _points[1]);
				_result.AddLine(_points[1], _points[2]);
				_rect.Y = bounds.Bottom - _diameter;
				_result.AddArc(_rect, 0, 90);
				_rect.X = bounds.Left;
				_result.AddArc(_rect, 90, 90);
			}
		}

		// CloseFigure closes whatever segments the matched sector added.
		_result.CloseFigure();
		return _result;
	}

	/// <summary>
	/// Repeats CreatePath's adjust-value parsing and sector tests on the element's own size, so
	/// that the text rectangle follows the body shift. Changing the sectors in only one of the two
	/// methods would misplace the text.
	/// </summary>
	internal override void RenderDecoration() {

		graphics.__n4e07408562bedb8b60ce05c1();

		float _TabHeight = 0, _TabWidth = 0;
		float _fpIAdjValue = 1111;
		float _fpJAdjValue = 26041;

		// Stays an empty rectangle at the origin if the angle lands on a sector boundary that none
		// of the tests below match.
		RectangleF _rectf = new RectangleF();

		//get adjust value
		ArrayList _list = element.atkk.afru;
		if (_list.Count > 0)
		{
			IEnumerator Enumerator = _list.GetEnumerator();
			try
			{
				while (Enumerator.MoveNext())
				{
					AdjustValue myElement = (AdjustValue)Enumerator.Current;
					switch (myElement.xdr())
					{
						case 327://Adj1
							_fpIAdjValue = Convert.ToSingle(myElement.xdq());
							break;
						case 328://Adj2
							_fpJAdjValue = Convert.ToSingle(myElement.xdq());
							break;
					}
				}
			}
			finally
			{
				IDisposable disposable = Enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}

			// The size comes from element.atku() and atkw() rather than from a bounds argument.
			// These are the same values used as width and height below.
			_TabWidth = Math.Abs(element.atku() * (_fpIAdjValue / 21600));
			_TabHeight = Math.Abs(element.atkw() * (_fpJAdjValue / 21600));
		}
		else
		{
			_TabWidth = element.atku() * Math.Abs(_fpIAdjValue / 21600);
			_TabHeight = element.atkw() * Math.Abs(_fpJAdjValue / 21600);
		}

		float _width = element.atku();
		float _height = element.atkw();

		// The same diagonal angle as in CreatePath, so both methods share the same sector limits.
		float _fpOAngle = (float)(Math.Atan(_width / _height) * 180 / Math.PI);
		float _fpAngle = 0;

		if (_fpIAdjValue > 0 && _fpJAdjValue > 0)
		{
			if (_TabWidth < _width / 2 && _TabHeight > _height)
				_fpAngle = 90 + (float)(Math.Atan((_width / 2 - _TabWidth) / (_TabHeight - _height / 2)) * 180 / Math.PI);
			else if (_TabWidth > _width && _TabHeight < _height / 2)
				_fpAngle = 360 - (float)(Math.Atan((_height / 2 - _TabHeight) / (_TabWidth - _width / 2)) * 180 / Math.PI);
			else
				_fpAngle = (float)(Math.Atan(_TabHeight / _TabWidth) * 180 / Math.PI);
		}
		else if (_fpIAdjValue < 0 && _fpJAdjValue > 0)
		{
			if (_TabHeight > _height / 2)
				_fpAngle = 90 + (float)(Math.Atan((_width / 2 + _TabWidth) / (_TabHeight - _height / 2)) * 180 / Math.PI);
			else
				_fpAngle = 180 + (float)(Math.Atan((_height / 2 - _TabHeight) / (_TabWidth + _width / 2)) * 180 / Math.PI);
		}
		else if (_fpIAdjValue < 0 && _fpJAdjValue < 0)
		{
			_fpAngle = 180 + (float)(Math.Atan((_height / 2 + _TabHeight) / (_TabWidth + _width / 2)) * 180 / Math.PI);
		}
		else if (_TabWidth > _width / 2)
		{
			_fpAngle = 360 - (float)(Math.Atan((_height / 2 + _TabHeight) / (_TabWidth - _width / 2)) * 180 / Math.PI);
		}
		else
		{
			_fpAngle = 180 + (float)(Math.Atan((_height / 2 + _TabHeight) / (_width / 2 - _TabWidth)) * 180 / Math.PI);
		}

		//text area follows the bubble body, which is shifted away from the pointer
		if (_fpAngle > 0 && _fpAngle < 90 - _fpOAngle)
		{
			// Sectors that do not shift the body use element.atlb() unchanged.
			_rectf = element.atlb();
		}
		else if (_fpAngle > 90 - _fpOAngle && _fpAngle < 90)
		{
			_rectf = element.atlb();
		}
		else if (_fpAngle > 90 && _fpAngle < 90 + _fpOAngle)
		{
			// Matches CreatePath: only a negative Adj1 shifts the body right in this sector.
			if (_fpIAdjValue < 0)
				_rectf = new RectangleF(element.atkx() + _TabWidth, element.atkz(), element.atlb().Width, element.atlb().Height);
			else
				_rectf = element.atlb();
		}
		else if (_fpAngle > 90 + _fpOAngle && _fpAngle < 180)
		{
			// The body is always shifted right here. The text keeps atlb()'s size and moves by the
			// tab width.
			_rectf = new RectangleF(element.atkx() + _TabWidth, element.atkz(), element.atlb().Width, element.atlb().Height);
		}
		else if (_fpAngle > 180 && _fpAngle < 180 + (90 - _fpOAngle))
		{
			// The shift follows CreatePath: both axes move for a negative Adj2, otherwise only the
			// x axis.
			if (_fpJAdjValue < 0)
				_rectf = new RectangleF(element.atkx() + _TabWidth, element.atkz() + _TabHeight, element.atlb().Width, element.atlb().Height);
			else
				_rectf = new RectangleF(element.atkx() + _TabWidth, element.atkz(), element.atlb().Width, element.atlb().Height);
		}
		else if (_fpAngle > 180 + (90 - _fpOAngle) && _fpAngle <= 270)
		{
			// A negative Adj1 shifts both axes. Otherwise only the y axis moves, because the tip
			// keeps its x offset.
			if (_fpIAdjValue < 0)
				_rectf = new RectangleF(element.atkx() + _TabWidth, element.atkz() + _TabHeight, element.atlb().Width, element.atlb().Height);
			else
				_rectf = new RectangleF(element.atkx(), element.atkz() + _TabHeight, element.atlb().Width, element.atlb().Height);
		}
		else if (_fpAngle > 270 && _fpAngle < 270 + _fpOAngle)
		{
			// The body sits below the tip, so the text moves down by the tab height.
			_rectf = new RectangleF(element.atkx(), element.atkz() + _TabHeight, element.atlb().Width, element.atlb().Height);
		}
		else if (_fpAngle > 270 + _fpOAngle && _fpAngle < 360)
		{
			// Only a negative Adj2 shifts the body down. Otherwise the text stays at atlb().
			if (_fpJAdjValue < 0)
				_rectf = new RectangleF(element.atkx(), element.atkz() + _TabHeight, element.atlb().Width, element.atlb().Height);
			else
				_rectf = element.atlb();
		}

		if (!element.atkv().awvn())
		{
			// Unless awvn() returns true, the text rectangle shrinks by half of awvu() on every
			// side. For example, a value of 4 moves each edge inward by 2.
			_rectf.Inflate(-(element.atkv().awvu() / 2f), -(element.atkv().awvu() / 2f));
		}

		// The font offset is applied differently per alignment: it shifts x right for the two
		// bottom styles and narrows the width for the two top styles. Any other style leaves the
		// rectangle unchanged.
		float _fontOffset = ShapeDrawingHelper.GetFontOffset(element.atld());
		ArrowStyle _alignment = element.atlf();
		if (_alignment == ArrowStyle.BottomBaseline || _alignment == ArrowStyle.BottomCenteredBaseline)
		{
			_rectf.X += _fontOffset;
		}
		else if (_alignment == ArrowStyle.Top || _alignment == ArrowStyle.TopCenteredBaseline)
		{
			_rectf.Width -= _fontOffset;
		}

		// Draws into the adjusted rectangle. element.atlf() is read again here, so it supplies the
		// same value held in _alignment.
		ShapeDrawingHelper.DrawLabelText(graphics, element, _rectf, element.atlo(), element.atlj(), element.atld(), element.atle(), element.atlf(), element.atlg());
	}

}
