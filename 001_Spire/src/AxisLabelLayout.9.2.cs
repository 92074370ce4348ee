/*
 * Measures how much room the labels for an axis's values need inside bounds and returns the widest
 * and tallest label size. The label style picks one of three branches: a retry loop that may
 * change the interval, the angle and the box ratio, a simpler loop for 0, 90 and -90 degrees, or
 * one pass for other slanted angles. Each branch formats every value, or every interval-th value,
 * measures it against a box derived from bounds, and tracks the largest size and how far the first
 * and last labels run past the ends. Group levels are then stacked onto the result, and the totals
 * and overflows are written back into axis fields. Callers see the axis changed: its interval
 * (through ahxr), its style's angle, its ahxh entries and its size fields all move during the
 * call.
 */
using System;
using System.Collections;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Returns Size(maxWidth, maxHeight) and also writes ahxb, ahxc, ahxd, ahxe and, depending on
    /// paf or pag, ahxf and ahxg on axis; count is the slot count that slotCount is derived from,
    /// and vertical selects which side of bounds runs along the axis.
    /// </summary>
    internal static Size MeasureLabel(RenderContext2 context, AxisScale axis, Rectangle bounds, int count, bool vertical, ChartSeries3 series)
    {
      // stringKey is passed to TextLineFormatCollection.b for every sample and search string
      // below, so changing it changes all the thresholds taken from sampleSize.
      int stringKey = 4;
      // Each early exit returns an empty size before any axis field is written, so whatever the
      // axis held from earlier stays in place.
      if (!axis.__n19581e27de7ced00ff1ce50b()) return new Size(0, 0);
      if (axis.__n6f4b6612125fb3a0daecd279() == Orientation.Hidden) return new Size(0, 0);
      if (MathHelper.rch(bounds)) return new Size(0, 0);

      bool everyCategory = false;
      // For this position every value gets its own slot: ahyb(false) and ahxr(1) are called before
      // measuring, and slotCount later becomes values.Count.
      if (axis.__n4e07408562bedb8b60ce05c1() == AxisPosition.Right)
      {
        everyCategory = true;
        axis.ahyb(false);
        axis.ahxr(1);
      }

      // ArrayList.Clone is a shallow copy, so replacing entries in values below leaves axis.ahxh
      // as it was; only the zero trimming further down writes into axis.ahxh.
      ArrayList values = (ArrayList)axis.ahxh.Clone();
      if (axis.__ne7f6c011776e8db7cd330b54())
      {
        for (int position = 0; position < values.Count; position++)
        {
          // Each entry is converted to double and replaced by what axis.ahxr returns for it.
          values[position] = (object)axis.ahxr(Convert.ToDouble(values[position]));
        }
      }

      ChartModel2 model = axis.ahxw();
      bool modelFlag = model.aghn();
      ArrayList categoryItems;
      ArrayList[] groupLevels;
      bool wrapLabels;
      // An ahxx value of zero takes the first set of category items, group levels and wrap flag
      // from model.aghe(); any other value takes the second set.
      if ((int)axis.ahxx() == 0)
      {
        categoryItems = model.aghe().avlv();
        groupLevels = model.aghe().avlz();
        wrapLabels = model.aghe().avlq();
      }
      else
      {
        categoryItems = model.aghe().avlx();
        groupLevels = model.aghe().avma();
        wrapLabels = model.aghe().avlr();
      }
      // A null or empty groupLevels array means no grouping, which skips the group measuring near
      // the end and keeps useItemFormat from being forced on.
      bool hasGroups = groupLevels != null && groupLevels.Length > 0;

      // startIndex is a lower bound on the multiplier used for horizontal box widths, so a value
      // above the current interval widens each box.
      int startIndex = paf(axis);
      TextStyle2 style = axis.ahyc();
      int fontSizeBase = 300;
      // The format code and linked flag come from the first entry of series.avko() and are only
      // used for the scaled number formatting of scatter, bubble or avlj series.
      string formatCode = series.avko().__n5feceb66ffc86f38d952786c(0).__n4fc82b26aecb47d2868c4efb();
      bool linkedToSource = series.avko().__n5feceb66ffc86f38d952786c(0).__n6b51d431df5d7f141cbececc();
      // For scatter and bubble only the style flag matters; for other chart types item formats
      // need at least one category item, and grouping with items forces them on.
      bool useItemFormat = false;
      if (series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter
        || series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
      {
        if (style.__n4e07408562bedb8b60ce05c1()) useItemFormat = true;
      }
      else
      {
        if (style.__n4e07408562bedb8b60ce05c1() && categoryItems.Count > 0) useItemFormat = true;
        if (hasGroups && categoryItems.Count > 0) useItemFormat = true;
      }

      SizeF labelBox = new SizeF(0f, 0f);
      // slotCount divides bounds into per-slot lengths. For example, with count 5 it is 5 when
      // either axis or model flag holds and 4 otherwise; a count of 1 would give 0, so it is
      // raised to 1 to keep the divisions below finite.
      int slotCount;
      if (everyCategory)
      {
        slotCount = values.Count;
      }
      else if (axis.__n5feceb66ffc86f38d952786c() || model.__n624b60c58c9d8bfb6ff1886c())
      {
        slotCount = count;
      }
      else
      {
        slotCount = count - 1;
        if (slotCount == 0) slotCount = 1;
      }

      // intervalStep is how far the interval moves per retry. For example, Width 200 over 500
      // slots gives 0.4 per slot, so the step becomes 10; over 5000 slots 0.04 times 10 is still
      // below 1, so it becomes 100.
      int intervalStep = 1;
      if (!series.avlj())
      {
        float slotSize = vertical
          ? (float)bounds.Height / (float)slotCount
          : (float)bounds.Width / (float)slotCount;
        if (slotSize < 1f)
        {
          intervalStep *= 10;
          if (slotSize * 10f < 1f) intervalStep *= 10;
        }
      }

      // These four are shared by all three branches and feed the return value and the axis fields;
      // the overflows hold the half size of the first and last label along the axis.
      int maxWidth = 0;
      int maxHeight = 0;
      int startOverflow = 0;
      int endOverflow = 0;

      // Each continue in this loop starts a new pass after changing the interval, the angle or
      // sizeRatio; only the break at the bottom ends it.
      if (style.__n7902699be42c8a8e46fbbb45())
      {//automatic rotation
        // sizeRatio is the share of the cross-axis side given to each label box and shrinks by 4/5
        // per retry: 0.55, 0.44, 0.352, 0.2816, then 0.225 and 0.18 in the vertical case, whose
        // floor is 0.2.
        float sizeRatio = 0.55f;
        // The last* values remember the previous pass, so raising the interval stops once it no
        // longer changes the measurements; intervalFixed allows only one step back.
        int lastWidth = 0;
        int lastHeight = 0;
        float lastExtent = 0f;
        bool intervalFixed = false;
        // sampleSize is measured once from a fixed sample string, and its width and height serve
        // as thresholds for the interval and angle choices below.
        Size sampleSize = TextMeasurer2.aemx(context, TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
        int pass = 0;
        // These caches are indexed by value position: pass 0 fills them and later passes reuse
        // them, so only the wrapped measurement, which depends on labelBox, is redone.
        float[,] textMetrics = new float[values.Count, 2];
        Size[] labelSizes = new Size[values.Count];
        string[] labelTexts = new string[values.Count];
        while (true)
        {
          maxWidth = 0;
          maxHeight = 0;
          startOverflow = 0;
          endOverflow = 0;
          float available;
          // When series.avlj() holds, boxes are sized per value rather than per slot, and the
          // rounded pad from aemu is added along the axis.
          if (series.avlj())
          {
            SizeF pad = TextMeasurer2.aemu(context, TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
            if (vertical)
            {
              labelBox.Height = (float)bounds.Height / (float)values.Count;
              labelBox.Width = bounds.Width * sizeRatio;
              labelBox.Height += MathHelper.rcf(pad.Height);
              available = labelBox.Height;
            }
            else
            {
              labelBox.Width = (float)bounds.Width / (float)values.Count;
              labelBox.Height = bounds.Height * sizeRatio;
              labelBox.Width += MathHelper.rcf(pad.Width);
              available = labelBox.Width;
            }
          }
          else if (vertical)
          {
            // The vertical box spans as many slots as the interval; for example, Height 300 over
            // 10 slots with interval 2 gives 60.
            labelBox.Height = (float)bounds.Height / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
            labelBox.Width = bounds.Width * sizeRatio;
            // With this axis flag set, a box too small for the sample text (its height at angle 0,
            // its width at 90) raises the interval and retries; the interval < slotCount test
            // bounds the retries.
            if (axis.__nc2356069e9d1e79ca9243781())
            {
              int angle = Math.Abs(style.__nef2d127de37b942baad06145());
              if (angle == 0)
              {
                if (axis.__n535fa30d7e25dd8a49f15367() < slotCount && labelBox.Height < sampleSize.Height)
                {
                  axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                  continue;
                }
              }
              else if (angle == 90 && labelBox.Height < sampleSize.Width && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
              {
                axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                continue;
              }
            }
            available = labelBox.Height;
          }
          else
          {
            // The horizontal width uses the larger of the interval and startIndex as the slot
            // multiplier; for example, Width 400 over 8 slots with interval 1 and startIndex 3
            // gives 150.
            if (startIndex <= axis.__n535fa30d7e25dd8a49f15367())
              labelBox.Width = (float)bounds.Width / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
            else
              labelBox.Width = (float)bounds.Width / (float)slotCount * startIndex;
            labelBox.Height = bounds.Height * sizeRatio;
            if (axis.__nc2356069e9d1e79ca9243781())
            {
              int angle = Math.Abs(style.__nef2d127de37b942baad06145());
              if (angle == 0)
              {
                if (labelBox.Width < sampleSize.Width)
                {
                  axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                  continue;
                }
              }
              else if (angle == 90 && labelBox.Width < sampleSize.Height)
              {
                axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                // At 90 degrees a box narrower than the sample height raises the interval, and
                // without grouping also passes 45 to the style before retrying.
                if (!hasGroups) style.__n5feceb66ffc86f38d952786c(45);
                continue;
              }
            }
            available = labelBox.Width;
          }

          // For a 45 degree angle step is the per-slot length along the axis, used below to give
          // each label a box that shrinks with its slot.
          float step = 0f;
          if (style.__nef2d127de37b942baad06145() == 45)
          {
            if (series.avlj())
              step = vertical ? bounds.Height / values.Count : bounds.Width / values.Count;
            else
              step = vertical ? bounds.Height / slotCount : bounds.Width / slotCount;
          }

          float maxExtent = 0f;
          float maxThickness = 0f;
          for (int index = 0; index < values.Count; index++)
          {
            if (style.__nef2d127de37b942baad06145() == 45)
            {
              // The slot follows index directly or is mirrored, depending on
              // axis.__n2c624232cdd221771294dfbb, so the box narrows from the matching end.
              int slot = axis.__n2c624232cdd221771294dfbb() ? index : values.Count - 1 - index;
              if (vertical)
              {
                labelBox.Width = bounds.Width * sizeRatio;
                // For example, Height 300, step 30 and slot 2 give 300 - 60 - 15 = 225; the two
                // checks below keep each side at least bounds times sizeRatio.
                labelBox.Height = bounds.Height - slot * step - step / 2f;
              }
              else
              {
                labelBox.Width = bounds.Width - slot * step - step / 2f;
                labelBox.Height = bounds.Height * sizeRatio;
              }
              if (labelBox.Width < bounds.Width * sizeRatio) labelBox.Width = bounds.Width * sizeRatio;
              if (labelBox.Height < bounds.Height * sizeRatio) labelBox.Height = bounds.Height * sizeRatio;
            }
            // Only on the first value of the first pass, the sample width scaled by
            // __n4b227777d4dd1fc61c6f884f over fontSizeBase (300) is passed to
            // __n6b86b273ff34fce19d6b804e on the axis style.
            if (index == 0 && pass <= 0)
            {
              axis.ahyc().__n6b86b273ff34fce19d6b804e(sampleSize.Width * axis.ahyc().__n4b227777d4dd1fc61c6f884f() / fontSizeBase);
            }

            string text;
            if (pass > 0)
            {
              text = labelTexts[index];
            }
            else
            {
              if (useItemFormat)
              {
                // Values past the end of categoryItems get an empty format and an unlinked flag
                // instead of an index error.
                string itemFormat = index < categoryItems.Count ? ((Item)categoryItems[index]).__nd4735e3a265e16eee03f5971() : "";
                bool itemLinked = index < categoryItems.Count && ((Item)categoryItems[index]).__n6b86b273ff34fce19d6b804e();
                if (series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter
                  || series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
                  text = TextFormatter.cud((object)((double)values[index] * Math.Pow(10d, (int)axis.ahxr().__n6b86b273ff34fce19d6b804e())), formatCode, linkedToSource);
                else
                  text = TextFormatter.cud(values[index], itemFormat, itemLinked);
              }
              else
              {
                text = pag(axis, values[index]);
              }
              // The text is cached before trimming, so each later pass trims the cached text again
              // and gets the same result.
              labelTexts[index] = text;
            }

            //drop long runs of zeros
            int dot = text.IndexOf(TextLineFormatCollection.b("", stringKey));
            // Zeros are counted backward from the last occurrence of the search string toward the
            // first. With four or more zeros the text is cut at the first zero, dropping the zeros
            // and everything from the last occurrence on, and the cut text is also stored in
            // axis.ahxh; equal positions (one occurrence) skip this.
            if (dot >= 0)
            {
              int exponent = text.LastIndexOf(TextLineFormatCollection.b("", stringKey));
              char[] chars = text.ToCharArray();
              int zeros = 0;
              if (exponent > dot)
              {
                for (int position = exponent - 1; position > dot && chars[position] == '0'; position--)
                  zeros++;
                if (zeros > 3)
                {
                  text = text.Substring(0, exponent - zeros);
                  axis.ahxh[index] = (object)text;
                }
              }
            }

            float extent;
            float thickness;
            if (pass > 0)
            {
              extent = textMetrics[index, 0];
              thickness = textMetrics[index, 1];
            }
            else
            {
              // extent comes from aemv, with the model flag inverted, and thickness is the width
              // from aemw; both are cached on pass 0 and their maxima drive the angle rules below.
              extent = TextMeasurer2.aemv(context, text, style.__n5feceb66ffc86f38d952786c(), !modelFlag);
              SizeF measured = TextMeasurer2.aemw(context, text, style.__n5feceb66ffc86f38d952786c());
              thickness = measured.Width;
              textMetrics[index, 0] = extent;
              textMetrics[index, 1] = thickness;
            }
            if (extent > maxExtent) maxExtent = extent;
            if (thickness > maxThickness) maxThickness = thickness;

            Size labelSize;
            // Wrapped labels are measured within labelBox on every pass because the box changes
            // between passes; unwrapped sizes do not depend on it and are cached.
            if (wrapLabels)
            {
              labelSize = TextMeasurer2.aemw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelBox, Alignment.Center, Alignment.Center);
            }
            else if (pass > 0)
            {
              labelSize = labelSizes[index];
            }
            else
            {
              labelSize = TextMeasurer2.aemx(context, text, style.__n5feceb66ffc86f38d952786c());
              labelSizes[index] = labelSize;
            }
            if (labelSize.Width > maxWidth) maxWidth = labelSize.Width;
            if (labelSize.Height > maxHeight) maxHeight = labelSize.Height;
            // For example, a horizontal first label 41 wide gives a startOverflow of 20 through
            // integer division.
            if (index == 0) startOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
            if (index == values.Count - 1) endOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
          }

          pass++;
          // ahxd and ahxe are rewritten on every pass, so they hold the last pass's maxima, before
          // any group levels are added.
          axis.ahxd = maxHeight;
          axis.ahxe = maxWidth;
          // Wrapped text longer than the space along the axis steps up the angle: vertical goes
          // from 0 to 45 when the wrapped height exceeds 1.5 sample heights, then to 90 when the
          // 45 degree projection exceeds maxWidth. Grouped horizontal goes straight to 90; plain
          // horizontal picks 90 or 45 depending on available against 1.4 sample heights. At 90 no
          // rule fires, which ends this chain.
          if (wrapLabels && maxExtent > available)
          {
            if (vertical)
            {
              if (style.__nef2d127de37b942baad06145() == 0 && maxHeight > sampleSize.Height * 1.5f)
              {
                style.__n5feceb66ffc86f38d952786c(45);
                continue;
              }
              if (style.__nef2d127de37b942baad06145() == 45)
              {
                double radians = Math.Abs(style.__nef2d127de37b942baad06145()) / 180d * Math.PI;
                // For example, maxThickness 40 and a sample height 12 give about 0.707 * 52 =
                // 36.8, so a maxWidth of 30 moves on to 90.
                double projected = maxThickness * Math.Cos(radians) + sampleSize.Height * Math.Sin(radians);
                if (projected > maxWidth)
                {
                  style.__n5feceb66ffc86f38d952786c(90);
                  continue;
                }
              }
            }
            else if (hasGroups)
            {
              if (style.__nef2d127de37b942baad06145() != 90)
              {
                style.__n5feceb66ffc86f38d952786c(90);
                continue;
              }
            }
            else
            {
              if (style.__nef2d127de37b942baad06145() == 0 && maxHeight > sampleSize.Height * 1.5f)
              {
                // For example, with a sample height 10 an available of 14 picks 90 and an
                // available of 20 picks 45.
                style.__n5feceb66ffc86f38d952786c(available <= sampleSize.Height * 1.4 ? 90 : 45);
                continue;
              }
              if (style.__nef2d127de37b942baad06145() == 45 && available <= sampleSize.Height * 1.4)
              {
                style.__n5feceb66ffc86f38d952786c(90);
                continue;
              }
            }
          }
          else if (vertical)
          {
            // A box more than twice the label's size has its ratio shrunk and is measured again;
            // the vertical case also needs the longest extent to fit in four fifths of the box
            // width.
            if (labelBox.Height / maxHeight > 2f && sizeRatio > 0.2 && labelBox.Width * 4f / 5f > maxExtent)
            {
              sizeRatio = sizeRatio * 4f / 5f;
              continue;
            }
          }
          else if (labelBox.Width / maxWidth > 2f && sizeRatio > 0.3)
          {
            sizeRatio = sizeRatio * 4f / 5f;
            continue;
          }

          // The interval grows while labels come within 5 of the box edge and the measurements
          // keep changing. Once growth stops, an interval above 1 is stepped back once (never
          // below 1) and measured one last time. For example, labels 58 wide in a box 50 raise the
          // interval to 2; if that fits, it returns to 1, is fixed, and the next pass breaks.
          if (axis.__nc2356069e9d1e79ca9243781() && !intervalFixed)
          {
            if (vertical)
            {
              bool unchanged = maxWidth == lastWidth && maxHeight == lastHeight && lastExtent == labelBox.Height;
              if (!unchanged && maxHeight > labelBox.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
              {
                lastWidth = maxWidth;
                lastHeight = maxHeight;
                lastExtent = labelBox.Height;
                axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                continue;
              }
            }
            else
            {
              bool unchanged = maxWidth == lastWidth && maxHeight == lastHeight && lastExtent == labelBox.Width;
              if (!unchanged && maxWidth > labelBox.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
              {
                lastWidth = maxWidth;
                lastHeight = maxHeight;
                lastExtent = labelBox.Width;
                axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                continue;
              }
            }
            if (axis.__n535fa30d7e25dd8a49f15367() > 1)
            {
              axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() - intervalStep);
              if (axis.__n535fa30d7e25dd8a49f15367() < 1) axis.ahxr(1);
              intervalFixed = true;
              continue;
            }
          }
          break;
        }
        // The overflows are swapped under the same flag that mirrors slots, so start and end
        // follow the axis direction.
        if (axis.__n2c624232cdd221771294dfbb())
        {
          int swap = startOverflow;
          startOverflow = endOverflow;
          endOverflow = swap;
        }
      }
      else if (style.__nef2d127de37b942baad06145() == 0
        || style.__nef2d127de37b942baad06145() == 90
        || style.__nef2d127de37b942baad06145() == -90)
      {//straight labels
        float sizeRatio = 0.5f;
        int lastWidth = 0;
        int lastHeight = 0;
        bool intervalFixed = false;
        Size sampleSize = TextMeasurer2.aemx(context, TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
        int pass = 0;
        string[] labelTexts = new string[values.Count];
        while (true)
        {
          maxWidth = 0;
          maxHeight = 0;
          startOverflow = 0;
          endOverflow = 0;
          if (series.avlj())
          {
            SizeF pad = TextMeasurer2.aemu(context, TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
            if (vertical)
            {
              labelBox.Height = (float)bounds.Height / (float)values.Count;
              labelBox.Width = bounds.Width * sizeRatio;
              labelBox.Height += MathHelper.rcf(pad.Height);
            }
            else
            {
              labelBox.Width = (float)bounds.Width / (float)values.Count;
              labelBox.Height = bounds.Height * sizeRatio;
              labelBox.Width += MathHelper.rcf(pad.Width);
            }
          }
          else if (vertical)
          {
            labelBox.Height = (float)bounds.Height / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
            labelBox.Width = bounds.Width * sizeRatio;
            if (axis.__nc2356069e9d1e79ca9243781())
            {
              int angle = Math.Abs(style.__nef2d127de37b942baad06145());
              if (angle == 0)
              {
                if (axis.__n535fa30d7e25dd8a49f15367() < slotCount && labelBox.Height < sampleSize.Height)
                {
                  axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                  continue;
                }
              }
              else if (angle == 90 && labelBox.Height < sampleSize.Width && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
              {
                axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                continue;
              }
            }
          }
          else
          {
            if (startIndex <= axis.__n535fa30d7e25dd8a49f15367())
              labelBox.Width = (float)bounds.Width / (float)slotCount * axis.__n535fa30d7e25dd8a49f15367();
            else
              labelBox.Width = (float)bounds.Width / (float)slotCount * startIndex;
            labelBox.Height = bounds.Height * sizeRatio;
            if (axis.__nc2356069e9d1e79ca9243781())
            {
              int angle = Math.Abs(style.__nef2d127de37b942baad06145());
              if (angle == 0)
              {
                if (labelBox.Width < sampleSize.Width)
                {
                  axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                  continue;
                }
              }
              else if (angle == 90 && labelBox.Width < sampleSize.Height)
              {
                axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                continue;
              }
            }
          }

          // Only every interval-th value is measured. The null check below is needed because a
          // changed interval can reach positions not filled on earlier passes.
          for (int index = 0; index < values.Count; index += axis.__n535fa30d7e25dd8a49f15367())
          {
            if (index == 0 && pass <= 0)
            {
              // Here the scaled sample width goes through MathHelper.rch before it is passed to
              // the style.
              axis.ahyc().__n6b86b273ff34fce19d6b804e(MathHelper.rch((double)(sampleSize.Width * axis.ahyc().__n4b227777d4dd1fc61c6f884f() / fontSizeBase)));
            }

            string text;
            if (pass > 0 && labelTexts[index] != null)
            {
              text = labelTexts[index];
            }
            else
            {
              if (useItemFormat)
              {
                string itemFormat = index < categoryItems.Count ? ((Item)categoryItems[index]).__nd4735e3a265e16eee03f5971() : "";
                bool itemLinked = index < categoryItems.Count && ((Item)categoryItems[index]).__n6b86b273ff34fce19d6b804e();
                // This branch chooses the scaled number formatting by series.avlj() rather than by
                // chart type.
                if (series.avlj())
                  text = TextFormatter.cud((object)((double)values[index] * Math.Pow(10d, (int)axis.ahxr().__n6b86b273ff34fce19d6b804e())), formatCode, linkedToSource);
                else
                  text = TextFormatter.cud(values[index], itemFormat, itemLinked);
              }
              else
              {
                text = pag(axis, values[index]);
              }
              labelTexts[index] = text;
            }

            Size labelSize = TextMeasurer2.aemw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelBox, Alignment.Center, Alignment.Center);
            if (labelSize.Width > maxWidth) maxWidth = labelSize.Width;
            if (labelSize.Height > maxHeight) maxHeight = labelSize.Height;
            if (index == 0) startOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
            // endOverflow is set only when the stride lands on the last value: 10 values with
            // interval 3 visit 0, 3, 6 and 9 and set it, while 9 values stop at 6 and leave it 0.
            if (index == values.Count - 1) endOverflow = vertical ? labelSize.Height / 2 : labelSize.Width / 2;
          }

          pass++;
          axis.ahxd = maxHeight;
          axis.ahxe = maxWidth;
          if (vertical)
          {
            // The vertical floor here is 0.3, not the 0.2 used in the rotating loop, and there is
            // no extent test.
            if (labelBox.Height / maxHeight > 2f && sizeRatio > 0.3)
            {
              sizeRatio = sizeRatio * 4f / 5f;
              continue;
            }
          }
          else if (labelBox.Width / maxWidth > 2f && sizeRatio > 0.3)
          {
            sizeRatio = sizeRatio * 4f / 5f;
            continue;
          }

          if (axis.__nc2356069e9d1e79ca9243781() && !intervalFixed)
          {
            // The unchanged test compares only the two sizes, not the box extent as the rotating
            // loop does.
            bool unchanged = maxWidth == lastWidth && maxHeight == lastHeight;
            if (vertical)
            {
              if (!unchanged && maxHeight > labelBox.Height - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
              {
                lastWidth = maxWidth;
                lastHeight = maxHeight;
                axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
                continue;
              }
            }
            else if (!unchanged && maxWidth > labelBox.Width - 5f && axis.__n535fa30d7e25dd8a49f15367() < slotCount)
            {
              lastWidth = maxWidth;
              lastHeight = maxHeight;
              axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() + intervalStep);
              continue;
            }
            if (axis.__n535fa30d7e25dd8a49f15367() > 1)
            {
              axis.ahxr(axis.__n535fa30d7e25dd8a49f15367() - intervalStep);
              if (axis.__n535fa30d7e25dd8a49f15367() < 1) axis.ahxr(1);
              intervalFixed = true;
              continue;
            }
          }
          break;
        }
        if (axis.__n2c624232cdd221771294dfbb())
        {
          int swap = startOverflow;
          startOverflow = endOverflow;
          endOverflow = swap;
        }
      }
      else
      {//slanted labels
        float sizeRatio = 0.5f;
        float step = 0f;
        if (series.avlj())
        {
          SizeF pad = TextMeasurer2.aemu(context, TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
          if (vertical)
          {
            // bounds.Height and values.Count are both ints, so this divides as integers, for
            // example 301 / 10 gives 30, before the unrounded pad is added.
            step = bounds.Height / values.Count;
            step += pad.Height;
          }
          else
          {
            step = bounds.Width / values.Count;
            step += pad.Width;
          }
        }
        else if (vertical)
        {
          // This step spans as many slots as the interval, also in integer arithmetic.
          step = bounds.Height / slotCount * axis.__n535fa30d7e25dd8a49f15367();
        }
        else
        {
          step = bounds.Width / slotCount * axis.__n535fa30d7e25dd8a49f15367();
        }

        for (int index = 0; index < values.Count; index++)
        {
          int reverseIndex = values.Count - 1 - index;
          // Whether a label counts from the first or the last value depends on both the direction
          // flag and the angle's sign.
          int slot = axis.__n2c624232cdd221771294dfbb() == (style.__nef2d127de37b942baad06145() > 0) ? index : reverseIndex;
          if (vertical)
          {
            labelBox.Width = bounds.Width * sizeRatio;
            labelBox.Height = bounds.Height - slot * step - step / 2f;
          }
          else
          {
            labelBox.Width = bounds.Width - slot * step - step / 2f;
            labelBox.Height = bounds.Height * sizeRatio;
          }
          if (labelBox.Width < bounds.Width * sizeRatio) labelBox.Width = bounds.Width * sizeRatio;
          if (labelBox.Height < bounds.Height * sizeRatio) labelBox.Height = bounds.Height * sizeRatio;

          if (index == 0)
          {
            Size sampleSize = TextMeasurer2.aemx(context, TextLineFormatCollection.b("", stringKey), style.__n5feceb66ffc86f38d952786c());
            // As in the other branches, the scaled sample width is passed to the style once, on
            // the first value.
            axis.ahyc().__n6b86b273ff34fce19d6b804e(sampleSize.Width * axis.ahyc().__n4b227777d4dd1fc61c6f884f() / fontSizeBase);
          }

          string text;
          if (useItemFormat)
          {
            string itemFormat = index < categoryItems.Count ? ((Item)categoryItems[index]).__nd4735e3a265e16eee03f5971() : "";
            bool itemLinked = index < categoryItems.Count && ((Item)categoryItems[index]).__n6b86b273ff34fce19d6b804e();
            if (series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Scatter
              || series.__n7902699be42c8a8e46fbbb45() == ChartType_Chart.Bubble)
              text = TextFormatter.cud((object)((double)values[index] * Math.Pow(10d, (int)axis.ahxr().__n6b86b273ff34fce19d6b804e())), formatCode, linkedToSource);
            else
              text = TextFormatter.cud(values[index], itemFormat, itemLinked);
          }
          else
          {
            text = pag(axis, values[index]);
          }

          Size labelSize = TextMeasurer2.aemw(context, text, style.__nef2d127de37b942baad06145(), style.__n5feceb66ffc86f38d952786c(), labelBox, Alignment.Center, Alignment.Center);
          if (labelSize.Width > maxWidth) maxWidth = labelSize.Width;
          if (labelSize.Height > maxHeight) maxHeight = labelSize.Height;
          // extent is the running maximum so far, not the current label's size, so a large early
          // label raises the overflow computed for later ones.
          int extent = vertical ? maxHeight : maxWidth;

          bool towardStart;
          // The alignment and the sign of the angle decide which end a label leans toward; any
          // other alignment skips the overflow accounting for this value.
          switch (axis.ahxq())
          {
            case HorizontalAlignment.Left:
            case HorizontalAlignment.Center:
              towardStart = style.__nef2d127de37b942baad06145() > 0;
              break;
            case HorizontalAlignment.Right:
            case HorizontalAlignment.Justify:
              towardStart = style.__nef2d127de37b942baad06145() < 0;
              break;
            default:
              continue;
          }
          int edgeIndex = axis.__n2c624232cdd221771294dfbb() == towardStart ? reverseIndex : index;
          // offset is the distance from the leaning end to the slot centre. For example, step 40
          // and edgeIndex 0 give 20; an extent of 50 then overflows by 30 and raises startOverflow
          // to 30 when leaning toward the start.
          float offset = edgeIndex * step + step / 2f;
          if (extent > offset)
          {
            float overflow = extent - offset;
            if (towardStart)
            {
              if (overflow > startOverflow) startOverflow = (int)overflow;
            }
            else if (overflow > endOverflow)
            {
              endOverflow = (int)overflow;
            }
          }
        }
        // The single pass stores its sizes once, and only after all values are seen.
        axis.ahxe = maxWidth;
        axis.ahxd = maxHeight;
      }

      //grouped category levels
      if (hasGroups && categoryItems.Count > 0)
      {
        // ahxr(1) is called before group levels are measured, whatever interval the branches above
        // settled on.
        axis.ahxr(1);
        int groupAngle = 0;
        if (vertical) groupAngle = 90;
        for (int level = 0; level < groupLevels.Length; level++)
        {
          IList group = groupLevels[level];
          if (vertical)
          {
            // Each level splits bounds evenly among its entries, using integer division before the
            // cast.
            labelBox.Height = (float)(bounds.Height / group.Count);
            labelBox.Width = bounds.Width * 0.5f;
          }
          else
          {
            labelBox.Width = (float)(bounds.Width / group.Count);
            labelBox.Height = bounds.Height * 0.5f;
          }
          // Group sizes are measured at 90 degrees on a vertical axis and at 0 otherwise, and each
          // level is added to the cross-axis total. For example, levels 14 and 16 high on top of
          // labels 20 high give a maxHeight of 50.
          Size groupSize = pag(context, group, groupAngle, style, labelBox);
          if (vertical)
            maxWidth += groupSize.Width;
          else
            maxHeight += groupSize.Height;
        }
      }

      // ahxb and ahxc hold the totals including group levels, whereas ahxd and ahxe kept the sizes
      // without them.
      axis.ahxb = maxWidth;
      axis.ahxc = maxHeight;
      // When paf holds, both end margins are half of the size along the axis, for example 30.5 for
      // a maxWidth of 61. Otherwise, when pag holds, the measured overflows are used; when neither
      // holds, ahxf and ahxg are not written.
      if (paf(axis, series))
      {
        if (vertical)
          axis.ahxf = maxHeight / 2f;
        else
          axis.ahxf = maxWidth / 2f;
        axis.ahxg = axis.ahxf;
      }
      else if (pag(axis, series))
      {
        axis.ahxf = startOverflow;
        axis.ahxg = endOverflow;
      }
      return new Size(maxWidth, maxHeight);
    }
}
