/*
 * Axis-label layout helpers for a chart axis. MeasureAutoFitHeight scans the category or value
 * labels, and the two predicates decide from the range's visibility, layout mode, axis kind,
 * format kind and label angle whether labels are drawn. LayoutCellText and MeasureTextBlock
 * measure rotated label text, and LayoutCellText stores the half-extents of the end labels in apxl
 * and apxm. The date helpers move between serial numbers and DateTime in either date system.
 * FormatCellText picks date or number formatting, and CountListItems sums the nesting depth of
 * label items.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial struct AxisPainter
{
   /// <summary>
   /// Returns 1 unless the selected labels are vertical and there is more than one. Otherwise it
   /// returns the smallest step MathUtil.adhf gives from the blank counts around each non-blank
   /// label after the first. For example, with labels "", "", "A", "", "B", before is 2 when "A"
   /// ends the leading run and between becomes 1. At "B" half = min(2, 0.5) = 0.5, both counts
   /// become 0.5, and the step comes from adhf(2).
   /// </summary>
   private static int MeasureAutoFitHeight( AxisRange range )
   {
      TextMetrics metrics = range.apyi();
      IList items;
      bool vertical;
      // Category axes read from oax, oas and obb. Every other kind reads from oaz, oat and obc.
      if (range.apyj() != CellKind2.Category)
      {
         items = metrics.ajms().oaz();
         metrics.ajms().obc();
         vertical = metrics.ajms().oat;
      }
      else
      {
         items = metrics.ajms().oax();
         metrics.ajms().obb();
         vertical = metrics.ajms().oas;
      }
      if (!vertical)
      {
         return 1;
      }
      if (items.Count == 1)
      {
         return 1;
      }
      int best = int.MaxValue;
      float before = 0f;
      float between = 0f;
      bool leading = true;
      for (int index = 0; index < items.Count; index++)
      {
         LabelItem2 item = (LabelItem2)items[index];
         // A null or empty label counts as a blank slot: it adds to the leading gap until the
         // first real label, and to the running gap after it.
         if (item.__n5feceb66ffc86f38d952786c() == null || item.__n5feceb66ffc86f38d952786c().Equals(""))
         {
            if (leading)
            {
               before++;
            }
            else
            {
               between++;
            }
            continue;
         }
         if (leading)
         {
            // A real label in the first slot has no leading gap, so before is set to 100 and does
            // not limit the first half-gap. A real label after a zero-length leading run returns 1
            // at once.
            if (index == 0)
            {
               before = 100f;
            }
            if (!(before > 0f))
            {
               return 1;
            }
            leading = false;
            continue;
         }
         float half;
         if (before < between / 2f)
         {
            half = before;
         }
         else
         {
            half = between / 2f;
         }
         // between is not reset after a label, so it carries the halved value into the next gap's
         // count.
         between = half;
         before = between;
         int step = MathUtil.adhf(before + 1f + between);
         if (step <= 1)
         {
            return 1;
         }
         if (step < best)
         {
            best = step;
         }
      }
      // Reached when no second non-blank label followed the first, so no step was found.
      if (best == int.MaxValue)
      {
         return 1;
      }
      return best;
   }

   /// <summary>
   /// The checks run in order and the first match decides. Hidden ranges and LayoutMode2.None give
   /// false. Value and Series axes, and format kinds 60 and 12, give true. After those, a set
   /// __n5feceb66ffc86f38d952786c flag, a nonzero label angle, or kind 57 or 59 gives false.
   /// </summary>
   internal static bool IsTextDisplayed( AxisRange range, CellFormat4 cellFormat )
   {
      if (!range.__n19581e27de7ced00ff1ce50b())
      {
         return false;
      }
      if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
      {
         return false;
      }
      if (range.apyj() == CellKind2.Value)
      {
         return true;
      }
      if (range.apyj() == CellKind2.Series)
      {
         return true;
      }
      if (cellFormat.__n4a44dc15364204a80fe80e90() == TokenKind3.Kind60)
      {
         return true;
      }
      if (cellFormat.__n4a44dc15364204a80fe80e90() == TokenKind3.Kind12)
      {
         return true;
      }
      if (range.__n5feceb66ffc86f38d952786c())
      {
         return false;
      }
      if (range.apyn().__nef2d127de37b942baad06145() != 0)
      {
         return false;
      }
      if (cellFormat.__n4a44dc15364204a80fe80e90() == TokenKind3.Kind57)
      {
         return false;
      }
      if (cellFormat.__n4a44dc15364204a80fe80e90() == TokenKind3.Kind59)
      {
         return false;
      }
      return true;
   }

   /// <summary>
   /// True only for visible Category or Date ranges whose text is not already displayed, whose
   /// __n5feceb66ffc86f38d952786c flag is set, whose format kind is not 57 or 59, and whose label
   /// angle is neither 0 nor ±90, for example 45.
   /// </summary>
   internal static bool NeedsNumericLayout( AxisRange range, CellFormat4 cellFormat )
   {
      if (!range.__n19581e27de7ced00ff1ce50b())
      {
         return false;
      }
      if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
      {
         return false;
      }
      if (IsTextDisplayed(range, cellFormat))
      {
         return false;
      }
      if (range.apyj() != CellKind2.Category && range.apyj() != CellKind2.Date)
      {
         return false;
      }
      if (!range.__n5feceb66ffc86f38d952786c())
      {
         return false;
      }
      if (cellFormat.__n4a44dc15364204a80fe80e90() == TokenKind3.Kind57)
      {
         return false;
      }
      if (cellFormat.__n4a44dc15364204a80fe80e90() == TokenKind3.Kind59)
      {
         return false;
      }
      if (Math.Abs(range.apyn().__nef2d127de37b942baad06145()) == 90)
      {
         return false;
      }
      if (range.apyn().__nef2d127de37b942baad06145() == 0)
      {
         return false;
      }
      return true;
   }

   /// <summary>
   /// Width and height are maxima taken separately, so they can come from different labels. An
   /// empty list yields 0×0.
   /// </summary>
   internal static Size MeasureTextBlock( RenderContext3 context, IList items, int angle, LabelStyle labelStyle, SizeF bounds )
   {
      TextMetrics metrics = labelStyle.aaaq().apyi();
      // bounds is a SizeF value copy, so adding 4 to its width changes only the measuring bounds
      // here and not the caller's value.
      bounds.Width += 4f;
      int width = 0;
      int height = 0;
      for (int index = 0; index < items.Count; index++)
      {
         LabelItem2 item = (LabelItem2)items[index];
         string text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), item.__n5feceb66ffc86f38d952786c(), item.__nd4735e3a265e16eee03f5971(), item.__n6b86b273ff34fce19d6b804e());
         Size size = TextLayoutHelper.MeasureRotatedText(context, text, angle, labelStyle.__n5feceb66ffc86f38d952786c(), bounds, TextAlignment.Center, TextAlignment.Center);
         if (size.Width > width)
         {
            width = size.Width;
         }
         if (size.Height > height)
         {
            height = size.Height;
         }
      }
      return new Size(width, height);
   }

   /// <summary>
   /// Only the first and last tick values are measured, because only their half-widths (horizontal)
   /// or half-heights are stored as the end overhangs. A single value is both first and last, and
   /// an empty list stores 0 for both.
   /// </summary>
   internal static void LayoutCellText( RenderContext3 context, AxisRange range, CellFormat4 cellFormat, bool horizontal )
   {
      if (range.__n6f4b6612125fb3a0daecd279() == LayoutMode2.None)
      {
         return;
      }
      TextMetrics metrics = range.apyi();
      CellStyle style = cellFormat.afib().gzj(0);
      TokenKind3 kind = cellFormat.__n4a44dc15364204a80fe80e90();
      LabelStyle labelStyle = range.apyn();
      string numberFormat = style != null ? style.__n4523540f1504cd17100c4835() : "";
      bool formatFlag = style != null && style.__n4ec9599fc203d176a301536c();
      bool useStyleFormat = false;
      if (labelStyle.__n4e07408562bedb8b60ce05c1() && style != null)
      {
         useStyleFormat = true;
      }
      int firstHalf = 0;
      int lastHalf = 0;
      for (int index = 0; index < range.apxn.Count; index++)
      {
         if (index != 0 && index != range.apxn.Count - 1)
         {
            continue;
         }
         string text;
         // Each value is scaled by 10 raised to the truncated integer exponent from apyc. For
         // example, 3 with exponent 2 becomes 300.
         double value = (double)range.apxn[index] * Math.Pow(10.0, (double)((int)range.apyc().__n6b86b273ff34fce19d6b804e()));
         if (useStyleFormat)
         {
            if (AngleMath.awiz(kind))
            {
               // Once replaced, numberFormat keeps the new value for the later iteration too.
               numberFormat = RecordTableEnumerator.b("", 17);
            }
            text = TextFormatter2.wtg(metrics.__n3d914f9348c9cc0ff8a79716(), value, numberFormat, formatFlag);
         }
         else
         {
            text = FormatCellText(range, value);
         }
         Size size = TextLayoutHelper.MeasureRotatedText(range.apyi().__n5feceb66ffc86f38d952786c(), text, labelStyle.__nef2d127de37b942baad06145(), labelStyle.__n5feceb66ffc86f38d952786c(), range.apyi().ajmt().gzw.Size, TextAlignment.Center, TextAlignment.Center);
         if (index == 0)
         {
            firstHalf = horizontal ? size.Width / 2 : size.Height / 2;
         }
         if (index == range.apxn.Count - 1)
         {
            lastHalf = horizontal ? size.Width / 2 : size.Height / 2;
         }
      }
      // On a reversed range the first value is drawn at the far end, so the two overhangs trade
      // places.
      if (range.__n73475cb40a568e8da8a045ce())
      {
         int swap = firstHalf;
         firstHalf = lastHalf;
         lastHalf = swap;
      }
      range.apxl = firstHalf;
      range.apxm = lastHalf;
   }

   internal static DateTime ConvertSerialToDate( double serial, bool date1904 )
   {
      return MathUtil.adhc(serial, date1904);
   }

   /// <summary>
   /// The conversion result is cast to int, so any fractional part is dropped toward zero.
   /// </summary>
   internal static int DateToSerialNumber( DateTime date, bool date1904 )
   {
      return (int)MathUtil.adhc(date, date1904);
   }

   internal static string FormatCellText( AxisRange range, object value )
   {
      string format = range.apyn().__nd4735e3a265e16eee03f5971();
      bool formatFlag = range.apyn().__ne7f6c011776e8db7cd330b54();
      // Date-mode category or date axes turn the value into a date. Convert.ToInt32 rounds a
      // fractional serial to the nearest integer, with halves going to the even number.
      if ((range.apyj() == CellKind2.Category || range.apyj() == CellKind2.Date) && range.__n4e07408562bedb8b60ce05c1() == Direction.Date)
      {
         DateTime date = ConvertSerialToDate((double)Convert.ToInt32(value), range.apyi().__n7a61b53701befdae0eeeffae());
         // An empty format, or one that DateTime.ToString rejects with an exception, is replaced
         // by a fallback chosen by the range's base unit.
         bool valid = format != "";
         if (valid)
         {
            try
            {
               date.ToString(format);
            }
            catch
            {
               valid = false;
            }
         }
         if (!valid)
         {
            if (range.__nd4735e3a265e16eee03f5971() == Affine2D.Days)
            {
               format = RecordTableEnumerator.b("", 11);
            }
            else if (range.__nd4735e3a265e16eee03f5971() == Affine2D.Months)
            {
               format = RecordTableEnumerator.b("", 11);
            }
            else
            {
               format = RecordTableEnumerator.b("", 11);
            }
         }
         return InvariantFormatter.adik(range.apyi().__n3d914f9348c9cc0ff8a79716(), date, format);
      }
      return TextFormatter2.wtg(range.apyi().__n3d914f9348c9cc0ff8a79716(), value, format, formatFlag);
   }

   /// <summary>
   /// Counts whole unit boundaries crossed and ignores smaller parts. Days is the plain serial
   /// difference. For Months, Jan 31 to Feb 1 gives 1. For Years, Dec 31 to the next Jan 1 also
   /// gives 1.
   /// </summary>
   internal static int CalculateDateDifference( Affine2D unit, int serial, int baseSerial, bool date1904 )
   {
      DateTime date = ConvertSerialToDate((double)serial, date1904);
      DateTime baseDate = ConvertSerialToDate((double)baseSerial, date1904);
      if (unit == Affine2D.Days)
      {
         return serial - baseSerial;
      }
      if (unit == Affine2D.Months)
      {
         return (date.Year - baseDate.Year) * 12 + date.Month - baseDate.Month;
      }
      return date.Year - baseDate.Year;
   }

   /// <summary>
   /// Like CalculateDateDifference, but it adds one when the later date's smaller part is greater.
   /// For example, in Months, Jan 15 to Mar 20 gives 2 + 1 = 3. In Years, 2020-03-10 to 2022-05-01
   /// gives 2 + 1 = 3.
   /// </summary>
   internal static int CalculateDateDifferenceByUnit( Affine2D unit, int serial, int baseSerial, bool date1904 )
   {
      DateTime date = ConvertSerialToDate((double)serial, date1904);
      DateTime baseDate = ConvertSerialToDate((double)baseSerial, date1904);
      int difference;
      if (unit == Affine2D.Days)
      {
         difference = serial - baseSerial;
      }
      else if (unit == Affine2D.Months)
      {
         difference = (date.Year - baseDate.Year) * 12 + date.Month - baseDate.Month;
         if (date.Day - baseDate.Day > 0)
         {
            difference++;
         }
      }
      else
      {
         difference = date.Year - baseDate.Year;
         if (date.Month - baseDate.Month > 0)
         {
            difference++;
         }
         else if (date.Day - baseDate.Day > 0)
         {
            difference++;
         }
      }
      return difference;
   }

   /// <summary>
   /// The unit is honored only down to baseUnit: under a Months base, any unit other than Months is
   /// added as years, and under any base other than Days or Months, every unit is added as years.
   /// DateTime.AddMonths clamps to the month's last day, so Jan 31 plus one month lands on Feb 28
   /// or 29.
   /// </summary>
   internal static int AddDateInterval( Affine2D baseUnit, Affine2D unit, int count, int serial, bool date1904 )
   {
      DateTime date = ConvertSerialToDate((double)serial, date1904);
      DateTime result;
      if (baseUnit == Affine2D.Days)
      {
         if (unit == Affine2D.Days)
         {
            result = date.AddDays((double)count);
         }
         else if (unit == Affine2D.Months)
         {
            result = date.AddMonths(count);
         }
         else
         {
            result = date.AddYears(count);
         }
      }
      else if (baseUnit == Affine2D.Months)
      {
         if (unit == Affine2D.Months)
         {
            result = date.AddMonths(count);
         }
         else
         {
            result = date.AddYears(count);
         }
      }
      else
      {
         result = date.AddYears(count);
      }
      return DateToSerialNumber(result, date1904);
   }

   /// <summary>
   /// Days returns the serial unchanged. Months snaps to the first of the month and any other unit
   /// to January 1, so May 17 becomes May 1 or Jan 1 of the same year.
   /// </summary>
   internal static int GetDateOfPeriodStart( Affine2D unit, int serial, bool date1904 )
   {
      if (unit == Affine2D.Days)
      {
         return serial;
      }
      DateTime date = ConvertSerialToDate((double)serial, date1904);
      if (unit == Affine2D.Months)
      {
         return DateToSerialNumber(new DateTime(date.Year, date.Month, 1), date1904);
      }
      return DateToSerialNumber(new DateTime(date.Year, 1, 1), date1904);
   }

   /// <summary>
   /// A missing or empty top-level list counts as 1. Otherwise it sums the depth of each top-level
   /// item's chain.
   /// </summary>
   internal static int CountListItems( CellList list )
   {
      if (list.__nef2d127de37b942baad06145() == null || list.__nef2d127de37b942baad06145().Count == 0)
      {
         return 1;
      }
      int total = 0;
      for (int index = 0; index < list.__nef2d127de37b942baad06145().Count; index++)
      {
         total += CountNestedItems(list.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(index));
      }
      return total;
   }

   /// <summary>
   /// Follows element 0 of each child collection down until an item has none. The result is the
   /// number of levels below the start, so an item with no children yields 0.
   /// </summary>
   private static int CountNestedItems( LabelItem2 item )
   {
      int depth = 0;
      while (item.__nef2d127de37b942baad06145() != null)
      {
         depth++;
         item = (LabelItem2)(object)item.__nef2d127de37b942baad06145().__n5feceb66ffc86f38d952786c(0);
      }
      return depth;
   }
}
