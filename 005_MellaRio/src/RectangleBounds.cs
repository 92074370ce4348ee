/*
 * Grows a rectangle in place so that it covers a given point, handling each axis separately.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

internal struct RectangleBounds {
	// Methods
	public static void ExpandToInclude(ref RectangleF rect, PointF point) {
		ExpandHorizontally(ref rect, point.X);
		ExpandVertically(ref rect, point.Y);
	}

	public static void ExpandHorizontally(ref RectangleF rect, float x) {
		if (x < rect.X) {
			// Width is computed from the old Right before X moves. For example, X=10 and Width=5
			// with x=4 gives Width 11 and X 4.
			rect.Width = rect.Right - x;
			rect.X = x;
		} else if (x > rect.Right) {
			// Only the right edge moves here; X stays where it was.
			rect.Width = x - rect.X;
		}
	}

	public static void ExpandVertically(ref RectangleF rect, float y) {
		if (y < rect.Y) {
			rect.Height = rect.Bottom - y;
			rect.Y = y;
		} else if (y > rect.Bottom) {
			rect.Height = y - rect.Y;
		}
	}
}
