/*
 * Builds and caches the encoded 8×8 two-color image for each distinct hatch brush.
 * GetCachedPattern keys the cache on the brush's hatch style and both colors and calls
 * CreatePattern only on a miss. CreatePattern copies the brush's row bytes out of the shared
 * pattern table and paints each bit as the foreground or background color. A single lock object
 * guards every read and write of the shared Hashtable.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class HatchPatternCache
{
		internal const int PatternSize = 8;
		/// <summary>
		/// Pattern table holding eight consecutive bytes per hatch style, one byte per row, indexed
		/// by style value times eight.
		/// </summary>
		private static readonly byte[] patternData;
		private static readonly Hashtable cache;
		private static readonly object syncRoot;
		private HatchPatternCache()
		{
		}
		internal static byte[] GetCachedPattern(HatchBrush brush)
		{
			byte[] array = null;
			string text = BuildKey(brush);
			bool flag = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag);
				array = (byte[])cache[text];
			}
			finally
			{
				if (flag)
				{
					Monitor.Exit(syncRoot);
				}
			}
			if (array != null)
			{
				return array;
			}
			// Re-checks under the lock so that a thread which lost the race reuses the stored
			// array instead of creating and storing a second one.
			bool flag2 = false;
			try
			{
				Monitor.Enter(syncRoot, ref flag2);
				array = (byte[])cache[text];
				if (array == null)
				{
					array = CreatePattern(brush);
					cache[text] = array;
				}
			}
			finally
			{
				if (flag2)
				{
					Monitor.Exit(syncRoot);
				}
			}
			return array;
		}
		private static byte[] CreatePattern(HatchBrush brush)
		{
			byte[] array = new byte[8];
			// For example, style 3 copies table bytes 24 through 31.
			Array.Copy(patternData, (int)brush.HatchStyle * 8, array, 0, 8);
			byte[] result;
			using (MonochromeBitmap bitmap = new MonochromeBitmap(8, 8))
			{
				for (int i = 0; i < 8; i++)
				{
					for (int j = 0; j < 8; j++)
					{
						Color color;
						// Bit 7 - j of the row selects the color, so column 0 reads the high bit
						// (128) and column 7 the low bit (1).
						if ((array[i] & (128 >> j)) > 0)
						{
							color = brush.ForegroundColor;
						}
						else
						{
							color = brush.BackgroundColor;
						}
						// Row i is passed as y = 7 - i, so table row 0 lands on the bottom row of
						// the image.
						bitmap.ᜀ(j, 7 - i, color);
					}
				}
				using (MemoryStream memoryStream = new MemoryStream())
				{
					bitmap.ᜀ(memoryStream, ImageFormats.ᜅ);
					result = StreamHelper.ᜀ(memoryStream, false);
				}
			}
			return result;
		}
		private static string BuildKey(HatchBrush brush)
		{
			// Key combines the hatch style and the ARGB values of both colors, so brushes that
			// share a style but differ in color get separate entries.
			return string.Format(RecordTableEnumerator.b("01:8@1!ᬸ\u0c77ᬮ\u0c78ᬮ\u0c71ᭁᭂ\u0d61᭗\u0d6bᭃ᭕¡ᬷ\u0c70䨲", 1), new object[]
			{
				brush.HatchStyle,
				NumberFormatter2.ᜃ(brush.BackgroundColor.ToArgb()),
				NumberFormatter2.ᜃ(brush.ForegroundColor.ToArgb())
			});
		}
		static HatchPatternCache()
		{
			HatchPatternCache.cache = new Hashtable();
			HatchPatternCache.syncRoot = new object();
		}
}
