/*
 * Draws one 3D bar from two cross-sections: a lower one at hMin scaled by factor3 and an upper one
 * at hMin + factor1 scaled by factor2. Each section is placed through
 * ChartLabelLayout2.GetBranchCorners relative to the value axis origin. DrawSideFaces builds the
 * eight corners of a box and fills its faces. DrawCurveBands samples both sections as rings keyed
 * by whole degrees, fills the side between them as angular bands, then outlines the rings, using
 * FindExtremePoints to find where the sweep and the silhouette lines start and end. The sign of
 * factor1 picks which end face is filled, and with zero height the side faces are skipped.
 */
using System;
using LanvoDex;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Drawing;
using Spire.License;
using System.Web;
internal partial struct BarChartLayout {
    /// <summary>
    /// Points 0, 3, 4 and 7 come from the lower section and 1, 2, 5 and 6 from the upper one. Each
    /// of 4 to 7 is its partner among 0 to 3 raised by posY, the section's scaled width.
    /// </summary>
    static void DrawSideFaces(RenderContext2 IppTest, DataPoint3 spott, ChartModel2 chart, float posH,float posW,float hMax,float hMin,float factor1,float factor2,float factor3) {
			Fill2 startWaveShape = spott.GetFill();
			OutlineFormat startWaveShape1 = spott.GetOutline();
			System.Drawing.PointF[] Points = new System.Drawing.PointF[8];
			float rectangleBigY = chart.GetValueAxis().GetOrigin();
			float ovalPn1Y = hMin;
			// Starting vertex at 3 makes the lower section fill slots 0 and 3; setting it to 1
			// makes the second pass fill 1 and 2.
			int vertex = 3;
			float posX = (float)(hMax * factor3);
			float posY = (float)(posW * factor3);
			// Offsets posH by half the width the scale removes, e.g. posW 20 and factor3 0.5 give
			// posH - 5.
			float posWY = (float)(posH - posW * (1 - factor3) / 2);
			for (int i = 0; i < 2; i++)
			{
				// A level at or below the origin uses corners 0 and 3, a level above it uses
				// corners 1 and 2; so is twice the distance to the origin and never negative.
				if (ovalPn1Y <= rectangleBigY)
				{
					float so = (float)(2 * (rectangleBigY - ovalPn1Y));
					Points[i] = ChartLabelLayout2.GetBranchCorners(chart, posWY, so, posX, 0);
					Points[i + 4].X = Points[i].X;
					Points[i + 4].Y = Points[i].Y - posY;
					Points[vertex + i] = ChartLabelLayout2.GetBranchCorners(chart, posWY, so, posX, 3);
					Points[vertex + i + 4].X = Points[vertex + i].X;
					Points[vertex + i + 4].Y = Points[vertex + i].Y - posY;
				}
				else
				{
					float so = (float)(2 * (ovalPn1Y - rectangleBigY));
					Points[i] = ChartLabelLayout2.GetBranchCorners(chart, posWY, so, posX, 1);
					Points[i + 4].X = Points[i].X;
					Points[i + 4].Y = Points[i].Y - posY;
					Points[vertex + i] = ChartLabelLayout2.GetBranchCorners(chart, posWY, so, posX, 2);
					Points[vertex + i + 4].X = Points[vertex + i].X;
					Points[vertex + i + 4].Y = Points[vertex + i].Y - posY;
				}
				vertex = 1;
				// Raising the level by factor1 and switching to factor2 sets up the second pass
				// for the upper section.
				ovalPn1Y = ovalPn1Y + factor1;
				posWY = (float)(posH - posW * (1 - factor2) / 2);
				posX = (float)(hMax * factor2);
				posY = (float)(posW * factor2);
			}
			// The face 0,1,5,4 is filled without a second FillPath argument, and the face 4,5,6,7
			// with 0.6666667.
			if (factor1 != 0)
			{
				GraphicsPath wavePath3 = new GraphicsPath();
				PointF[] pos3 = new PointF[] { Points[0], Points[1], Points[5], Points[4] };
				wavePath3.AddPolygon(pos3);
				startWaveShape.FillPath(wavePath3);
				GraphicsPath wavePath4 = new GraphicsPath();
				PointF[] pos4 = new PointF[] { Points[4], Points[5], Points[6], Points[7] };
				wavePath4.AddPolygon(pos4);
				startWaveShape.FillPath(wavePath4, 0.6666667f);
				startWaveShape1.DrawPath(wavePath3);
				startWaveShape1.DrawPath(wavePath4);
			}
			// Positive height fills the upper end face 1,2,6,5; negative height fills the lower
			// face 0,3,7,4 with 0; zero fills that lower face with 0.5.
			if (factor1 > 0)
			{
				GraphicsPath wavePath = new GraphicsPath();
				PointF[] pos1 = new PointF[] { Points[1], Points[2], Points[6], Points[5] };
				wavePath.AddPolygon(pos1);
				startWaveShape.FillPath(wavePath, 0.5f);
				startWaveShape1.DrawPath(wavePath);
			}
			else if (factor1 < 0)
			{
				GraphicsPath wavePath2 = new GraphicsPath();
				PointF[] pos2 = new PointF[] { Points[0], Points[3], Points[7], Points[4] };
				wavePath2.AddPolygon(pos2);
				startWaveShape.FillPath(wavePath2, 0f);
				startWaveShape1.DrawPath(wavePath2);
			}
			else
			{
				GraphicsPath wavePath2 = new GraphicsPath();
				PointF[] pos2 = new PointF[] { Points[0], Points[3], Points[7], Points[4] };
				wavePath2.AddPolygon(pos2);
				startWaveShape.FillPath(wavePath2, 0.5f);
				startWaveShape1.DrawPath(wavePath2);
			}
		}

		/// <summary>
		/// For i from 0 to 90, one sample is mirrored into keys i, 180 - i, 180 + i and 360 - i, so
		/// hash1 (lower, factor3) and hash2 (upper, factor2) each end with the 361 keys 0 to 360.
		/// </summary>
		static void DrawCurveBands(RenderContext2 IppTest, DataPoint3 spott, ChartModel2 chart, float posH, float posW, float hMax, float hMin, float factor1, float factor2, float factor3)
		{
			Fill2 startWaveShape = spott.GetFill();
			float rectangleBigY = chart.GetValueAxis().GetOrigin();
			Hashtable hash1 = new Hashtable();
			Hashtable hash2 = new Hashtable();
			// value is posH less half the width; the sine terms spread the ring above and below
			// it.
			float value = posH - posW / 2;
			for (int i = 0; i <= 90; i++)
			{
				double radian = i * Math.PI / 180;
				// The horizontal reach shrinks with cos, from hMax * factor3 at i = 0 to zero at i
				// = 90.
				float sss = (float)(hMax * factor3 * Math.Cos(radian));
				float yValue = (float)(value - posW * factor3 / 2 * Math.Sin(radian));
				float yValue1 = (float)(value + posW * factor3 / 2 * Math.Sin(radian));
				float so;
				int nearCorner, farCorner;
				if (hMin <= rectangleBigY)
				{
					so = 2 * (rectangleBigY - hMin);
					nearCorner = 0;
					farCorner = 3;
				}
				else
				{
					so = 2 * (hMin - rectangleBigY);
					nearCorner = 1;
					farCorner = 2;
				}
				// Hashtable.Add throws on a duplicate key, so these checks keep the first point.
				// At i = 0, keys 180 - i and 180 + i are both 180. At i = 90 the far-corner keys
				// 90 and 270 are skipped and the near-corner points stay.
				if (!hash1.ContainsKey(180 - i))
				{
					hash1.Add(180 - i, ChartLabelLayout2.GetBranchCorners(chart, yValue, so, sss, nearCorner));
				}
				if (!hash1.ContainsKey(180 + i))
				{
					hash1.Add(180 + i, ChartLabelLayout2.GetBranchCorners(chart, yValue1, so, sss, nearCorner));
				}
				if (!hash1.ContainsKey(i))
				{
					hash1.Add(i, ChartLabelLayout2.GetBranchCorners(chart, yValue, so, sss, farCorner));
				}
				if (!hash1.ContainsKey(360 - i))
				{
					hash1.Add(360 - i, ChartLabelLayout2.GetBranchCorners(chart, yValue1, so, sss, farCorner));
				}

				// The upper ring repeats the same mirroring at hMin + factor1, scaled by factor2.
				float topValue = hMin + factor1;
				float sss1 = (float)(hMax * factor2 * Math.Cos(radian));
				yValue = (float)(value - posW * factor2 / 2 * Math.Sin(radian));
				yValue1 = (float)(value + posW * factor2 / 2 * Math.Sin(radian));
				if (topValue <= rectangleBigY)
				{
					so = 2 * (rectangleBigY - topValue);
					nearCorner = 0;
					farCorner = 3;
				}
				else
				{
					so = 2 * (topValue - rectangleBigY);
					nearCorner = 1;
					farCorner = 2;
				}
				if (!hash2.ContainsKey(180 - i))
				{
					hash2.Add(180 - i, ChartLabelLayout2.GetBranchCorners(chart, yValue, so, sss1, nearCorner));
				}
				if (!hash2.ContainsKey(180 + i))
				{
					hash2.Add(180 + i, ChartLabelLayout2.GetBranchCorners(chart, yValue1, so, sss1, nearCorner));
				}
				if (!hash2.ContainsKey(i))
				{
					hash2.Add(i, ChartLabelLayout2.GetBranchCorners(chart, yValue, so, sss1, farCorner));
				}
				if (!hash2.ContainsKey(360 - i))
				{
					hash2.Add(360 - i, ChartLabelLayout2.GetBranchCorners(chart, yValue1, so, sss1, farCorner));
				}
			}

			PointF lowerNear, lowerFar, upperNear, upperFar;
			int nearKey, farKey, upperNearKey, upperFarKey;
			// The Near points get the largest Y and the Far points the smallest; nearKey and
			// farKey are the hash1 keys of the lower ones.
			FindExtremePoints(hash1, out lowerNear, out lowerFar, out nearKey, out farKey);
			FindExtremePoints(hash2, out upperNear, out upperFar, out upperNearKey, out upperFarKey);

			// Bands sweep from 90 - rotation to 270 - rotation. Angles wrap into 0..359 and
			// truncate to whole degrees: rotation 100 starts at -10, read as key 350, and 82.5
			// reads key 82.
			if (factor1 != 0)
			{
				int startAngle = 90;
				int endAngle = 270;
				int rotation = chart.GetRotationX();
				float bandStep = 7.5f;
				float angle = startAngle - rotation;
				while (angle <= endAngle - rotation)
				{
					int index = (int)((angle % 360f + 360f) % 360f);
					PointF lowerStart = (PointF)hash1[index];
					PointF upperStart = (PointF)hash2[index];
					// The first band starts at the ring extremes instead of the sampled key; the
					// last one ends at the opposite extremes.
					if (angle == startAngle - rotation)
					{
						lowerStart = lowerFar;
						upperStart = upperFar;
					}
					float step = bandStep;
					// Steps are 7.5 degrees, doubled at the offsets from startAngle tested here.
					// The first step is cut to rotation mod 7.5, so rotation 20 gives a first band
					// from 70 to 75.
					if ((angle - startAngle == 30f && rotation <= 30) || angle - startAngle == 75f || (angle - startAngle == 120f && rotation > 30))
					{
						step = 2 * bandStep;
					}
					if (angle == startAngle - rotation && rotation % bandStep != 0f)
					{
						step = rotation % bandStep;
					}
					int endIndex;
					// Clamping keeps the last band from passing 270 - rotation.
					if (angle + step > endAngle - rotation)
					{
						endIndex = ((endAngle - rotation) % 360 + 360) % 360;
					}
					else
					{
						endIndex = (int)(((angle + step) % 360f + 360f) % 360f);
					}
					PointF lowerEnd = (PointF)hash1[endIndex];
					PointF upperEnd = (PointF)hash2[endIndex];
					if (angle + step >= endAngle - rotation)
					{
						lowerEnd = lowerNear;
						upperEnd = upperNear;
					}
					GraphicsPath bandPath = new GraphicsPath();
					bandPath.AddLine(lowerStart, lowerEnd);
					bandPath.AddLine(lowerEnd, upperEnd);
					bandPath.AddLine(upperEnd, upperStart);
					bandPath.AddLine(upperStart, lowerStart);
					// Shade changes by 0.5 per 180 degrees of offset from startAngle. It rises to
					// 1 at offset 120 when rotation is negative or over 30, and at offset 30
					// otherwise, then falls. For rotation 20 the first offset is -20, giving
					// 0.9166667 - 0.0555556 = 0.8611111.
					float shade;
					if (rotation < 0 || rotation > 30)
					{
						if (angle - startAngle <= 120f)
						{
							shade = 0.6666667f + 0.5f * ((angle - startAngle) / 180f);
						}
						else
						{
							shade = 1.3333334f - 0.5f * ((angle - startAngle) / 180f);
						}
					}
					else
					{
						if (angle - startAngle <= 30f)
						{
							shade = 0.9166667f + 0.5f * ((angle - startAngle) / 180f);
						}
						else
						{
							shade = 1.0833334f - 0.5f * ((angle - startAngle) / 180f);
						}
					}
					// An exact 1 is lowered by 1/90.
					if (shade == 1f)
					{
						shade -= 0.011111111f;
					}
					startWaveShape.FillPath(bandPath, shade);
					angle += step;
				}
			}

			OutlineFormat startWaveShape1 = spott.GetOutline();
			// Count is 361 after the mirroring, so reading keys 0 to 360 fills every slot and
			// hands AddCurve each ring in angle order.
			PointF[] lowerCurve = new PointF[hash1.Count];
			PointF[] upperCurve = new PointF[hash2.Count];
			for (int i = 0; i <= 360; i++)
			{
				lowerCurve[i] = (PointF)hash1[i];
				upperCurve[i] = (PointF)hash2[i];
			}
			GraphicsPath lowerPath = new GraphicsPath();
			lowerPath.AddCurve(lowerCurve);
			GraphicsPath upperPath = new GraphicsPath();
			upperPath.AddCurve(upperCurve);
			// Bar shape 0 draws only the lines joining each ring's extremes. Otherwise the end
			// face for the height's sign is filled, and DrawEdgeLines receives the hash1 keys
			// together with the ring opposite that face.
			if (chart.GetBarShape() == 0)
			{
				startWaveShape1.DrawLine(lowerFar.X, lowerFar.Y, lowerNear.X, lowerNear.Y);
				startWaveShape1.DrawLine(upperFar.X, upperFar.Y, upperNear.X, upperNear.Y);
			}
			else if (factor1 > 0)
			{
				startWaveShape.FillPath(upperPath, 0.7f);
				startWaveShape1.DrawPath(upperPath);
				ChartLabelLayout2.DrawEdgeLines(IppTest, spott, nearKey, farKey, hash1);
			}
			else if (factor1 < 0)
			{
				startWaveShape.FillPath(lowerPath, 0f);
				startWaveShape1.DrawPath(lowerPath);
				ChartLabelLayout2.DrawEdgeLines(IppTest, spott, nearKey, farKey, hash2);
			}
			else
			{
				startWaveShape.FillPath(lowerPath, 0.7f);
				startWaveShape1.DrawPath(lowerPath);
			}
			// These lines join the two rings at their extreme points, forming the bar's
			// silhouette.
			if (factor1 != 0)
			{
				startWaveShape1.DrawLine(lowerFar.X, lowerFar.Y, upperFar.X, upperFar.Y);
				startWaveShape1.DrawLine(lowerNear.X, lowerNear.Y, upperNear.X, upperNear.Y);
			}
		}
	/// <summary>
	/// Scans every entry once. rectangleBigX gets the smallest-Y point and rectangleBigY its key;
	/// rectangleSmallX gets the largest-Y point and rectangleSmallY its key. Comparisons are
	/// strict, so a tie keeps the entry enumerated first, and an empty table leaves PointF.Empty
	/// and 0.
	/// </summary>
	static void FindExtremePoints(System.Collections.Hashtable hash, out System.Drawing.PointF rectangleSmallX,
									out System.Drawing.PointF rectangleBigX, out int rectangleSmallY,
									out int rectangleBigY) {
		rectangleSmallX = System.Drawing.PointF.Empty;
		rectangleBigX = System.Drawing.PointF.Empty;
rectangleSmallY = 0;
			rectangleBigY = 0;
			System.Collections.IDictionaryEnumerator pw = hash.GetEnumerator();
			while (pw.MoveNext())
			{
				System.Drawing.PointF uPoint = ((System.Drawing.PointF)pw.Value);
				// Empty marks an output not yet set, so the first entry seeds both outputs.
				if (uPoint.Y < rectangleBigX.Y || rectangleBigX == System.Drawing.PointF.Empty)
				{
					rectangleBigX = uPoint;
					rectangleBigY = (int)pw.Key;
				}
				if (uPoint.Y > rectangleSmallX.Y || rectangleSmallX == System.Drawing.PointF.Empty)
				{
					rectangleSmallX = uPoint;
					rectangleSmallY = (int)pw.Key;
				}
			}
	}
}
