/*
 * Chooses a System.Drawing ImageFormat by comparing a lower-cased name against strings produced by
 * RecordTableEnumerator.b, returning the format tied to the first equal comparison and otherwise a
 * fallback format. It also has two small PointF helpers: one zeroes an array in place and one
 * copies a single point. All methods are static and share no state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class ImageFormatResolver {
	// map an image extension to an ImageFormat, falling back to the given format
	public static ImageFormat ResolveImageFormat(string A_0, ImageFormat A_1) {
		// convert image name to lower case
		A_0 = A_0.ToLower();
		// Comparisons run in order, so the first one equal to the lower-cased name decides the
		// result; a null name throws at ToLower before any comparison.
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Png;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Emf;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Gif;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Jpeg;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Jpeg;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Jpeg;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Jpeg;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Tiff;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Tiff;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Bmp;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Bmp;
		}
		if (A_0 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)) {
			return ImageFormat.Bmp;
		}
		// When no comparison matches, a null fallback or Icon, MemoryBmp, Wmf or Exif becomes Bmp;
		// any other fallback, such as Png, is returned unchanged.
		if (A_1 == null
			|| A_1 == ImageFormat.Icon
			|| A_1 == ImageFormat.MemoryBmp
			|| A_1 == ImageFormat.Wmf
			|| A_1 == ImageFormat.Exif) {
			return ImageFormat.Bmp;
		}
		return A_1;
	}
	// reset every point in the array to the origin
	public static void ResetPoints(PointF[] A_0) {
		// A null array is left alone and an empty one loops zero times; elements are overwritten
		// in the caller's array.
		if (A_0 == null) {
			return;
		}
		for (int i = 0; i < A_0.Length; i++) {
			A_0[i] = new PointF(0, 0);
		}
	}
	// copy a PointF structure
	public static PointF ClonePoint(PointF A_0) {
		// The result is a separate value, so changing it leaves the argument unchanged.
		return new PointF(A_0.X, A_0.Y);
	}
}
