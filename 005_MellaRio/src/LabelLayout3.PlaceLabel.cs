/*
 * Draws a shape's text label. PlaceLabel collects the style's text settings into a NodeList. For
 * the two rotated orientations it also gives the render context a matrix: a rotation about the
 * rectangle's centre plus an offset picked by the vertical and horizontal alignment pair. It then
 * hands off to LabelPainter3.Paint. DrawAlignedText draws a string in one of three ways: as a
 * narrow stacked column, mapped onto StringFormat alignments, or rotated about the rectangle's
 * centre. ToStringAlignment and the three rounding helpers are small conversions used alongside.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial struct LabelLayout3 {
    static void PlaceLabel (
        RenderContext2 A_0,
        ShapeStyle5 A_1,
        RectangleF A_2)
    {
        LabelPainter3 l1;
        NodeList      l2;
        SizeF         l3;
        float         l4;
        Point         l5;
        ShapeKind2    l6, l7;
        bool          l8;
        Matrix        l9;

        // Entries go in this order: text format, horizontal alignment, orientation, vertical
        // alignment. Only the two alignments are converted to StringAlignment first.
        l2 = new NodeList ();
        l2.Add (A_1.GetTextFormat ());
        l2.Append (ToStringAlignment (A_1.GetHorizontalAlignment ()));
        l2.Add (A_1.GetOrientation ());
        l2.Add (ToStringAlignment (A_1.GetVerticalAlignment ()));

        // Counter-clockwise text keeps the rectangle's position and height but takes the unbounded
        // measured text width. For example, (10,20,200,50) with text 80 wide becomes
        // (10,20,80,50), so the centre computed below is (50,45).
        if (A_1.GetOrientation () == FillStyle3.RotateCounterClockwise) {
            l3 = MeasureText (A_0, A_1.GetText (), A_1.GetFont (), new SizeF (int.MaxValue, int.MaxValue));

            A_2 = new RectangleF (A_2.X, A_2.Y, l3.Width, A_2.Height);
        }

        // The painter is built after the width adjustment, so it receives the narrowed rectangle.
        l1 = new LabelPainter3 (A_2, l2, A_1);
        l6 = A_1.GetVerticalAlignment ();
        l7 = A_1.GetHorizontalAlignment ();

        // Only these two orientations touch the transform; any other orientation paints with the
        // context's transform as it is.
        if (A_1.GetOrientation () == FillStyle3.RotateClockwise || A_1.GetOrientation () == FillStyle3.RotateCounterClockwise) {
            if (A_1.GetOrientation () == FillStyle3.RotateClockwise) {
                l4 = 90.0f;
            } else {
                l4 = -90.0f;
            }

            // The centre is truncated to whole units. For example, a rectangle of (10.5,20,101,40)
            // gives (61,40).
            l5 = new Point ((int)(A_2.Left + A_2.Width / 2), (int)(A_2.Top + A_2.Height / 2));
            l9 = new Matrix ();
            // Matrix methods default to MatrixOrder.Prepend, so each Translate below is applied to
            // points before this rotation. Its offsets are therefore in the label's unrotated
            // frame.
            l9.RotateAt (l4, new PointF (l5.X, l5.Y));

            // The vertical alignment (l6) and horizontal alignment (l7) together pick one offset;
            // a pair matching no branch keeps the bare rotation. Example for Center/Center: centre
            // X 61 and style width 100 give Translate(0, -(61 - 50)) = (0, -11).
            if (l6 == ShapeKind2.Center && l7 == ShapeKind2.Center) {
                l9.Translate (0, -(l5.X - A_1.GetWidth () / 2));
            } else if (l6 == ShapeKind2.Top && l7 == ShapeKind2.Center) {
                l9.Translate (A_2.Height / 2 - A_2.Width / 2, A_2.Height / 2 - (l5.X - A_1.GetWidth () / 2) - 5);
            } else if (l6 == ShapeKind2.Top && l7 == ShapeKind2.Left) {
                l9.Translate (A_2.Height / 2 - A_2.Width / 4, A_2.Height / 2 - l5.X - 5);
            } else if (l6 == ShapeKind2.Top && l7 == ShapeKind2.Right) {
                // Several branches split on whether the style's width exceeds the rectangle's
                // width. The offset then builds from one measure or the other.
                if (A_1.GetWidth () > A_2.Width) {
                    l9.Translate (A_2.Height / 2 - A_2.Width / 2, A_1.GetHeight () / 2 + A_1.GetWidth () / 2);
                } else {
                    l9.Translate (A_2.Height / 2 - A_2.Width / 2, A_1.GetHeight () / 2 - A_1.GetWidth () / 2);
                }
            } else if (l6 == ShapeKind2.Top && l7 == ShapeKind2.Justify) {
                l9.Translate (A_2.Height / 2 - A_2.Width / 4, A_2.Height / 2 - l5.X - 5);
            } else if (l6 == ShapeKind2.Center && l7 == ShapeKind2.Left) {
                l9.Translate (0, -(l5.X - A_2.Left));
            } else if (l6 == ShapeKind2.Center && l7 == ShapeKind2.Right) {
                l9.Translate (0, -(l5.X - A_1.GetWidth () + A_2.Left));
            } else if (l6 == ShapeKind2.Center && l7 == ShapeKind2.Justify) {
                l9.Translate (0, -(l5.X - A_2.Left));
            } else if (l6 == ShapeKind2.Bottom && l7 == ShapeKind2.Left) {
                if (A_2.Width > A_1.GetWidth ()) {
                    l9.Translate (-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_1.GetWidth ()));
                } else {
                    l9.Translate (-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_2.Width / 2 - A_2.Left));
                }
            } else if (l6 == ShapeKind2.Bottom && l7 == ShapeKind2.Center) {
                if (A_2.Width > A_1.GetWidth ()) {
                    l9.Translate (-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_1.GetWidth () / 2 - A_2.Left));
                } else {
                    l9.Translate (-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 - (A_1.GetWidth () / 2 - A_2.Width / 2) - A_2.Left));
                }
            } else if (l6 == ShapeKind2.Bottom && l7 == ShapeKind2.Right) {
                if (A_2.Width > A_1.GetWidth ()) {
                    l9.Translate (-(A_2.Height / 2 - A_1.GetWidth ()), -(A_2.Height / 2 + A_1.GetWidth () / 2 + A_2.Left));
                } else {
                    l9.Translate (-(A_2.Height / 2 - (A_1.GetWidth () - A_2.Width + 10)), -(A_2.Height / 2 - A_1.GetWidth () / 2 - A_2.Left));
                }
            } else if (l6 == ShapeKind2.Bottom && l7 == ShapeKind2.Justify) {
                if (A_2.Width > A_1.GetWidth ()) {
                    l9.Translate (-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_1.GetWidth ()));
                } else {
                    l9.Translate (-(A_2.Height / 2 - A_2.Width / 2), -(A_2.Height / 2 + A_2.Width / 2 - A_2.Left));
                }
            } else if (l6 == ShapeKind2.Justify && l7 == ShapeKind2.Left) {
                l9.Translate (l5.X - A_2.Height / 2, l5.Y - A_2.Width / 2);
            } else if (l6 == ShapeKind2.Justify && l7 == ShapeKind2.Center) {
                if (A_1.GetWidth () < A_2.Width) {
                    l9.Translate (l5.X - A_2.Height / 2, l5.Y - A_1.GetWidth () / 2);
                } else {
                    // The shift is a quarter of how far the style is wider than the rectangle.
                    // Width 120 against 80 gives 10, moving x by -10 and y by +10.
                    Single l11 = (A_1.GetWidth () - A_2.Width) / 4;

                    l9.Translate (l5.X - A_2.Height / 2 - l11, l5.Y + l11);
                }
            } else if (l6 == ShapeKind2.Justify && l7 == ShapeKind2.Right) {
                if (A_1.GetWidth () < A_2.Width) {
                    l9.Translate (l5.X - A_2.Height / 2, A_2.Height / 2 - A_2.Width / 2 + A_1.GetWidth () / 2);
                } else {
                    // Here the whole overflow is used: width 120 against 80 shifts x by -40.
                    Single l10 = (A_1.GetWidth () - A_2.Width);

                    l9.Translate (l5.X - A_2.Height / 2 - l10, l5.Y + A_1.GetWidth () / 2);
                }
            } else if (l6 == ShapeKind2.Justify && l7 == ShapeKind2.Justify) {
                l9.Translate (l5.X - A_2.Height / 2, l5.Y - A_2.Width / 2);
            }

            A_0.MultiplyTransform (l9);
        }

        // C# % keeps the sign, so rotations such as 0, 90, -180 or 270 all give true. The flag is
        // forced to false when VerticalLevel and HorizonmiteTro are both High.
        l8 = A_1.GetRotation () % 90 == 0;
        if (A_1.VerticalLevel == Level2.High && A_1.HorizonmiteTro == Level2.High) {
            l8 = false;
        }

        l1.Paint (A_0, l8);
    }

    static void DrawAlignedText (
        RenderContext2 A_0,
        ShapeStyle5 A_1,
        RectangleF A_2,
        string A_3,
        int A_4,
        Font A_5,
        Color A_6,
        ShapeKind2 A_7,
        ShapeKind2 A_8)
    {
        int       l1;
        SizeF     l2;
        Single    l3;
        int       l4, l5;
        Double    l6;
        Single    l7;
        StringFormat l9;
        SizeF     l10;
        RectangleF l11;

        // A fresh StringFormat copies the typographic defaults before its flags change. LineLimit
        // lays out only lines that fit entirely in the rectangle.
        l9 = new StringFormat (StringFormat.GenericTypographic);
        l9.FormatFlags |= StringFormatFlags.LineLimit;
        l2 = MeasureText (A_0, A_3, A_5, new SizeF (int.MaxValue, int.MaxValue));

        if (A_1.GetOrientation () == FillStyle3.Stacked) {
            // Stacked text uses a fixed 12-unit column. l7 estimates its length as the average
            // character width times 2n-1 slots. For example, "ABC" measuring 30 wide gives 10 × 5
            // = 50.
            l3 = 12;
            l4 = A_3.Length;
            l5 = l4 * 2 - 1;
            l7 = l2.Width / l4 * l5;

            // A_7 is the horizontal alignment and A_8 the vertical one. Each pair only moves or
            // narrows the rectangle; Alignment and LineAlignment stay at their defaults in this
            // branch. Right starts the column 6 units before the right edge, Justify starts it 12
            // before. Vertical Center offsets Y by half the height less half of l7; Bottom offsets
            // it by half the height.
            if (A_7 == ShapeKind2.Center && A_8 == ShapeKind2.Center) {
                A_2 = new RectangleF (A_2.X + A_2.Width / 2 - l3 / 2, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Left && A_8 == ShapeKind2.Top) {
                A_2 = new RectangleF (A_2.X, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Center && A_8 == ShapeKind2.Top) {
                A_2 = new RectangleF (A_2.X + A_2.Width / 2 - l3 / 2, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Right && A_8 == ShapeKind2.Top) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3 / 2, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Justify && A_8 == ShapeKind2.Top) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Left && A_8 == ShapeKind2.Center) {
                A_2 = new RectangleF (A_2.X, A_2.Y + A_2.Height / 2 - l7 / 2, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Right && A_8 == ShapeKind2.Center) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3 / 2, A_2.Y + A_2.Height / 2 - l7 / 2, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Justify && A_8 == ShapeKind2.Center) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3, A_2.Y + A_2.Height / 2 - l7 / 2, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Left && A_8 == ShapeKind2.Bottom) {
                A_2 = new RectangleF (A_2.X, A_2.Y + A_2.Height / 2, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Center && A_8 == ShapeKind2.Bottom) {
                A_2 = new RectangleF (A_2.X + A_2.Width / 2 - l3 / 2, A_2.Y + A_2.Height / 2, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Right && A_8 == ShapeKind2.Bottom) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3 / 2, A_2.Y + A_2.Height / 2, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Justify && A_8 == ShapeKind2.Bottom) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3, A_2.Y + A_2.Height / 2, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Left && A_8 == ShapeKind2.Justify) {
                A_2 = new RectangleF (A_2.X, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Center && A_8 == ShapeKind2.Justify) {
                A_2 = new RectangleF (A_2.X + A_2.Width / 2 - l3 / 2, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Right && A_8 == ShapeKind2.Justify) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3 / 2, A_2.Y, l3, A_2.Height);
            } else if (A_7 == ShapeKind2.Justify && A_8 == ShapeKind2.Justify) {
                A_2 = new RectangleF (A_2.X + A_2.Width - l3, A_2.Y, l3, A_2.Height);
            }
        } else {
            // Outside stacked mode, the alignments go straight into the StringFormat. This uses
            // the same mapping as ToStringAlignment below.
            l9.Alignment = ToStringAlignment (A_7);
            l9.LineAlignment = ToStringAlignment (A_8);
        }

        // Only the magnitude picks the path, so 90 and -90 share a branch. The rotation still uses
        // -A_4, so they turn in opposite directions.
        l1 = Math.Abs (A_4);
        if (l1 == 0) {
            A_0.DrawString (A_3, A_5, new SolidBrush (A_6), A_2, l9);
        } else if (l1 == 90) {
            // Origin moves to the rectangle centre before rotating. Text therefore turns about the
            // centre rather than the corner.
            A_0.TranslateTransform (A_2.Left + A_2.Width / 2, A_2.Top + A_2.Height / 2);
            A_0.RotateTransform ((Single)(-A_4));
            // Width and height swap and the box is centred on the origin. For example, a 200×50
            // rectangle becomes (-25,-100,50,200).
            A_2 = new RectangleF (-A_2.Height / 2, -A_2.Width / 2, A_2.Height, A_2.Width);
            A_0.DrawString (A_3, A_5, new SolidBrush (A_6), A_2, l9);
            // The translate/rotate pair is undone with ResetTransform, not by restoring a saved
            // state.
            A_0.ResetTransform ();
        } else {
            // The rectangle's diagonal bounds the measuring width. For example, 30×40 gives 50,
            // truncated to int for MeasureString.
            l6 = Math.Sqrt (Math.Pow (A_2.Width, 2) + Math.Pow (A_2.Height, 2));

            // Assigning NoWrap replaces every flag, LineLimit included, so text stays on one line
            // for any angle.
            l9.FormatFlags = StringFormatFlags.NoWrap;

            l10 = A_0.MeasureString (A_3, A_5, (int)l6, l9);
            A_0.TranslateTransform (A_2.Left + A_2.Width / 2, A_2.Top + A_2.Height / 2);
            A_0.RotateTransform ((Single)(-A_4));
            // The measured box is centred on the rotated origin. Text therefore spins about the
            // original rectangle's centre.
            l11 = new RectangleF (-l10.Width / 2, -l10.Height / 2, l10.Width, l10.Height);
            A_0.DrawString (A_3, A_5, new SolidBrush (A_6), l11, l9);
            A_0.ResetTransform ();
        }
    }

    /// <summary>
    /// Left and Top map to Near, Right and Bottom to Far, and Center to Center. Justify and any
    /// other value fall through to Near.
    /// </summary>
    public static StringAlignment ToStringAlignment (ShapeKind2 A_0)
    {
        if (A_0 == ShapeKind2.Center) {
            return StringAlignment.Center;
        } else if (A_0 == ShapeKind2.Left) {
            return StringAlignment.Near;
        } else if (A_0 == ShapeKind2.Top) {
            return StringAlignment.Near;
        } else if (A_0 == ShapeKind2.Bottom) {
            return StringAlignment.Far;
        } else if (A_0 == ShapeKind2.Right) {
            return StringAlignment.Far;
        }

        return StringAlignment.Near;
    }

    /// <summary>
    /// Rounds toward positive infinity. For example, 2.1 becomes 3 and -2.1 becomes -2.
    /// </summary>
    internal static int RoundUp (double A_0)
    {
        return (int)Math.Ceiling (A_0);
    }

    /// <summary>
    /// Rounds toward negative infinity. For example, 2.9 becomes 2 and -2.1 becomes -3.
    /// </summary>
    internal static int RoundDown (double A_0)
    {
        return (int)Math.Floor (A_0);
    }

    /// <summary>
    /// Adding 0.5 and then casting truncates toward zero. So 2.5 becomes 3, but -2.5 becomes -2 and
    /// -2.7 becomes -2.
    /// </summary>
    internal static int RoundHalfUp (double A_0)
    {
        return (int)(A_0 + 0.5);
    }
}
