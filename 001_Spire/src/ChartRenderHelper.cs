    /*
     * Draws one segment of a 3D chart band in two ways: as a flat eight-point box, or as a curved
     * surface traced from elliptical edge points. Both methods read the view angle from the
     * source. Comparing each edge angle with it picks which ArcPointFactory point variant to use.
     * The start edge is scaled by innerScale and the end edge by outerScale. DrawArcSurface
     * samples each edge into a table keyed by whole degree, fills shaded strips between the two
     * tables and then outlines them, using GetBoundaryPoints to find each table's lowest- and
     * highest-Y point.
     */
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;

internal partial struct ChartRenderHelper
{
	/// <summary>
	/// Builds eight corners: slots 0 to 3 are base points and slots 4 to 7 are the same points
	/// lifted by the scaled height. Up to three quadrilaterals are filled from them with fixed
	/// shade factors and outlined with the data point's pen.
	/// </summary>
	private static  void DrawBandSegment(LayoutContext context , DataPoint dataPoint , DataSource source , float centerY ,
		float height , float radius , float startAngle , float sweepAngle , float outerScale , float innerScale )
	{
		//Get the brush
		ShadePainter b = dataPoint.GetShadePainter() ;

		//Get the pen
		OutlinePainter c = dataPoint.GetOutlinePainter() ;

		//Get 8 points on the elliptical path
		PointF[] pts = new PointF[8] ;

		// Each edge angle is compared with this view angle; at or below it the point variants 0
		// and 3 are used, above it 1 and 2.
		float depthAngle = source.GetView().GetAngle() ;

		float angle = startAngle ;
		// n places the second point of each pair: the start-edge pass writes slots 0 and 3, and
		// the end-edge pass (n = 1) writes slots 1 and 2.
		int n = 3 ;
		float dz = radius * innerScale ;
		float dh = height * innerScale ;
		// Centres the scaled box vertically; e.g. centerY 100, height 40 and innerScale 0.5 give
		// y1 = 100 - 40 * 0.5 / 2 = 90 and dh = 20, so the lifted points sit at Y 70.
		float y1 = centerY - height * (1 - innerScale) / 2 ;

		for ( int j = 0 ; j < 2 ; j ++ )
		{
			if ( angle <= depthAngle )
			{
				// Doubling the distance from the view angle keeps dndt non-negative in both
				// branches; view angle 30 and angle 10 give 40.
				float dndt = 2f * (depthAngle - angle) ;
				pts[j] = ArcPointFactory.CreatePoint(source , y1 , dndt , dz , 0) ;
				pts[j + 4].X = pts[j].X ;
				pts[j + 4].Y = pts[j].Y - dh ;

				pts[j + n] = ArcPointFactory.CreatePoint(source , y1 , dndt , dz , 3) ;
				pts[j + n + 4].X = pts[j + n].X ;
				pts[j + n + 4].Y = pts[j + n].Y - dh ;
			}
			else
			{
				float dndt = 2f * (angle - depthAngle) ;
				pts[j] = ArcPointFactory.CreatePoint(source , y1 , dndt , dz , 1) ;
				pts[j + 4].X = pts[j].X ;
				pts[j + 4].Y = pts[j].Y - dh ;

				pts[j + n] = ArcPointFactory.CreatePoint(source , y1 , dndt , dz , 2) ;
				pts[j + n + 4].X = pts[j + n].X ;
				pts[j + n + 4].Y = pts[j + n].Y - dh ;
			}

			// Switches the second pass to the end edge (start + sweep) and to outerScale.
			n = 1 ;
			angle += sweepAngle ;
			y1 = centerY - height * (1 - outerScale) / 2 ;
			dz = radius * outerScale ;
			dh = height * outerScale ;
		}

		// With a non-zero sweep, the face joining slots 0, 1 and their lifted copies is filled at
		// full shade, and the top face (slots 4 to 7) at 0.6666667.
		if ( sweepAngle != 0 )
		{
			GraphicsPath path1 = new GraphicsPath() ;
			path1.AddPolygon( new PointF[]{pts[0], pts[1], pts[5], pts[4]});
			b.Fill(path1) ;

			GraphicsPath path2 = new GraphicsPath() ;
			path2.AddPolygon( new PointF[]{pts[4] , pts[5] , pts[6] , pts[7]}) ;
			b.Fill(path2 , 0.6666667f) ;

			c.Draw(path1) ;
			c.Draw(path2) ;
		}

		// One end face is always drawn: slots 1, 2 for a positive sweep at 0.5, otherwise slots 0,
		// 3 at 0 for a negative sweep or 0.5 for a zero sweep.
		if ( sweepAngle > 0 )
		{
			GraphicsPath path = new GraphicsPath() ;
			path.AddPolygon( new PointF[]{pts[1], pts[2], pts[6], pts[5]});
			b.Fill(path , 0.5f) ;
			c.Draw(path) ;
		}
		else
		{
			GraphicsPath path = new GraphicsPath() ;
			path.AddPolygon( new PointF[]{pts[0] , pts[3] , pts[7] , pts[4]}) ;
			b.Fill(path , sweepAngle < 0 ? 0f : 0.5f) ;
			c.Draw(path) ;
		}
	}

	/// <summary>
	/// Samples both edges as ellipses, fills the side between them in strips whose shade peaks
	/// partway across, then draws one edge curve, the connecting lines and, through
	/// ArcPointFactory.DrawEdges, the edge outlines.
	/// </summary>
	private static  void DrawArcSurface(LayoutContext context , DataPoint dataPoint , DataSource source , float centerY ,
		float height , float radius , float startAngle , float sweepAngle , float outerScale , float innerScale )
	{
		//Get the brush
		ShadePainter b = dataPoint.GetShadePainter() ;

		float angle = startAngle ;

		float depthAngle = source.GetView().GetAngle() ;

		//Points of the top edge, by degree
		Hashtable htLeft = new Hashtable() ;

		//Points of the bottom edge, by degree
		Hashtable htRight = new Hashtable() ;

		float y1 = centerY - height / 2 ;

		int dz = 0 ;
		// The loop runs 91 times, and each dz is mirrored into four keys, so every table ends with
		// the 361 keys 0 to 360. At dz = 0 the keys 180, 180, 0 and 360 repeat; the ContainsKey
		// checks stop Hashtable.Add from throwing on duplicates.
		while (dz <= 90)
		{
			double rad = dz * Math.PI / 180 ;
			// rx and the two Y values are the ellipse's parametric point at dz degrees, scaled by
			// innerScale.
			float rx = (float)(radius * innerScale * Math.Cos(rad)) ;
			float yTop = (float)(y1 - height * innerScale / 2f * Math.Sin(rad)) ;
			float yBottom = (float)(y1 + height * innerScale / 2f * Math.Sin(rad)) ;
			float dndt ;

			//Top edge
			if (angle <= depthAngle)
			{
				dndt = 2f * (depthAngle - angle) ;
				if (!htLeft.ContainsKey(180 - dz))
					htLeft.Add(180 - dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rx , 0)) ;
				if (!htLeft.ContainsKey(180 + dz))
					htLeft.Add(180 + dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rx , 0)) ;
				if (!htLeft.ContainsKey(dz))
					htLeft.Add(dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rx , 3)) ;
				if (!htLeft.ContainsKey(360 - dz))
					htLeft.Add(360 - dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rx , 3)) ;
			}
			else
			{
				dndt = 2f * (angle - depthAngle) ;
				if (!htLeft.ContainsKey(180 - dz))
					htLeft.Add(180 - dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rx , 1)) ;
				if (!htLeft.ContainsKey(180 + dz))
					htLeft.Add(180 + dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rx , 1)) ;
				if (!htLeft.ContainsKey(dz))
					htLeft.Add(dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rx , 2)) ;
				if (!htLeft.ContainsKey(360 - dz))
					htLeft.Add(360 - dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rx , 2)) ;
			}

			//Bottom edge
			float endAngle = angle + sweepAngle ;
			// The end edge is sampled the same way, but with outerScale and the end angle.
			float rxBottom = (float)(radius * outerScale * Math.Cos(rad)) ;
			yTop = (float)(y1 - height * outerScale / 2f * Math.Sin(rad)) ;
			yBottom = (float)(y1 + height * outerScale / 2f * Math.Sin(rad)) ;

			if (endAngle <= depthAngle)
			{
				dndt = 2f * (depthAngle - endAngle) ;
				if (!htRight.ContainsKey(180 - dz))
					htRight.Add(180 - dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rxBottom , 0)) ;
				if (!htRight.ContainsKey(180 + dz))
					htRight.Add(180 + dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rxBottom , 0)) ;
				if (!htRight.ContainsKey(dz))
					htRight.Add(dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rxBottom , 3)) ;
				if (!htRight.ContainsKey(360 - dz))
					htRight.Add(360 - dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rxBottom , 3)) ;
			}
			else
			{
				dndt = 2f * (endAngle - depthAngle) ;
				if (!htRight.ContainsKey(180 - dz))
					htRight.Add(180 - dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rxBottom , 1)) ;
				if (!htRight.ContainsKey(180 + dz))
					htRight.Add(180 + dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rxBottom , 1)) ;
				if (!htRight.ContainsKey(dz))
					htRight.Add(dz , ArcPointFactory.CreatePoint(source , yTop , dndt , rxBottom , 2)) ;
				if (!htRight.ContainsKey(360 - dz))
					htRight.Add(360 - dz , ArcPointFactory.CreatePoint(source , yBottom , dndt , rxBottom , 2)) ;
			}

			dz ++ ;
		}

		PointF topMax , topMin , bottomMax , bottomMin ;
		int topMaxKey , topMinKey , bottomMaxKey , bottomMinKey ;
		// The min and max points of each table bound the strips and the connecting lines drawn
		// last.
		GetBoundaryPoints(htLeft , out topMax , out topMin , out topMaxKey , out topMinKey) ;
		GetBoundaryPoints(htRight , out bottomMax , out bottomMin , out bottomMaxKey , out bottomMinKey) ;

		// Fill the side faces
		if (sweepAngle != 0)
		{
			int start = 90 ;
			int end = 270 ;
			float shade ;
			int rotation = source.GetRotation() ;
			float step = 7.5f ;
			// Strips span 180 degrees, from 90 - rotation to 270 - rotation.
			float az = start - rotation ;
			while (az <= end - rotation)
			{
				// Normalises to a key from 0 to 359, truncating fractions; az = -30 maps to 330,
				// and 82.5 maps to 82.
				int ew = ((int)(az % 360) + 360) % 360 ;
				PointF point1 = (PointF)htLeft[ew] ;
				PointF point2 = (PointF)htRight[ew] ;
				// The first strip starts exactly at the min points, not at a sampled key.
				if (az == start - rotation)
				{
					point1 = topMin ;
					point2 = bottomMin ;
				}

				float df = step ;
				// At these offsets from start, the strip widens to 15 degrees.
				if ((az - start == 30 && rotation <= 30) || az - start == 75
					|| (az - start == 120 && rotation > 30))
				{
					df = 2f * step ;
				}
				// Aligns the first strip to the step grid; rotation 10 gives 10 % 7.5 = 2.5, so
				// the next strip starts at 82.5.
				if (az == start - rotation && rotation % step != 0)
				{
					df = rotation % step ;
				}

				int next ;
				// A strip that would pass the end is clamped, and the last one closes on the max
				// points.
				if (az + df > end - rotation)
				{
					next = ((end - rotation) % 360 + 360) % 360 ;
				}
				else
				{
					next = ((int)((az + df) % 360) + 360) % 360 ;
				}
				PointF point3 = (PointF)htLeft[next] ;
				PointF point4 = (PointF)htRight[next] ;
				if (az + df >= end - rotation)
				{
					point3 = topMax ;
					point4 = bottomMax ;
				}

				GraphicsPath da = new GraphicsPath() ;
				da.AddLine(point1 , point3) ;
				da.AddLine(point3 , point4) ;
				da.AddLine(point4 , point2) ;
				da.AddLine(point2 , point1) ;

				// d runs from -rotation to 180 - rotation. With rotation outside 0 to 30, shade
				// climbs from 0.6666667 at d = 0 to 1.0 at d = 120 and then falls; otherwise it
				// peaks at d = 30.
				float d = az - start ;
				if (rotation < 0 || rotation > 30)
				{
					if (d <= 120)
					{
						shade = 0.6666667f + 0.5f * (d / 180) ;
					}
					else
					{
						shade = 1.3333334f - 0.5f * (d / 180) ;
					}
				}
				else
				{
					if (d <= 30)
					{
						shade = 0.9166667f + 0.5f * (d / 180) ;
					}
					else
					{
						shade = 1.0833334f - 0.5f * (d / 180) ;
					}
				}
				// An exact 1 is lowered by 1/90.
				if (shade == 1)
				{
					shade -= 0.011111111f ;
				}

				b.Fill(da , shade) ;
				// The two additions together advance az by df.
				az += df - step ;
				az += step ;
			}
		}

		//Get the pen
		OutlinePainter c = dataPoint.GetOutlinePainter() ;
		PointF[] pb = new PointF[htLeft.Count] ;
		PointF[] pk = new PointF[htRight.Count] ;
		int gd = 0 ;
		// gd also serves as the Hashtable key, so reading keys 0 to Count-1 lists both tables in
		// degree order for AddCurve.
		while (gd < htLeft.Count)
		{
			pb[gd] = (PointF)htLeft[gd] ;
			pk[gd] = (PointF)htRight[gd] ;
			gd ++ ;
		}

		//Create the GraphicsPath of the top edge
		GraphicsPath puPath = new GraphicsPath() ;
		puPath.AddCurve(pb);

		//Create the GraphicsPath of the bottom edge
		GraphicsPath pbPath = new GraphicsPath() ;
		pbPath.AddCurve(pk);

		// With zero depth, only the straight min-to-max chords are drawn; a non-zero sweep fills
		// and outlines one curve, chosen by the sweep's sign.
		if (source.GetDepth() == 0)
		{
			c.DrawLine(topMin.X , topMin.Y , topMax.X , topMax.Y) ;
			c.DrawLine(bottomMin.X , bottomMin.Y , bottomMax.X , bottomMax.Y) ;
		}
		else if (sweepAngle > 0)
		{
			b.Fill(pbPath , 0.7f) ;
			c.Draw(pbPath) ;
			ArcPointFactory.DrawEdges(context , dataPoint , topMaxKey , topMinKey , htLeft) ;
		}
		else if (sweepAngle < 0)
		{
			b.Fill(puPath , 0f) ;
			c.Draw(puPath) ;
			ArcPointFactory.DrawEdges(context , dataPoint , topMaxKey , topMinKey , htRight) ;
		}
		else
		{
			b.Fill(puPath , 0.7f) ;
			c.Draw(puPath) ;
		}

		// Joins matching min points and matching max points of the two edges.
		if (sweepAngle != 0)
		{
			c.DrawLine(topMin.X , topMin.Y , bottomMin.X , bottomMin.Y) ;
			c.DrawLine(topMax.X , topMax.Y , bottomMax.X , bottomMax.Y) ;
		}
	}

	/// <summary>
	/// Returns the points with the largest and smallest Y and their degree keys. PointF.Empty marks
	/// "not yet set", so the first entry seeds both; ties keep whichever entry the Hashtable
	/// enumerates first.
	/// </summary>
	private static  void GetBoundaryPoints(Hashtable points , out PointF maxPoint , out PointF minPoint , out int maxKey , out int minKey )
	{
		maxPoint = PointF.Empty ;
		minPoint = PointF.Empty ;
		maxKey = 0 ;
		minKey = maxKey ;

		IDictionaryEnumerator myEnumerator = points.GetEnumerator() ;

		while ( myEnumerator.MoveNext() )
		{
			PointF xx = (PointF)myEnumerator.Value ;

			if ( xx.Y > maxPoint.Y || maxPoint == PointF.Empty )
			{
				maxPoint = xx ;
				maxKey = (int)myEnumerator.Key ;
			}

			if ( xx.Y < minPoint.Y || minPoint == PointF.Empty )
			{
				minPoint = xx ;
				minKey = (int)myEnumerator.Key ;
			}
		}
	}

}
