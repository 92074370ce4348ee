/*
 * Draws major and minor tick marks along one chart axis line. The line's two end points come from
 * ChartLayout3.GetPieSliceOutline, and their slope decides whether ticks stand across the line
 * vertically or horizontally. The span is split into a date-based interval count, then walked from
 * one end to the other. Each walk steps by its tick class's own interval count and draws short
 * segments through PenFactory.amif with the axis pen. A positive offset draws the whole set a
 * second time, raised by that many units.
 */
using System;
using System.Drawing;

internal partial struct ChartLabelLayout3 {
 /// <summary>
 /// Returns without drawing when both fill kinds are None, when axis.pcz().avpg() is false, or when
 /// the end points coincide. The offset parameter is set to zero before the last pass, so the outer
 /// loop runs at most twice.
 /// </summary>
 private static void RasterizeLine(RenderContext3 context, ValueAxis axis, int offset)
 {
  ChartModel2 model = axis.pcx();
  model.cxr();
  if (axis.__n3fdba35f04dc8c462986c992() == FillKind3.None && axis.__n4523540f1504cd17100c4835() == FillKind3.None) {
   return;
  }
  if (!axis.pcz().avpg()) {
   return;
  }
  float minorLength = fft(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
  float majorLength = ffs(axis.pdc().__n5feceb66ffc86f38d952786c().Size);
  PointF[] points = ChartLayout3.GetPieSliceOutline(model);
  // With equal end points every step is zero and the walk condition always holds, so returning
  // here keeps the loops from never ending.
  if (points[0] == points[1]) {
   return;
  }
  double radians;
  // A vertical line would divide by zero below, so its angle is set to a right angle directly.
  if (points[1].X == points[0].X) {
   radians = Math.PI / 2;
  } else {
   // For end points (0,0) and (100,10), |(0-10)/(100-0)| is 0.1, giving about 0.0997 radians, or
   // about 5.7 degrees before MathUtil.avms.
   radians = Math.Atan((double)Math.Abs((points[0].Y - points[1].Y) / (points[1].X - points[0].X)));
  }
  double angle = radians;
  int degrees = MathUtil.avms(180d * angle / Math.PI);
  // Only lines whose angle is at most MathUtil.avmo use the first branch, which walks on X.
  // Steeper lines use the second branch, which walks on Y.
  bool isHorizontal = !(degrees > MathUtil.avmo);
  int unitCount = (int)axis.__nb17ef6d19c7a5b1ee83b907c();
  int unitKind = (int)axis.__nf5ca38f748a1d6eaf726b8a4();
  PairedIndex unitIndex = axis.__n4523540f1504cd17100c4835();
  bool extraInterval;
  if (axis.__n5feceb66ffc86f38d952786c()) {
   extraInterval = true;
  } else {
   extraInterval = model.__n624b60c58c9d8bfb6ff1886c();
  }
  int intervals;
  // With a date difference of 4, this gives 5 intervals. The other branch keeps 4.
  if (extraInterval) {
   intervals = CalculateDateDifference(unitIndex, unitCount, unitKind, axis.pcx().__n9f14025af0065b30e47e23eb()) + 1;
  } else {
   intervals = CalculateDateDifference(unitIndex, unitCount, unitKind, axis.pcx().__n9f14025af0065b30e47e23eb());
   // A zero count would divide the span by zero when the step sizes are computed.
   if (intervals == 0) {
    intervals = 1;
   }
  }
  // When the model value is negative, the shift happens before the first pass and the offset is
  // cleared. The ticks are then drawn once, only at the raised position.
  if (model.__n5f9c4ab08cac7457e9111a30() < 0 && offset > 0) {
   points[0].Y -= offset;
   points[1].Y -= offset;
   offset = 0;
  }
  while (true) {
   PointF start;
   PointF end;
   float stepX;
   float stepY;
   if (isHorizontal) {
    bool majorUp = false;
    bool majorDown = false;
    FillKind3 majorKind = axis.__n3fdba35f04dc8c462986c992();
    // Cross marks both sides, and Inside and Outside pick opposite sides, swapped when the model
    // value is negative. Any other kind leaves both flags false, so the walk runs but draws
    // nothing.
    switch (majorKind) {
     case FillKind3.Cross:
      majorUp = true;
      majorDown = true;
      break;
     case FillKind3.Inside:
      if (model.__n5f9c4ab08cac7457e9111a30() < 0) {
       majorDown = true;
      } else {
       majorUp = true;
      }
      break;
     case FillKind3.Outside:
      if (model.__n5f9c4ab08cac7457e9111a30() < 0) {
       majorUp = true;
      } else {
       majorDown = true;
      }
      break;
    }
    // Swapping the end points reverses the direction of the walk, so ticks line up from the other
    // end.
    if (axis.__n2c624232cdd221771294dfbb()) {
     start = points[1];
     end = points[0];
    } else {
     start = points[0];
     end = points[1];
    }
    // With 5 intervals and X running from 0 to 100, stepX is 20. With majorSteps of 2, ticks fall
    // at 0, 40 and 80, and 120 ends the walk.
    stepX = (end.X - start.X) / intervals;
    stepY = (end.Y - start.Y) / intervals;
    float posX = start.X;
    float posY = start.Y;
    // The tick position can overshoot an end by a fraction, so a tick whose rounded X equals
    // either end's rounded X still counts; this keeps the last tick from dropping out when float
    // steps drift. A step count of zero stops the walk, as it would never move the position.
    while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X) || Math.Round((double)posX) == Math.Round((double)start.X) || Math.Round((double)posX) == Math.Round((double)end.X)) {
     if (majorUp) {
      PenFactory.amif(context, posX, posY - majorLength, posX, posY, axis.pcz());
     }
     if (majorDown) {
      PenFactory.amif(context, posX, posY, posX, posY + majorLength, axis.pcz());
     }
     int majorSteps = CalculateDateDifference(unitIndex, AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.pcx().__n9f14025af0065b30e47e23eb()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.pcx().__n9f14025af0065b30e47e23eb());
     // A zero step count would never move the position, so the walk stops after the first tick.
     if (majorSteps == 0)
       break;
     posX += stepX * majorSteps;
     posY += stepY * majorSteps;
    }
    bool minorUp = false;
    bool minorDown = false;
    FillKind3 minorKind = axis.__n4523540f1504cd17100c4835();
    switch (minorKind) {
     case FillKind3.Cross:
      minorUp = true;
      minorDown = true;
      break;
     case FillKind3.Inside:
      if (model.__n5f9c4ab08cac7457e9111a30() < 0) {
       minorDown = true;
      } else {
       minorUp = true;
      }
      break;
     case FillKind3.Outside:
      if (model.__n5f9c4ab08cac7457e9111a30() < 0) {
       minorUp = true;
      } else {
       minorDown = true;
      }
      break;
    }
    // The minor walk starts again from the same end, so minor ticks can land on major tick
    // positions.
    posX = start.X;
    posY = start.Y;
    while ((start.X <= posX && posX <= end.X) || (start.X >= posX && posX >= end.X) || Math.Round((double)posX) == Math.Round((double)start.X) || Math.Round((double)posX) == Math.Round((double)end.X)) {
     if (minorUp) {
      PenFactory.amif(context, posX, posY - minorLength, posX, posY, axis.pcz());
     }
     if (minorDown) {
      PenFactory.amif(context, posX, posY, posX, posY + minorLength, axis.pcz());
     }
     int minorSteps = CalculateDateDifference(unitIndex, AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.pcx().__n9f14025af0065b30e47e23eb()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.pcx().__n9f14025af0065b30e47e23eb());
     if (minorSteps == 0)
       break;
     posX += stepX * minorSteps;
     posY += stepY * minorSteps;
    }
   } else {
    bool majorRight = false;
    bool majorLeft = false;
    FillKind3 majorKind = axis.__n3fdba35f04dc8c462986c992();
    switch (majorKind) {
     case FillKind3.Cross:
      majorRight = true;
      majorLeft = true;
      break;
     case FillKind3.Inside:
      // For Inside, the model value picks right below 90, left from 90 up to 225, right from 225
      // up to 270, and left from 270 on. Outside picks the opposite side in each band.
      if (model.__n785f3ec7eb32f30b90cd0fcf() < 90) {
       majorRight = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225) {
       majorLeft = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270) {
       majorLeft = true;
      } else {
       majorRight = true;
      }
      break;
     case FillKind3.Outside:
      if (model.__n785f3ec7eb32f30b90cd0fcf() < 90) {
       majorLeft = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225) {
       majorRight = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270) {
       majorRight = true;
      } else {
       majorLeft = true;
      }
      break;
    }
    if (axis.__n2c624232cdd221771294dfbb()) {
     start = points[1];
     end = points[0];
    } else {
     start = points[0];
     end = points[1];
    }
    stepX = (end.X - start.X) / intervals;
    stepY = (end.Y - start.Y) / intervals;
    float curX = start.X;
    float curY = start.Y;
    // The same end tolerance as the X walk applies, but it is tested on Y because this line is
    // steep.
    while ((start.Y <= curY && curY <= end.Y) || (start.Y >= curY && curY >= end.Y) || Math.Round((double)curY) == Math.Round((double)start.Y) || Math.Round((double)curY) == Math.Round((double)end.Y)) {
     if (majorRight) {
      PenFactory.amif(context, curX, curY, curX + majorLength, curY, axis.pcz());
     }
     if (majorLeft) {
      PenFactory.amif(context, curX - majorLength, curY, curX, curY, axis.pcz());
     }
     int majorSteps = CalculateDateDifference(unitIndex, AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__ne629fa6598d732768f7c726b(), (int)axis.__n8527a891e224136950ff32ca(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.pcx().__n9f14025af0065b30e47e23eb()), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), axis.pcx().__n9f14025af0065b30e47e23eb());
     if (majorSteps == 0)
       break;
     curX += stepX * majorSteps;
     curY += stepY * majorSteps;
    }
    bool minorRight = false;
    bool minorLeft = false;
    FillKind3 minorKind = axis.__n4523540f1504cd17100c4835();
    switch (minorKind) {
     case FillKind3.Cross:
      minorRight = true;
      minorLeft = true;
      break;
     case FillKind3.Inside:
      if (model.__n785f3ec7eb32f30b90cd0fcf() < 90) {
       minorRight = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225) {
       minorLeft = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270) {
       minorLeft = true;
      } else {
       minorRight = true;
      }
      break;
     case FillKind3.Outside:
      if (model.__n785f3ec7eb32f30b90cd0fcf() < 90) {
       minorLeft = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() < 225) {
       minorRight = true;
      } else if (model.__n785f3ec7eb32f30b90cd0fcf() >= 270) {
       minorRight = true;
      } else {
       minorLeft = true;
      }
      break;
    }
    curX = start.X;
    curY = start.Y;
    while ((start.Y <= curY && curY <= end.Y) || (start.Y >= curY && curY >= end.Y) || Math.Round((double)curY) == Math.Round((double)start.Y) || Math.Round((double)curY) == Math.Round((double)end.Y)) {
     if (minorRight) {
      PenFactory.amif(context, curX, curY, curX + minorLength, curY, axis.pcz());
     }
     if (minorLeft) {
      PenFactory.amif(context, curX - minorLength, curY, curX, curY, axis.pcz());
     }
     // Both date calls use the same flag, read once here for this step.
     bool unitFlag = axis.pcx().__n9f14025af0065b30e47e23eb();
     int minorSteps = CalculateDateDifference(unitIndex, AddDateUnits(axis.__n4523540f1504cd17100c4835(), axis.__n9400f1b21cb527d7fa3d3eab(), (int)axis.__n4ec9599fc203d176a301536c(), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), unitFlag), (int)axis.__nf5ca38f748a1d6eaf726b8a4(), unitFlag);
     if (minorSteps == 0)
       break;
     curX += stepX * minorSteps;
     curY += stepY * minorSteps;
    }
   }
   // After the first pass, a positive offset raises both end points and clears the offset, so the
   // loop draws one more pass and then exits.
   if (offset <= 0) {
    break;
   }
   points[0].Y -= offset;
   points[1].Y -= offset;
   offset = 0;
  }
 }
}
