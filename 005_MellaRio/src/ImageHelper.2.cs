    /*
     * Maps a file extension to a System.Drawing ImageFormat, with a fallback to a caller-supplied
     * default that becomes Bmp when it is null or one of four listed formats. Two small helpers
     * also reset every point in an array to the origin and copy a single PointF. None of the
     * methods share state.
     */
    using System.Drawing;
    using System.Drawing.Imaging;
    
    
    		internal partial class ImageHelper
    		{
    			public static ImageFormat GetImageFormat(string extension, ImageFormat defaultFormat)
    			{
    				// The same key b is passed to every RecordTableEnumerator.b call that produces
    				// the strings compared below.
    				int b = 5;
    				// Lowercasing makes the match ignore the caller's casing; a null extension
    				// throws here.
    				extension = extension.ToLower();
    				// Checks run top to bottom and the first match returns, so a string matching
    				// two branches gets the earlier format.
    				if (extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b))
    				{
    					return ImageFormat.Png;
    				}
    				if (extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b))
    				{
    					return ImageFormat.Emf;
    				}
    				if (extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b))
    				{
    					return ImageFormat.Gif;
    				}
    				if (extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b)
    					|| extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b)
    					|| extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b)
    					|| extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b))
    				{
    					return ImageFormat.Jpeg;
    				}
    				if (extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b)
    					|| extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b))
    				{
    					return ImageFormat.Tiff;
    				}
    				if (extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b)
    					|| extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b)
    					|| extension == global::MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", b))
    				{
    					return ImageFormat.Bmp;
    				}
    				// These checks compare references, so a default of Icon returns Bmp, while a
    				// default of Png is returned unchanged.
    				if (defaultFormat == null
    					|| (object)defaultFormat == (object)ImageFormat.Icon
    					|| (object)defaultFormat == (object)ImageFormat.MemoryBmp
    					|| (object)defaultFormat == (object)ImageFormat.Wmf
    					|| (object)defaultFormat == (object)ImageFormat.Exif)
    				{
    					return ImageFormat.Bmp;
    				}
    				return defaultFormat;
    			}
    
    
    			public static void ResetPoints(PointF[] points)
    			{
    				// A null array is ignored, and an empty array passes through the loop with no
    				// work.
    				if (points == null)
    				{
    					return;
    				}
    				for (int num = 0; num < points.Length; num++)
    				{
    					points[num] = new PointF(0f, 0f);
    				}
    			}
    
    
    			public static PointF ClonePoint(PointF point)
    			{
    				return new PointF(point.X, point.Y);
    			}
    		}
