/*
 * Grows a size by one step, in width at angle 90 and in height otherwise, then repeats while the
 * halved available width stays under minWidth.
 */
using System;

internal partial struct GridRenderer {
  internal static System.Drawing.Size ArrangeSizes(System.Drawing.Size available, System.Drawing.Size current, System.Drawing.Size step, Int32 minWidth, Int32 angle) {
    if (current.Width >= available.Width) {
      return current;
    }
    if (angle == 90) {
      current.Width += step.Width;
    } else {
      current.Height += step.Height;
    }
    available.Width = available.Width / 2;
    if (available.Width < minWidth) {
      // Halving on each pass ends the recursion once the current width reaches the available
      // width.
      current = ArrangeSizes(available, current, step, minWidth, angle);
    }
    return current;
  }
}
