/*
 * Builds a closed outline for a U-turn arrow frame fitted into the given bounds: a band of width
 * shaft runs across one long side, one leg drops the full height, and the other leg ends in an
 * arrowhead at depth tail. The sizes come from the list DrawingState.aqep.mdr, read as fractions
 * in 100000ths, or from fixed defaults when that list is missing or short. DrawingState.aqec then
 * picks one of four mirror images. Within each, the outer corner radius and the derived inner
 * radius choose rounded, square, or rounded-outside and square-inside corners. Everything is read
 * from static DrawingState, so that state has to describe the current shape before the method
 * runs.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class NotchedFrameShape : ShapeBase
{
  internal NotchedFrameShape(RenderContext context, float width, float height, ShapeStyle style)
    : base(context, width, height, style)
  {
  }

  internal override GraphicsPath __n5feceb66ffc86f38d952786c(RectangleF bounds)
  {
    float x = bounds.X;
    float y = bounds.Y;
    float w = bounds.Width;
    float h = bounds.Height;
    // All five measures start at zero, and exactly one of the two branches below overwrites them.
    float shaft = 0.0f;
    float head = 0.0f;
    float headLen = 0.0f;
    float radius = 0.0f;
    float tail = 0.0f;
    // Every size is scaled from the shorter side. For w=200 and h=100, minSide is 100.
    float minSide = Math.Min(w, h);
    // The else branch reads indexes 0 through 4, so any list with four or fewer entries falls back
    // to the defaults.
    if (DrawingState.aqep == null || DrawingState.aqep.mdr.Count <= 4)
    {
      // Defaults for w=200, h=100: shaft, head and headLen are 25, radius is 42.665 and tail is
      // 75.
      shaft = minSide * 0.25f;
      head = minSide * 0.25f;
      headLen = minSide * 0.25f;
      radius = minSide * 0.42665f;
      // Either way, tail comes to 0.75·h. For w=100, h=200: minSide is 100, so tail =
      // 100·75000/(100000·0.5) = 150.
      if (h > w)
        tail = minSide * (75000f / (100000f * (w / h)));
      else
        tail = minSide * 0.75f;
    }
    else
    {
      // Each entry goes through Convert.ToSingle and is divided by 100000, so an entry of 25000
      // gives a quarter of minSide.
      shaft = minSide * (Convert.ToSingle(DrawingState.aqep.mdr[0]) / 100000f);
      head = minSide * Convert.ToSingle(DrawingState.aqep.mdr[1]) / 100000f;
      headLen = minSide * Convert.ToSingle(DrawingState.aqep.mdr[2]) / 100000f;
      radius = minSide * Convert.ToSingle(DrawingState.aqep.mdr[3]) / 100000f;
      // When h > w, dividing by w/h turns minSide (which is w) into h. So tail is always the
      // entry's fraction of the height: an entry of 75000 with h=200 gives 150.
      if (h > w)
        tail = minSide * Convert.ToSingle(DrawingState.aqep.mdr[4]) / (100000f * w / h);
      else
        tail = minSide * Convert.ToSingle(DrawingState.aqep.mdr[4]) / 100000f;
    }
    // With zero head, inset below becomes -shaft/2. The arrow leg is then centred on the bounds'
    // edge, and the flange and tip points all fall on the leg's end line, which gives it a flat
    // end.
    if (head == 0.0f)
    {
      // The width comes from DrawingState.aqfm().ajub() divided by 4, and replaces any shaft read
      // above.
      shaft = DrawingState.aqfm().ajub() / 4f;
      headLen = 0.0f;
    }
    GraphicsPath path = new GraphicsPath();
    // inset is how far the leg's outer edge sits inside the head's outer edge. Because inset =
    // head - shaft/2, the leg is exactly shaft wide. With defaults, inset is 12.5 and the leg
    // spans w-37.5 to w-12.5.
    float inset = head - shaft / 2f;
    // The far outer corner's box spans arcEnd-radius to arcEnd+radius, so its outer edge lands on
    // x+w-inset. With defaults and w=200, arcEnd is 200-42.665-12.5 = 144.835 past x.
    float arcEnd = x + (w - radius - inset);
    // The inside corners share centres with the outer ones, one band width in. With defaults,
    // inner is 42.665-25 = 17.665.
    float inner = radius - shaft;
    // Zero tail squares off the inside corners, which sends a positive radius into the third
    // sub-branch.
    if (tail == 0.0f)
      inner = 0.0f;
    // Values other than 1 through 4 match no case, so nothing is added to the path.
    int direction = DrawingState.aqec;
    switch (direction)
    {
      // Band along the top, plain leg on the left, and arrow leg on the right with its tip
      // pointing down at y+tail. The trace runs clockwise from the top-left corner.
      case 1:
        // The three sub-branches split on the radii. A negative radius matches none of them, and
        // nothing is added.
        if (radius > 0.0f && inner > 0.0f)
        {
          path.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
          path.AddLine(x + radius, y, arcEnd, y);
          // This box's right edge is arcEnd+radius = x+w-inset, so the arc ends exactly where the
          // next leg edge starts.
          path.AddArc(arcEnd - radius, y, 2f * radius, 2f * radius, 270f, 90f);
          path.AddLine(x + (w - inset), y + radius, x + (w - inset), y + (tail - headLen));
          path.AddLine(x + (w - inset), y + (tail - headLen), x + w, y + (tail - headLen));
          // The head goes out to the flange at x+w, diagonally to the tip at (x+w-head, y+tail),
          // back to the flange at x+w-2·head, then in by inset to the leg's inner edge.
          path.AddLine(x + w, y + (tail - headLen), x + (w - head), y + tail);
          path.AddLine(x + (w - head), y + tail, x + w - 2f * head, y + (tail - headLen));
          path.AddLine(x + w - 2f * head, y + (tail - headLen), x + (w - 2f * head) + inset, y + (tail - headLen));
          path.AddLine(x + (w - 2f * head) + inset, y + (tail - headLen), x + (w - 2f * head) + inset, y + (shaft + inner));
          // Negative sweeps trace the inside corners counterclockwise, heading back left. The
          // box's right edge, arcEnd+inner, equals x+w-inset-shaft, which is the leg's inner edge,
          // since 2·head-2·inset = shaft.
          path.AddArc(arcEnd - inner, y + shaft, 2f * inner, 2f * inner, 0.0f, -90f);
          // This arc ends at (x+shaft, y+shaft+inner), which is (x+shaft, y+radius), where the
          // next line starts.
          path.AddArc(x + shaft, y + shaft, 2f * inner, 2f * inner, 270f, -90f);
          path.AddLine(x + shaft, y + radius, x + shaft, y + h);
          path.AddLine(x + shaft, y + h, x, y + h);
          // The trace stops at (x, y+radius). That is the first arc's start point, so CloseFigure
          // joins the figure where it began.
          path.AddLine(x, y + h, x, y + radius);
        }
        else if (radius == 0.0f)
        {
          // Square version: every corner is a right angle. Its tip x+w-(shaft/2+inset) simplifies
          // to x+w-head, the same tip as the rounded forms.
          path.AddLine(x, y, x + w - inset, y);
          path.AddLine(x + w - inset, y, x + w - inset, y + tail - headLen);
          path.AddLine(x + w - inset, y + tail - headLen, x + w, y + tail - headLen);
          path.AddLine(x + w, y + tail - headLen, x + w - (shaft / 2f + inset), y + tail);
          path.AddLine(x + w - (shaft / 2f + inset), y + tail, x + w - 2f * head, y + tail - headLen);
          path.AddLine(x + w - 2f * head, y + tail - headLen, x + w - 2f * head + inset, y + tail - headLen);
          path.AddLine(x + w - 2f * head + inset, y + tail - headLen, x + w - 2f * head + inset, y + shaft);
          path.AddLine(x + w - 2f * head + inset, y + shaft, x + shaft, y + shaft);
          path.AddLine(x + shaft, y + shaft, x + shaft, y + h);
          path.AddLine(x + shaft, y + h, x, y + h);
          path.AddLine(x, y + h, x, y);
        }
        else if (radius > 0.0f && inner <= 0.0f)
        {
          // This follows the same outer trace as the first sub-branch, but the inside corner is
          // the single point (x+w-2·head+inset, y+shaft) instead of two arcs.
          path.AddArc(x, y, radius * 2f, radius * 2f, 180f, 90f);
          path.AddLine(x + radius, y, arcEnd, y);
          path.AddArc(arcEnd - radius, y, 2f * radius, 2f * radius, 270f, 90f);
          path.AddLine(x + (w - inset), y + radius, x + (w - inset), y + (tail - headLen));
          path.AddLine(x + (w - inset), y + (tail - headLen), x + w, y + (tail - headLen));
          path.AddLine(x + w, y + (tail - headLen), x + (w - head), y + tail);
          path.AddLine(x + (w - head), y + tail, x + w - 2f * head, y + (tail - headLen));
          path.AddLine(x + w - 2f * head, y + (tail - headLen), x + (w - 2f * head) + inset, y + (tail - headLen));
          path.AddLine(x + w - 2f * head + inset, y + (tail - headLen), x + w - 2f * head + inset, y + shaft);
          path.AddLine(x + w - 2f * head + inset, y + shaft, x + shaft, y + shaft);
          path.AddLine(x + shaft, y + shaft, x + shaft, y + h);
          path.AddLine(x + shaft, y + h, x, y + h);
          path.AddLine(x, y + h, x, y + radius);
        }
        break;
      // Case 1 flipped vertically: the band runs along the bottom and the tip points up at
      // y+h-tail. Each y is measured up from y+h, and every arc sweep changes sign.
      case 2:
        if (radius > 0.0f && inner > 0.0f)
        {
          // The box sits in the bottom-left corner. Sweeping -90 from 180 runs from the left edge
          // down to the bottom edge.
          path.AddArc(x, y + h - 2f * radius, radius * 2f, radius * 2f, 180f, -90f);
          path.AddLine(x + radius, y + h, arcEnd, y + h);
          path.AddArc(arcEnd - radius, y + h - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
          path.AddLine(x + (w - inset), y + h - radius, x + (w - inset), y + h - (tail - headLen));
          path.AddLine(x + (w - inset), y + h - (tail - headLen), x + w, y + h - (tail - headLen));
          path.AddLine(x + w, y + h - (tail - headLen), x + (w - head), y + h - tail);
          path.AddLine(x + (w - head), y + h - tail, x + w - 2f * head, y + h - (tail - headLen));
          path.AddLine(x + w - 2f * head, y + h - (tail - headLen), x + (w - 2f * head) + inset, y + h - (tail - headLen));
          path.AddLine(x + (w - 2f * head) + inset, y + h - (tail - headLen), x + (w - 2f * head) + inset, y + h - (shaft + inner));
          // The inner boxes are raised by shaft plus their own diameter, so they sit just above
          // the bottom band.
          path.AddArc(arcEnd - inner, y + h - shaft - 2f * inner, 2f * inner, 2f * inner, 0.0f, 90f);
          path.AddArc(x + shaft, y + h - shaft - 2f * inner, 2f * inner, 2f * inner, 90f, 90f);
          path.AddLine(x + shaft, y + h - radius, x + shaft, y);
          path.AddLine(x + shaft, y, x, y);
          path.AddLine(x, y, x, y + h - radius);
        }
        else if (radius == 0.0f)
        {
          // Square version of the flip. Its tip x+w-(shaft/2+inset) is again x+w-head.
          path.AddLine(x, y + h, x + w - inset, y + h);
          path.AddLine(x + w - inset, y + h, x + w - inset, y + h - tail + headLen);
          path.AddLine(x + w - inset, y + h - tail + headLen, x + w, y + h - tail + headLen);
          path.AddLine(x + w, y + h - tail + headLen, x + w - (shaft / 2f + inset), y + h - tail);
          path.AddLine(x + w - (shaft / 2f + inset), y + h - tail, x + w - 2f * head, y + h - tail + headLen);
          path.AddLine(x + w - 2f * head, y + h - tail + headLen, x + w - 2f * head + inset, y + h - tail + headLen);
          path.AddLine(x + w - 2f * head + inset, y + h - tail + headLen, x + w - 2f * head + inset, y + h - shaft);
          path.AddLine(x + w - 2f * head + inset, y + h - shaft, x + shaft, y + h - shaft);
          path.AddLine(x + shaft, y + h - shaft, x + shaft, y);
          path.AddLine(x + shaft, y, x, y);
          path.AddLine(x, y, x, y + h);
        }
        else if (radius > 0.0f && inner <= 0.0f)
        {
          path.AddArc(x, y + h - 2f * radius, radius * 2f, radius * 2f, 180f, -90f);
          path.AddLine(x + radius, y + h, arcEnd, y + h);
          path.AddArc(arcEnd - radius, y + h - 2f * radius, 2f * radius, 2f * radius, 90f, -90f);
          path.AddLine(x + (w - inset), y + h - radius, x + (w - inset), y + h - (tail - headLen));
          path.AddLine(x + (w - inset), y + h - (tail - headLen), x + w, y + h - (tail - headLen));
          path.AddLine(x + w, y + h - (tail - headLen), x + (w - head), y + h - tail);
          path.AddLine(x + (w - head), y + h - tail, x + w - 2f * head, y + h - (tail - headLen));
          path.AddLine(x + w - 2f * head, y + h - (tail - headLen), x + (w - 2f * head) + inset, y + h - (tail - headLen));
          path.AddLine(x + w - 2f * head + inset, y + h - (tail - headLen), x + w - 2f * head + inset, y + h - shaft);
          path.AddLine(x + w - 2f * head + inset, y + h - shaft, x + shaft, y + h - shaft);
          path.AddLine(x + shaft, y + h - shaft, x + shaft, y);
          path.AddLine(x + shaft, y, x, y);
          path.AddLine(x, y, x, y + h - radius);
        }
        break;
      // Case 2 flipped horizontally: band along the bottom, plain leg on the right, and arrow leg
      // on the left with its tip at (x+head, y+h-tail). The form x+w-(w-k) equals x+k.
      case 3:
        if (radius > 0.0f && inner > 0.0f)
        {
          path.AddArc(x + w - 2f * radius, y + h - 2f * radius, radius * 2f, radius * 2f, 0.0f, 90f);
          // The run ends where the left outer corner's box begins.
          path.AddLine(x + w - radius, y + h, x + inset + radius, y + h);
          path.AddArc(x + inset, y + h - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
          // x+w-(w-inset) is x+inset, the outer edge of the left arrow leg.
          path.AddLine(x + w - (w - inset), y + h - radius, x + w - (w - inset), y + h - (tail - headLen));
          path.AddLine(x + w - (w - inset), y + h - (tail - headLen), x, y + h - (tail - headLen));
          // The diagonal runs from the flange at x to the tip at x+head, then back out to
          // x+2·head.
          path.AddLine(x, y + h - (tail - headLen), x + w - (w - head), y + h - tail);
          path.AddLine(x + w - (w - head), y + h - tail, x + w - (w - 2f * head), y + h - (tail - headLen));
          path.AddLine(x + w - (w - 2f * head), y + h - (tail - headLen), x + w - (w - 2f * head + inset), y + h - (tail - headLen));
          path.AddLine(x + w - (w - 2f * head + inset), y + h - (tail - headLen), x + w - (w - 2f * head + inset), y + h - (shaft + inner));
          path.AddArc(x + shaft + inset, y + h - shaft - 2f * inner, 2f * inner, 2f * inner, 180f, -90f);
          // Here x+w-shaft-2·(radius-shaft) equals x+w-shaft-2·inner. Inner is overridden only
          // when tail is zero, and that case cannot reach this branch because it needs inner > 0.
          path.AddArc(x + w - shaft - 2f * (radius - shaft), y + h - shaft - 2f * inner, 2f * inner, 2f * inner, 90f, -90f);
          path.AddLine(x + w - shaft, y + h - radius, x + w - shaft, y);
          path.AddLine(x + w - shaft, y, x + w, y);
          path.AddLine(x + w, y, x + w, y + h - radius);
        }
        else if (radius == 0.0f)
        {
          // Square version: x+(shaft/2+inset) simplifies to x+head, matching the tip of the
          // rounded forms.
          path.AddLine(x + w, y + h, x + inset, y + h);
          path.AddLine(x + inset, y + h, x + inset, y + h - tail + headLen);
          path.AddLine(x + inset, y + h - tail + headLen, x, y + h - tail + headLen);
          path.AddLine(x, y + h - tail + headLen, x + (shaft / 2f + inset), y + h - tail);
          path.AddLine(x + (shaft / 2f + inset), y + h - tail, x + 2f * head, y + h - tail + headLen);
          path.AddLine(x + 2f * head, y + h - tail + headLen, x + 2f * head - inset, y + h - tail + headLen);
          path.AddLine(x + 2f * head - inset, y + h - tail + headLen, x + 2f * head - inset, y + h - shaft);
          path.AddLine(x + 2f * head - inset, y + h - shaft, x + w - shaft, y + h - shaft);
          path.AddLine(x + w - shaft, y + h - shaft, x + w - shaft, y);
          path.AddLine(x + w - shaft, y, x + w, y);
          path.AddLine(x + w, y, x + w, y + h);
        }
        else if (radius > 0.0f && inner <= 0.0f)
        {
          // Rounded outside and square inside. The inside corner is the point (x+2·head-inset,
          // y+h-shaft).
          path.AddArc(x + w - 2f * radius, y + h - 2f * radius, radius * 2f, radius * 2f, 0.0f, 90f);
          path.AddLine(x + w - radius, y + h, x + inset + radius, y + h);
          path.AddArc(x + inset, y + h - 2f * radius, 2f * radius, 2f * radius, 90f, 90f);
          path.AddLine(x + inset, y + h - radius, x + inset, y + h - (tail - headLen));
          path.AddLine(x + inset, y + h - (tail - headLen), x, y + h - (tail - headLen));
          path.AddLine(x, y + h - (tail - headLen), x + head, y + h - tail);
          path.AddLine(x + head, y + h - tail, x + 2f * head, y + h - (tail - headLen));
          path.AddLine(x + 2f * head, y + h - (tail - headLen), x + 2f * head - inset, y + h - (tail - headLen));
          path.AddLine(x + 2f * head - inset, y + h - (tail - headLen), x + 2f * head - inset, y + h - shaft);
          path.AddLine(x + 2f * head - inset, y + h - shaft, x + w - shaft, y + h - shaft);
          path.AddLine(x + w - shaft, y + h - shaft, x + w - shaft, y);
          path.AddLine(x + w - shaft, y, x + w, y);
          path.AddLine(x + w, y, x + w, y + h - radius);
        }
        break;
      // Case 1 flipped horizontally: band along the top, plain leg on the right, and arrow leg on
      // the left with its tip pointing down at (x+head, y+tail).
      case 4:
        if (radius > 0.0f && inner > 0.0f)
        {
          // Starting at the top-right corner and sweeping -90 from 0 runs up to the top edge, so
          // this mirror is traced counterclockwise.
          path.AddArc(x + w - 2f * radius, y, radius * 2f, radius * 2f, 0.0f, -90f);
          path.AddLine(x + w - radius, y, x + inset + radius, y);
          path.AddArc(x + inset, y, 2f * radius, 2f * radius, 270f, -90f);
          path.AddLine(x + w - (w - inset), y + radius, x + w - (w - inset), y + (tail - headLen));
          path.AddLine(x + w - (w - inset), y + (tail - headLen), x, y + (tail - headLen));
          path.AddLine(x, y + (tail - headLen), x + w - (w - head), y + tail);
          path.AddLine(x + w - (w - head), y + tail, x + w - (w - 2f * head), y + (tail - headLen));
          path.AddLine(x + w - (w - 2f * head), y + (tail - headLen), x + w - (w - 2f * head + inset), y + (tail - headLen));
          path.AddLine(x + w - (w - 2f * head + inset), y + (tail - headLen), x + w - (w - 2f * head + inset), y + (shaft + inner));
          // The centre is (x+inset+radius, y+radius), the same as the outer arc at x+inset, so the
          // inside corner follows the outer one one band width in.
          path.AddArc(x + shaft + inset, y + shaft, 2f * inner, 2f * inner, 180f, 90f);
          path.AddArc(x + w - shaft - 2f * inner, y + shaft, 2f * inner, 2f * inner, 270f, 90f);
          path.AddLine(x + w - shaft, y + radius, x + w - shaft, y + h);
          path.AddLine(x + w - shaft, y + h, x + w, y + h);
          path.AddLine(x + w, y + h, x + w, y + radius);
        }
        else if (radius == 0.0f)
        {
          // Square version: x+(shaft/2+inset) on the tip line is x+head.
          path.AddLine(x + w, y, x + inset, y);
          path.AddLine(x + inset, y, x + inset, y + tail - headLen);
          path.AddLine(x + inset, y + tail - headLen, x, y + tail - headLen);
          path.AddLine(x, y + tail - headLen, x + (shaft / 2f + inset), y + tail);
          path.AddLine(x + (shaft / 2f + inset), y + tail, x + 2f * head, y + tail - headLen);
          path.AddLine(x + 2f * head, y + tail - headLen, x + 2f * head - inset, y + tail - headLen);
          path.AddLine(x + 2f * head - inset, y + tail - headLen, x + 2f * head - inset, y + shaft);
          path.AddLine(x + 2f * head - inset, y + shaft, x + w - shaft, y + shaft);
          path.AddLine(x + w - shaft, y + shaft, x + w - shaft, y + h);
          path.AddLine(x + w - shaft, y + h, x + w, y + h);
          path.AddLine(x + w, y + h, x + w, y);
        }
        else if (radius > 0.0f && inner <= 0.0f)
        {
          // Rounded outside and square inside. The inside corner is the point (x+2·head-inset,
          // y+shaft).
          path.AddArc(x + w - 2f * radius, y, radius * 2f, radius * 2f, 0.0f, -90f);
          path.AddLine(x + w - radius, y, x + inset + radius, y);
          path.AddArc(x + inset, y, 2f * radius, 2f * radius, 270f, -90f);
          path.AddLine(x + inset, y + radius, x + inset, y + (tail - headLen));
          path.AddLine(x + inset, y + (tail - headLen), x, y + (tail - headLen));
          path.AddLine(x, y + (tail - headLen), x + head, y + tail);
          path.AddLine(x + head, y + tail, x + 2f * head, y + (tail - headLen));
          path.AddLine(x + 2f * head, y + (tail - headLen), x + 2f * head - inset, y + (tail - headLen));
          path.AddLine(x + 2f * head - inset, y + (tail - headLen), x + 2f * head - inset, y + shaft);
          path.AddLine(x + 2f * head - inset, y + shaft, x + w - shaft, y + shaft);
          path.AddLine(x + w - shaft, y + shaft, x + w - shaft, y + h);
          path.AddLine(x + w - shaft, y + h, x + w, y + h);
          path.AddLine(x + w, y + h, x + w, y + radius);
        }
        break;
    }
    // When direction is outside 1 through 4 or radius is negative, no segments have been added by
    // this point.
    path.CloseFigure();
    // The caller receives a new GraphicsPath, which is IDisposable, so disposing of it falls to
    // the caller.
    return path;
  }
}
