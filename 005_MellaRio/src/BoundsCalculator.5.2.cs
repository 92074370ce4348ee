/*
 * Computes enlarged bounding rectangles for a CellDescriptor and creates GDI+ brushes from a
 * FillSpec. Each bounds method starts at position aqej()/aqek() and grows a base size to cover
 * adjustment values, end caps, rotation or the aqeo().ajtg() line width. Adjustment values in
 * aqdr.mdc are fixed-point, with 100000 meaning 1.0. GetLabelBounds calls ComputeBorderWidths once
 * for each end whose cap kind is non-zero. The three brush methods share one order of checks:
 * adep() gives an empty solid brush, ades() defers to ader().athb, and anything else gives a solid
 * brush of adeq().
 */
using System;

internal partial struct BoundsCalculator
{
   /// <summary>
   /// Adds cap lengths and line width across the larger of aqef()/aqeh(). Along that side it grows
   /// only when the offset reaches past half of it. The base size comes from aqem(), not from
   /// aqef()/aqeh().
   /// </summary>
   internal static System.Drawing.RectangleF GetLabelBounds(CellDescriptor descriptor)
   {
      float startLength = 0f;
      float capWidth = 0f;
      float endLength = 0f;
      float extraWidth = 0f;
      float extraHeight = 0f;
      float offset = 0f;
      float lineWidth = descriptor.aqeo().ajtg();
      if (descriptor.aqdr == null) {
         // With no adjustment list the offset is always half the larger dimension, e.g. 80 for
         // sides 160 and 40.
         float size = descriptor.aqef() > descriptor.aqeh() ? descriptor.aqef() : descriptor.aqeh();
         offset = size * 50000f / 100000f;
      } else {
         float size = descriptor.aqef() > descriptor.aqeh() ? descriptor.aqef() : descriptor.aqeh();
         // The first adjustment is centred on 50000, so 50000 gives offset 0 and 150000 gives the
         // full larger dimension; the sign is dropped later by Math.Abs.
         offset = size * (Convert.ToSingle(descriptor.aqdr.mdc[0]) - 50000f) / 100000f;
      }
      // The zero checks skip ends without a cap, leaving their length at 0. Both calls write into
      // the same capWidth.
      if (descriptor.aqeo().ajth() != 0) {
         ComputeBorderWidths(descriptor.aqeo().ajth(), descriptor.aqeo().ajti(), descriptor.aqeo().ajtj(), descriptor.aqeo(), ref capWidth, ref startLength);
      }
      if (descriptor.aqeo().ajtk() != 0) {
         ComputeBorderWidths(descriptor.aqeo().ajtk(), descriptor.aqeo().ajtl(), descriptor.aqeo().ajsz(), descriptor.aqeo(), ref capWidth, ref endLength);
      }
      if (descriptor.aqef() > descriptor.aqeh()) {
         extraHeight += lineWidth + startLength + endLength;
         // Example: aqef()=100, line width 2, offset 70; 70 >= 50, so extraWidth = 1 + 70 - 50 =
         // 21.
         if (Math.Abs(offset) >= descriptor.aqef() / 2f) {
            extraWidth += lineWidth / 2f + Math.Abs(offset) - descriptor.aqef() / 2f;
         }
      } else {
         extraWidth = lineWidth + startLength + endLength;
         if (Math.Abs(offset) >= descriptor.aqeh() / 2f) {
            extraHeight += lineWidth / 2f + Math.Abs(offset) - descriptor.aqeh() / 2f;
         }
      }
      System.Drawing.RectangleF size2 = descriptor.aqem();
      return new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), size2.Width + extraWidth, size2.Height + extraHeight);
   }

   /// <summary>
   /// Picks cap sizes from the kind and two alignments. Line width decides the regime: at or below
   /// 1 the kind matters, above 1 it does not. Kinds not in a switch leave the ref values
   /// unchanged.
   /// </summary>
   private static void ComputeBorderWidths(ArrowCapKind capKind, CapAlignment capAlignment, Alignment alignment, LayoutStyle style, ref float capWidth, ref float capLength)
   {
      if (style.ajtg() <= 1f) {
         if (capAlignment == 0 || capAlignment == CapAlignment.Center) {
            switch (capKind) {
               case ArrowCapKind.Triangle:
               case ArrowCapKind.Stealth:
               case ArrowCapKind.Diamond:
               case ArrowCapKind.Oval:
                  capWidth = 4f;
                  break;
               case ArrowCapKind.Open:
                  capWidth = 8f;
                  break;
            }
         } else {
            // This capLength is replaced by the alignment block below for every kind listed here,
            // so only capWidth survives from this branch.
            switch (capKind) {
               case ArrowCapKind.Triangle:
               case ArrowCapKind.Stealth:
               case ArrowCapKind.Diamond:
               case ArrowCapKind.Oval:
                  capLength = 4f;
                  break;
               case ArrowCapKind.Open:
                  capLength = 8f;
                  break;
            }
         }
         if (alignment == 0) {
            switch (capKind) {
               case ArrowCapKind.Triangle:
               case ArrowCapKind.Stealth:
               case ArrowCapKind.Diamond:
               case ArrowCapKind.Oval:
                  capLength = 4f;
                  break;
               case ArrowCapKind.Open:
                  capLength = 8f;
                  break;
            }
         } else if (alignment == Alignment.Center) {
            // Centre alignment is the only case where Triangle (6) differs from Stealth, Diamond
            // and Oval (4).
            switch (capKind) {
               case ArrowCapKind.Triangle:
                  capLength = 6f;
                  break;
               case ArrowCapKind.Stealth:
               case ArrowCapKind.Diamond:
               case ArrowCapKind.Oval:
                  capLength = 4f;
                  break;
               case ArrowCapKind.Open:
                  capLength = 10f;
                  break;
            }
         } else {
            switch (capKind) {
               case ArrowCapKind.Triangle:
               case ArrowCapKind.Stealth:
               case ArrowCapKind.Diamond:
               case ArrowCapKind.Oval:
                  capLength = 6f;
                  break;
               case ArrowCapKind.Open:
                  capLength = 10f;
                  break;
            }
         }
         return;
      }
      // For thick lines the cap kind is ignored and both values are fixed at 3 or 5.
      if (capAlignment == 0 || capAlignment == CapAlignment.Center) {
         capWidth = 3f;
      } else {
         capWidth = 5f;
      }
      if (alignment == 0 || alignment == Alignment.Center) {
         capLength = 3f;
      } else {
         capLength = 5f;
      }
   }

   /// <summary>
   /// Each axis uses the value computed from the adjustments only when it exceeds aqef() or aqeh();
   /// otherwise it falls back to the matching aqem() dimension. Example with defaults and
   /// aqef()=aqeh()=100: width 50+20.473=70.473 falls back to aqem().Width, while height
   /// 50+61.957=111.957 is kept.
   /// </summary>
   internal static System.Drawing.RectangleF GetInnerBounds(CellDescriptor descriptor)
   {
      float width = 0f;
      float height = 0f;
      // Both entries are read, so the list needs more than one value; otherwise the fixed
      // coefficients are used.
      if (descriptor.aqdr != null && descriptor.aqdr.mdc.Count > 1) {
         width = descriptor.aqef() / 2f + Math.Abs(descriptor.aqef() * (Convert.ToSingle(descriptor.aqdr.mdc[0]) / 100000f));
         height = descriptor.aqeh() / 2f + Math.Abs(descriptor.aqeh() * (Convert.ToSingle(descriptor.aqdr.mdc[1]) / 100000f));
      } else {
         width = descriptor.aqef() / 2f + Math.Abs(descriptor.aqef() * -0.20473f);
         height = descriptor.aqeh() / 2f + Math.Abs(descriptor.aqeh() * 0.61957f);
      }
      System.Drawing.RectangleF result = default(System.Drawing.RectangleF);
      if (width > descriptor.aqef() && height > descriptor.aqeh()) {
         result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), width, height);
      } else if (width > descriptor.aqef() && height <= descriptor.aqeh()) {
         result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), width, descriptor.aqem().Height);
      } else if (width <= descriptor.aqef() && height > descriptor.aqeh()) {
         result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), descriptor.aqem().Width, height);
      } else if (width <= descriptor.aqef() && height <= descriptor.aqeh()) {
         result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), descriptor.aqem().Width, descriptor.aqem().Height);
      }
      // Inflate grows each side by half the line width, so the total grows by one line width and
      // X/Y move back by half of it.
      result.Inflate(descriptor.aqeo().ajtg() / 2f, descriptor.aqeo().ajtg() / 2f);
      return result;
   }

   /// <summary>
   /// Width adds the absolute cosine parts of aqef() at afqp(aqel()) and aqeh() at afqp(90 -
   /// aqel()); height adds the sine parts. Math.Abs keeps the box positive in every quadrant.
   /// </summary>
   internal static System.Drawing.RectangleF GetRotatedBounds2(CellDescriptor descriptor)
   {
      double angle = AngleMath.afqp(descriptor.aqel());
      double complement = AngleMath.afqp(90 - descriptor.aqel());
      float widthSin = (float)(descriptor.aqef() * Math.Sin(angle));
      float widthCos = (float)(descriptor.aqef() * Math.Cos(angle));
      float heightCos = (float)(descriptor.aqeh() * Math.Cos(complement));
      float heightSin = (float)(descriptor.aqeh() * Math.Sin(complement));
      float width = Math.Abs(widthCos) + Math.Abs(heightCos);
      float height = Math.Abs(widthSin) + Math.Abs(heightSin);
      System.Drawing.RectangleF result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), width, height);
      // Unlike the unrotated methods, this inflates by the full line width on each side, so each
      // dimension grows by twice the line width.
      result.Inflate(descriptor.aqeo().ajtg(), descriptor.aqeo().ajtg());
      return result;
   }

   internal static System.Drawing.RectangleF GetRotatedBoundsWithMargin(CellDescriptor descriptor)
   {
      double angle = AngleMath.afqp(descriptor.aqel());
      double complement = AngleMath.afqp(90 - descriptor.aqel());
      float widthSin = (float)(descriptor.aqef() * Math.Sin(angle));
      float widthCos = (float)(descriptor.aqef() * Math.Cos(angle));
      float heightCos = (float)(descriptor.aqeh() * Math.Cos(complement));
      float heightSin = (float)(descriptor.aqeh() * Math.Sin(complement));
      float width = Math.Abs(widthCos) + Math.Abs(heightCos);
      float height = Math.Abs(widthSin) + Math.Abs(heightSin);
      System.Drawing.RectangleF result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), width, height);
      result.Inflate(descriptor.aqeo().ajtg(), descriptor.aqeo().ajtg());
      // When either end has a cap, 4 is added to the smaller dimension only, e.g. 20x80 becomes
      // 24x80.
      if (descriptor.aqeo().ajth() != 0 || descriptor.aqeo().ajtk() != 0) {
         if (result.Width < result.Height) {
            result.Width += 4f;
         } else {
            result.Height += 4f;
         }
      }
      return result;
   }

   internal static System.Drawing.RectangleF GetRotatedInflatedBounds(CellDescriptor descriptor)
   {
      double angle = AngleMath.afqp(descriptor.aqel());
      double complement = AngleMath.afqp(90 - descriptor.aqel());
      float widthSin = (float)(descriptor.aqef() * Math.Sin(angle));
      float widthCos = (float)(descriptor.aqef() * Math.Cos(angle));
      float heightCos = (float)(descriptor.aqeh() * Math.Cos(complement));
      float heightSin = (float)(descriptor.aqeh() * Math.Sin(complement));
      float width = Math.Abs(widthCos) + Math.Abs(heightCos);
      float height = Math.Abs(widthSin) + Math.Abs(heightSin);
      System.Drawing.RectangleF result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), width, height);
      result.Inflate(descriptor.aqeo().ajtg(), descriptor.aqeo().ajtg());
      return result;
   }

   /// <summary>
   /// Each channel is shifted by the integer part of shift, multiplied by factor, then clamped to
   /// 0..255. Alpha is kept.
   /// </summary>
   private static System.Drawing.Color ScaleColor(FillSpec fill, float factor, float shift)
   {
      // Example: R=200, shift 10.7, factor 1.5 gives (200+10)*1.5=315, clamped to 255.
      System.Drawing.Color color = fill.adeq();
      float alpha = color.A;
      float red = color.R + (int)shift;
      // Clamping happens after the scaling, so a factor above 1 saturates a channel at 255.
      red = (float)Math.Max(0f, Math.Min(red * factor, 255f));
      float green = color.G + (int)shift;
      green = (float)Math.Max(0f, Math.Min(green * factor, 255f));
      float blue = color.B + (int)shift;
      blue = (float)Math.Max(0f, Math.Min(blue * factor, 255f));
      return System.Drawing.Color.FromArgb((int)alpha, (int)red, (int)green, (int)blue);
   }

   /// <summary>
   /// The factor and shift only affect the solid-colour case; brushes from ader().athb are returned
   /// unscaled. Every result is a new Brush that the caller must dispose.
   /// </summary>
   internal static System.Drawing.Brush CreateFillBrush(FillSpec fill, System.Drawing.RectangleF bounds, float factor, float shift)
   {
      if (fill.adep()) {
         return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
      }
      if (fill.ades()) {
         return fill.ader().athb(bounds);
      }
      return new System.Drawing.SolidBrush(ScaleColor(fill, factor, shift));
   }

   /// <summary>
   /// Same as CreateFillBrush but uses the adeq() colour unchanged.
   /// </summary>
   internal static System.Drawing.Brush CreateBrush(FillSpec fill, System.Drawing.RectangleF bounds)
   {
      if (fill.adep()) {
         return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
      }
      if (fill.ades()) {
         return fill.ader().athb(bounds);
      }
      return new System.Drawing.SolidBrush(fill.adeq());
   }

   /// <summary>
   /// Builds the ader() brush from a path rather than a rectangle.
   /// </summary>
   internal static System.Drawing.Brush CreatePathBrush(FillSpec fill, System.Drawing.Drawing2D.GraphicsPath path)
   {
      if (fill.adep()) {
         return new System.Drawing.SolidBrush(System.Drawing.Color.Empty);
      }
      if (fill.ades()) {
         return fill.ader().athb(path, (System.Drawing.Pen)null, false, 1f);
      }
      return new System.Drawing.SolidBrush(fill.adeq());
   }

   /// <summary>
   /// Measures how far the two tip points stick out past the 0..aqef() by 0..aqeh() box and adds
   /// that overhang to the size. X/Y are not moved, even for negative tips.
   /// </summary>
   internal static System.Drawing.RectangleF GetAnchoredBounds(CellDescriptor descriptor)
   {
      float tipY1;
      float tipX1;
      float tipY2;
      float tipX2;
      // Four values are read, so fewer than four falls back to the fixed fractions.
      if (descriptor.aqdr == null || descriptor.aqdr.mdc.Count <= 3) {
         tipY1 = 0.1875f * descriptor.aqeh();
         tipX1 = -0.08333f * descriptor.aqef();
         tipY2 = 1.125f * descriptor.aqeh();
         tipX2 = -0.38333f * descriptor.aqef();
      } else {
         tipY1 = Convert.ToSingle(descriptor.aqdr.mdc[0]) / 100000f * descriptor.aqeh();
         tipX1 = Convert.ToSingle(descriptor.aqdr.mdc[1]) / 100000f * descriptor.aqef();
         tipY2 = Convert.ToSingle(descriptor.aqdr.mdc[2]) / 100000f * descriptor.aqeh();
         tipX2 = Convert.ToSingle(descriptor.aqdr.mdc[3]) / 100000f * descriptor.aqef();
      }
      float extraWidth = 0f;
      // Example with defaults and aqef()=120: tips at -10 and -46 give minX=-46, so extraWidth=46;
      // maxX=-10 adds nothing.
      float minX = tipX1 > tipX2 ? tipX2 : tipX1;
      float maxX = tipX1 < tipX2 ? tipX2 : tipX1;
      if (minX < 0f) {
         extraWidth += -minX;
      }
      if (maxX > descriptor.aqef()) {
         extraWidth += maxX - descriptor.aqef();
      }
      float extraHeight = 0f;
      // Example with defaults and aqeh()=80: tips at 15 and 90 give maxY=90, so extraHeight=10.
      float minY = tipY1 > tipY2 ? tipY2 : tipY1;
      float maxY = tipY1 < tipY2 ? tipY2 : tipY1;
      if (minY < 0f) {
         extraHeight += -minY;
      }
      if (maxY > descriptor.aqeh()) {
         extraHeight += maxY - descriptor.aqeh();
      }
      System.Drawing.RectangleF result = new System.Drawing.RectangleF(descriptor.aqej(), descriptor.aqek(), descriptor.aqef() + extraWidth, descriptor.aqeh() + extraHeight);
      result.Inflate(descriptor.aqeo().ajtg() / 2f, descriptor.aqeo().ajtg() / 2f);
      return result;
   }
}
