/*
 * Fits trendlines to a chart series' data points, turns each fitted curve into pixel coordinates,
 * and lays out each trendline's label beside the end of its line. DrawAllSeries runs first: it
 * gathers usable X and Y values, fits the chosen model through FitMatrix, and stores the
 * coefficients and R-squared value on each trendline's NodeCursor. DrawSeriesByType (horizontal
 * category axis) or DrawSeriesPoints (vertical category axis) then reads those coefficients back
 * through EvaluateTrendline. They map the values into the plot rectangle and hand a line or
 * GraphicsPath to the trendline's abiu() object. The linear and curve drawers also record the last
 * drawn point in abir, and DrawChartElements must run after them because it anchors every label at
 * abir.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Fits chart trendlines, draws them and lays out their equation labels.
/// </summary>
internal partial struct ChartRenderer4
{
	/// <summary>
	/// Fits every visible trendline of the chart's series and stores its coefficients and R-squared value.
	/// </summary>
	internal static void DrawAllSeries( PlotArea2 Chart )
	{
		Canvas2 xAxis ;
		int index ;
		double[] xData, yData ;
		double rSquared ;
		NodeCursor trendlineInfo ;
		CurveKind trendlineType ;

		// Only series that have at least one trendline get past the check below, so a series
		// without trendlines never reaches the axis lookup.
		foreach ( Series2 serie in Chart.aleg() )
		{
			if ( serie.agws().Count == 0 )
			{
				continue ;
			}

			// The series' __n9f14025af0065b30e47e23eb flag chooses which X axis, alec() or the
			// other one, is handed to CollectPointValues.
			if ( serie.__n9f14025af0065b30e47e23eb() )
			{
				xAxis = Chart.alec() ;
			}
			else
			{
				xAxis = Chart.__n3fdba35f04dc8c462986c992() ;
			}

			for( index = 0 ; index < serie.agws().Count ; index ++ )
			{
				// Values are gathered again for every trendline. FitLinear, FitPower,
				// FitLogarithmic and FitExponential overwrite the arrays they receive (log
				// transforms, intercept shifts), so fresh arrays keep one trendline's transform
				// from leaking into the next fit.
				CollectPointValues( serie ,xAxis ,out yData ,out xData ) ;
				// rSquared is reset here, so a type with no fitting case below, such as
				// MovingAverage, stores zero instead of the previous trendline's value.
				rSquared = 0d ;
				trendlineInfo = serie.agws().__n6b86b273ff34fce19d6b804e( index ) ;

				// A fit needs at least two usable points. Trendlines whose abiu().agyb() is false
				// are skipped as well and keep whatever coefficients they already had.
				if ( !trendlineInfo.abiu().agyb() || xData.Length < 2 || yData.Length < 2 )
				{
					continue ;
				}

				trendlineType = trendlineInfo.__n4fc82b26aecb47d2868c4efb() ;
				// Linear, Exponential and Polynomial receive the forced-intercept flag abiv() and
				// its value. Logarithmic and Power always fit their intercept freely.
				switch( trendlineType )
				{
					case CurveKind.Exponential:
						trendlineInfo.__n5feceb66ffc86f38d952786c( FitExponential( yData ,xData ,trendlineInfo.abiv() ,trendlineInfo.__ne7f6c011776e8db7cd330b54() ,out rSquared ) ) ;
						break ;

					case CurveKind.Linear:
						trendlineInfo.__n5feceb66ffc86f38d952786c( FitLinear( yData ,xData ,trendlineInfo.abiv() ,trendlineInfo.__ne7f6c011776e8db7cd330b54() ,out rSquared ) ) ;
						break ;

					case CurveKind.Logarithmic:
						trendlineInfo.__n5feceb66ffc86f38d952786c( FitLogarithmic( yData ,xData ,out rSquared ) ) ;
						break ;

					case CurveKind.Polynomial:
						trendlineInfo.__n5feceb66ffc86f38d952786c( FitPolynomial( yData ,xData ,trendlineInfo.__n19581e27de7ced00ff1ce50b() ,trendlineInfo.abiv() ,trendlineInfo.__ne7f6c011776e8db7cd330b54() ,out rSquared ) ) ;
						break ;

					case CurveKind.Power:
						trendlineInfo.__n5feceb66ffc86f38d952786c( FitPower( yData ,xData ,out rSquared ) ) ;
						break ;
				}

				// Every trendline that reaches this point gets an R-squared value, including zero
				// for types without a case in the switch.
				trendlineInfo.__nd4735e3a265e16eee03f5971( rSquared ) ;
			}
		}
	}

	/// <summary>
	/// Draws the trendlines of a series on a chart with a horizontal category axis.
	/// </summary>
	internal static void DrawSeriesByType( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue )
	{
		int ix ;
		NodeCursor trendlineInfo ;
		CurveKind type ;

		// When MathHelper.aevq returns true for the rectangle, nothing is drawn for this series.
		if ( MathHelper.aevq( rect ) )
		{
			return ;
		}

		for ( ix = 0 ; ix < serie.agws().Count ; ix ++ )
		{
			trendlineInfo = serie.agws().__n6b86b273ff34fce19d6b804e( ix ) ;
			// Two gates come before drawing: agyb() on the line object, and a coefficient array
			// that exists and holds no NaN. A log-based fit that met a negative value produces
			// such a NaN and is rejected by the second gate.
			if ( !trendlineInfo.abiu().agyb() )
			{
				continue ;
			}
			if ( !AreCoefficientsValid( trendlineInfo.abix() ) )
			{
				continue ;
			}

			type = trendlineInfo.__n4fc82b26aecb47d2868c4efb() ;
			// Linear is drawn from its two end points only. All four curved types share one
			// pixel-sampling drawer, and MovingAverage works from the raw data points.
			switch ( type )
			{
				case CurveKind.Linear:
					DrawLinearTrendline( oIconGraphics ,serie ,rect ,origin ,originValue ,trendlineInfo ) ;
					break ;

				case CurveKind.MovingAverage:
					DrawMovingAverage( oIconGraphics ,serie ,rect ,origin ,originValue ,trendlineInfo ) ;
					break ;

				case CurveKind.Exponential:
				case CurveKind.Logarithmic:
				case CurveKind.Polynomial:
				case CurveKind.Power:
					DrawCurveTrendline( oIconGraphics ,serie ,rect ,origin ,originValue ,trendlineInfo ) ;
					break ;
			}
		}
	}

	/// <summary>
	/// Straight line between both ends of the trendline range, category axis horizontal.
	/// </summary>
	private static void DrawLinearTrendline( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue ,NodeCursor trendlineInfo )
	{
		PlotArea2 chart ;
		Canvas2 yAxis ;
		Canvas2 xAxis ;
		double startX ,endX ,yMin ,yMax ,xUnit ,xMax ,xMin ,xSpan ,startOffset ,endOffset ,scaleX ;
		double x0 ,y0 ,x1 ,y1 ,startDelta ,endDelta ;

		// Repeats the agyb() gate the caller already applied, so the rule also holds when the
		// method is reached another way.
		if ( !trendlineInfo.abiu().agyb() )
		{
			return ;
		}

		chart = serie.agwj( ) ;
		// Series on the secondary axis group use the second X axis and alei(). Every other axis
		// kind uses alec() and alej().
		if ( serie.agxa( ) != AxisKind.Secondary )
		{
			xAxis = chart.alec( ) ;
			yAxis = chart.alej( ) ;
		}
		else
		{
			xAxis = chart.__n3fdba35f04dc8c462986c992( ) ;
			yAxis = chart.alei( ) ;
		}

		// The line spans the data's X range extended by the forecast distances, not the axis
		// range, so its ends can lie outside rect.
		GetTrendlineRange( serie ,trendlineInfo ,out startX ,out endX ) ;

		// When an axis's __ne7f6c011776e8db7cd330b54 flag is set, its bounds (and, for the Y axis,
		// originValue) pass through aruh. This puts them on one footing before any proportions are
		// taken.
		yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nf5ca38f748a1d6eaf726b8a4() ) : yAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nb17ef6d19c7a5b1ee83b907c() ) : yAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		if ( yAxis.__ne7f6c011776e8db7cd330b54() )
		{
			originValue = yAxis.aruh( originValue ) ;
		}

		// xUnit is the width of one category slot. It only enters the mapping when points are
		// centred in their slots.
		xUnit = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__n8527a891e224136950ff32ca() ) : xAxis.__n8527a891e224136950ff32ca() ;
		xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nb17ef6d19c7a5b1ee83b907c() ) : xAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nf5ca38f748a1d6eaf726b8a4() ) : xAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		// On a time scale, the slot width is recomputed by LabelLayout.AddDateInterval in days.
		// The axis unit is truncated to an integer first, so 1.5 becomes 1.
		if ( xAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time )
		{
			xUnit = LabelLayout.AddDateInterval( ScaleInfo.Days ,xAxis.__ne629fa6598d732768f7c726b() ,( int )xAxis.__n8527a891e224136950ff32ca() ,0 ,serie.agwj().__n7a61b53701befdae0eeeffae() ) ;
		}

		// Points sit in the middle of their category when the axis crosses between categories.
		if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
		{
			// Example: xMin 1, xMax 4 and xUnit 1 give xSpan 4, i.e. four slots. startX 1 then
			// gives startOffset 0.5 and endX 4 gives endOffset 3.5, both slot centres. The end
			// expression adds xUnit and subtracts xUnit / 2, which nets to half a slot.
			xSpan = xMax - xMin + xUnit ;
			startOffset = startX - xMin + xUnit / 2d ;
			endOffset = endX - xMin + xUnit - xUnit / 2d ;
		}
		else
		{
			// Without slot centring, xMin maps to one edge of rect and xMax to the other.
			xSpan = xMax - xMin ;
			startOffset = startX - xMin ;
			endOffset = endX - xMin ;
		}

		// Continuing the example with rect.Width 400: scaleX is 100 pixels per unit, so x0 is 50
		// and x1 is 350 pixels in from the starting edge.
		scaleX = rect.Width / xSpan ;
		x0 = startOffset * scaleX ;
		// When the X axis's __n73475cb40a568e8da8a045ce flag is set, offsets are measured leftward
		// from rect.Right instead of rightward from rect.Left.
		x0 = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Right - x0 : rect.Left + x0 ;

		// Values are measured from originValue, which sits at pixel origin, and screen Y grows
		// downward. Example: yMin 0, yMax 100, rect.Height 200, originValue 0 and a trend value of
		// 50 give a delta of 100, so y0 is origin − 100 unless the Y flag flips the sign.
		startDelta = ( EvaluateTrendline( trendlineInfo ,startX ) - originValue ) / ( yMax - yMin ) * rect.Height ;
		y0 = yAxis.__n73475cb40a568e8da8a045ce() ? origin + startDelta : origin - startDelta ;

		x1 = endOffset * scaleX ;
		x1 = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Right - x1 : rect.Left + x1 ;

		endDelta = ( EvaluateTrendline( trendlineInfo ,endX ) - originValue ) / ( yMax - yMin ) * rect.Height ;
		y1 = yAxis.__n73475cb40a568e8da8a045ce() ? origin + endDelta : origin - endDelta ;

		// The two end points go to the line object, and the end point is also stored in abir,
		// where DrawChartElements places the label.
		trendlineInfo.abiu( ).__n5feceb66ffc86f38d952786c( ( float )x0 ,( float )y0 ,( float )x1 ,( float )y1 ) ;
		trendlineInfo.abir = new PointF( ( float )x1 ,( float )y1 ) ;
	}

	/// <summary>
	/// Curved trendline sampled pixel by pixel, category axis horizontal.
	/// </summary>
	private static void DrawCurveTrendline( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue ,NodeCursor trendlineInfo )
	{
		PlotArea2 chart ;
		Canvas2 yAxis ;
		Canvas2 xAxis ;
		double yMin ,yMax ,rangeMin ,rangeMax ,xUnit ,xMax ,xMin ,xSpan ,step ,x ,endX ,px ,py ,delta ;
		IList points ;

		if ( !trendlineInfo.abiu().agyb() )
		{
			return ;
		}

		chart = serie.agwj( ) ;
		if ( serie.agxa( ) != AxisKind.Secondary )
		{
			xAxis = chart.alec( ) ;
			yAxis = chart.alej( ) ;
		}
		else
		{
			xAxis = chart.__n3fdba35f04dc8c462986c992( ) ;
			yAxis = chart.alei( ) ;
		}

		yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nf5ca38f748a1d6eaf726b8a4() ) : yAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nb17ef6d19c7a5b1ee83b907c() ) : yAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		if ( yAxis.__ne7f6c011776e8db7cd330b54() )
		{
			originValue = yAxis.aruh( originValue ) ;
		}

		// The data range widened by the forecasts is clipped to the axis bounds just below, so
		// this curve stays between xMin and xMax.
		GetTrendlineRange( serie ,trendlineInfo ,out rangeMin ,out rangeMax ) ;

		xUnit = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__n8527a891e224136950ff32ca() ) : xAxis.__n8527a891e224136950ff32ca() ;
		xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nb17ef6d19c7a5b1ee83b907c() ) : xAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nf5ca38f748a1d6eaf726b8a4() ) : xAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		if ( xAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time )
		{
			xUnit = LabelLayout.AddDateInterval( ScaleInfo.Days ,xAxis.__ne629fa6598d732768f7c726b() ,( int )xAxis.__n8527a891e224136950ff32ca() ,0 ,serie.agwj().__n7a61b53701befdae0eeeffae() ) ;
		}

		if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
		{
			xSpan = xMax - xMin + xUnit ;
		}
		else
		{
			xSpan = xMax - xMin ;
		}

		points = new ArrayList() ;
		// Sampling is one step per pixel column: xSpan 4 over a width of 400 samples every 0.01
		// units.
		step = xSpan / rect.Width ;

		// The curve is kept inside the axis range.
		x = ( rangeMin < xMin ) ? xMin : rangeMin ;
		endX = ( rangeMax > xMax ) ? xMax : rangeMax ;

		// x grows by repeated addition, so the final sample can land up to one step short of endX.
		for ( ; x <= endX ; x += step )
		{
			if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
			{
				// This uses the same slot-centring and edge choice as the linear drawer, applied
				// to every sample instead of two end points.
				px = ( x - xMin + xUnit / 2d ) * rect.Width / xSpan ;
			}
			else
			{
				px = ( x - xMin ) * rect.Width / xSpan ;
			}
			px = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Right - px : rect.Left + px ;

			// Each sample evaluates the fitted model at x and maps it with the same Y proportion
			// as the linear drawer.
			delta = ( EvaluateTrendline( trendlineInfo ,x ) - originValue ) / ( yMax - yMin ) * rect.Height ;
			py = yAxis.__n73475cb40a568e8da8a045ce() ? origin + delta : origin - delta ;

			points.Add( new PointF( ( float )px ,( float )py ) ) ;
		}

		// The samples go to DrawPolyline as a smooth curve. With fewer than two samples, no path
		// is handed on.
		DrawPolyline( oIconGraphics ,points ,trendlineInfo ,true ) ;
		// abir only moves when at least one sample exists. Otherwise the label keeps whatever
		// anchor abir held before.
		if ( points.Count > 0 )
		{
			trendlineInfo.abir = ( PointF )points[ points.Count - 1 ] ;
		}
	}

	/// <summary>
	/// Moving average line, category axis horizontal.
	/// </summary>
	private static void DrawMovingAverage( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue ,NodeCursor trendlineInfo )
	{
		PlotArea2 chart ;
		Canvas2 yAxis ;
		Canvas2 xAxis ;
		double yMin ,yMax ,xUnit ,xMax ,xMin ,xSpan ,scaleX ,average ,px ,py ,delta ;
		IList points ;
		DataPointList dataPoints ;
		ArrayList pointList ;
		DataPoint2 point ;
		int ix ;

		if ( !trendlineInfo.abiu().agyb() )
		{
			return ;
		}

		chart = serie.agwj( ) ;
		if ( serie.agxa( ) != AxisKind.Secondary )
		{
			xAxis = chart.alec( ) ;
			yAxis = chart.alej( ) ;
		}
		else
		{
			xAxis = chart.__n3fdba35f04dc8c462986c992( ) ;
			yAxis = chart.alei( ) ;
		}

		yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nf5ca38f748a1d6eaf726b8a4() ) : yAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nb17ef6d19c7a5b1ee83b907c() ) : yAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		if ( yAxis.__ne7f6c011776e8db7cd330b54() )
		{
			originValue = yAxis.aruh( originValue ) ;
		}

		xUnit = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__n8527a891e224136950ff32ca() ) : xAxis.__n8527a891e224136950ff32ca() ;
		xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nb17ef6d19c7a5b1ee83b907c() ) : xAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nf5ca38f748a1d6eaf726b8a4() ) : xAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		if ( xAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time )
		{
			xUnit = LabelLayout.AddDateInterval( ScaleInfo.Days ,xAxis.__ne629fa6598d732768f7c726b() ,( int )xAxis.__n8527a891e224136950ff32ca() ,0 ,serie.agwj().__n7a61b53701befdae0eeeffae() ) ;
		}

		if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
		{
			xSpan = xMax - xMin + xUnit ;
		}
		else
		{
			xSpan = xMax - xMin ;
		}

		// scaleX converts X units to pixels along the width, for example 100 pixels per unit for a
		// span of 4 over 400 pixels.
		scaleX = rect.Width / xSpan ;
		points = new ArrayList() ;
		dataPoints = serie.agwr() ;
		// The list from hja() is walked by position, so a window of period entries counts list
		// positions, not X distance.
		pointList = dataPoints.hja() ;

		// Starting at period − 1 keeps every window inside the list. With a period of 3, the first
		// window covers positions 0 to 2.
		for ( ix = trendlineInfo.__n4a44dc15364204a80fe80e90() - 1 ; ix < pointList.Count ; ix ++ )
		{
			point = ( DataPoint2 )pointList[ ix ] ;
			// A window made only of missing points yields no vertex. The polyline then joins the
			// averages on either side of the gap directly.
			if ( ComputeWindowAverage( ix ,trendlineInfo.__n4a44dc15364204a80fe80e90() ,pointList ,out average ) )
			{
				continue ;
			}

			if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
			{
				// Each average is placed at the X value of the last point in its window.
				px = ( point.__n9f14025af0065b30e47e23eb() - xMin + xUnit / 2d ) * scaleX ;
			}
			else
			{
				px = ( point.__n9f14025af0065b30e47e23eb() - xMin ) * scaleX ;
			}
			px = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Right - px : rect.Left + px ;

			delta = ( average - originValue ) / ( yMax - yMin ) * rect.Height ;
			py = yAxis.__n73475cb40a568e8da8a045ce() ? origin + delta : origin - delta ;

			points.Add( new PointF( ( float )px ,( float )py ) ) ;
		}

		// Passing false makes DrawPolyline join these points with AddPolygon rather than a spline.
		// This drawer never sets abir.
		DrawPolyline( oIconGraphics ,points ,trendlineInfo ,false ) ;
	}

	/// <summary>
	/// Draws the trendlines of a series on a chart with a vertical category axis.
	/// </summary>
	internal static void DrawSeriesPoints( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue )
	{
		int ix ;
		NodeCursor trendlineInfo ;
		CurveKind type ;

		// This is the same empty-rectangle check as the horizontal variant.
		if ( MathHelper.aevq( rect ) )
		{
			return ;
		}

		for ( ix = 0; ix < serie.agws().Count ; ix ++ )
		{
			trendlineInfo = serie.agws().__n6b86b273ff34fce19d6b804e( ix ) ;
			if ( !trendlineInfo.abiu().agyb() )
			{
				continue ;
			}
			// The same two gates as the horizontal variant apply before a trendline is drawn.
			if ( !AreCoefficientsValid( trendlineInfo.abix() ) )
			{
				continue ;
			}

			type = trendlineInfo.__n4fc82b26aecb47d2868c4efb() ;
			switch ( type )
			{
				case CurveKind.Linear:
					DrawLinearTrendlineRotated( oIconGraphics ,serie ,rect ,origin ,originValue ,trendlineInfo ) ;
					break ;

				case CurveKind.MovingAverage:
					DrawMovingAverageRotated( oIconGraphics ,serie ,rect ,origin ,originValue ,trendlineInfo ) ;
					break ;

				case CurveKind.Exponential:
				case CurveKind.Logarithmic:
				case CurveKind.Polynomial:
				case CurveKind.Power:
					DrawCurveTrendlineRotated( oIconGraphics ,serie ,rect ,origin ,originValue ,trendlineInfo ) ;
					break ;
			}
		}
	}

	/// <summary>
	/// Straight line between both ends of the trendline range, category axis vertical.
	/// </summary>
	private static void DrawLinearTrendlineRotated( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue ,NodeCursor trendlineInfo )
	{
		PlotArea2 chart ;
		Canvas2 yAxis ;
		Canvas2 xAxis ;
		double startX ,endX ,yMin ,yMax ,xUnit ,xMax ,xMin ,xSpan ,startOffset ,endOffset ,scaleX ;
		double x0 ,y0 ,x1 ,y1 ,startDelta ,endDelta ;

		if ( !trendlineInfo.abiu().agyb() )
		{
			return ;
		}

		chart = serie.agwj( ) ;
		if ( serie.agxa( ) != AxisKind.Secondary )
		{
			xAxis = chart.alec( ) ;
			yAxis = chart.alej( ) ;
		}
		else
		{
			xAxis = chart.__n3fdba35f04dc8c462986c992( ) ;
			yAxis = chart.alei( ) ;
		}

		// The end points come from the forecast-extended data range, exactly as in the horizontal
		// linear drawer.
		GetTrendlineRange( serie ,trendlineInfo ,out startX ,out endX ) ;

		yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nf5ca38f748a1d6eaf726b8a4() ) : yAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nb17ef6d19c7a5b1ee83b907c() ) : yAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		if ( yAxis.__ne7f6c011776e8db7cd330b54() )
		{
			originValue = yAxis.aruh( originValue ) ;
		}

		xUnit = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__n8527a891e224136950ff32ca() ) : xAxis.__n8527a891e224136950ff32ca() ;
		xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nb17ef6d19c7a5b1ee83b907c() ) : xAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nf5ca38f748a1d6eaf726b8a4() ) : xAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		if ( xAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time )
		{
			xUnit = LabelLayout.AddDateInterval( ScaleInfo.Days ,xAxis.__ne629fa6598d732768f7c726b() ,( int )xAxis.__n8527a891e224136950ff32ca() ,0 ,serie.agwj().__n7a61b53701befdae0eeeffae() ) ;
		}

		if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
		{
			xSpan = xMax - xMin + xUnit ;
			startOffset = startX - xMin + xUnit / 2d ;
			endOffset = endX - xMin + xUnit - xUnit / 2d ;
		}
		else
		{
			xSpan = xMax - xMin ;
			startOffset = startX - xMin ;
			endOffset = endX - xMin ;
		}

		// Categories run along the height here. Offsets grow upward from rect.Bottom, or downward
		// from rect.Top when the X axis's __n73475cb40a568e8da8a045ce flag is set.
		scaleX = rect.Height / xSpan ;
		y0 = startOffset * scaleX ;
		y0 = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Top + y0 : rect.Bottom - y0 ;

		// Values run along the width: a positive delta moves right of origin, or left when the Y
		// axis flag is set. Example: yMax − yMin of 150, rect.Width 300 and a value 50 above
		// originValue give 100 pixels.
		startDelta = ( EvaluateTrendline( trendlineInfo ,startX ) - originValue ) / ( yMax - yMin ) * rect.Width ;
		x0 = yAxis.__n73475cb40a568e8da8a045ce() ? origin - startDelta : origin + startDelta ;

		y1 = endOffset * scaleX ;
		y1 = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Top + y1 : rect.Bottom - y1 ;

		endDelta = ( EvaluateTrendline( trendlineInfo ,endX ) - originValue ) / ( yMax - yMin ) * rect.Width ;
		x1 = yAxis.__n73475cb40a568e8da8a045ce() ? origin - endDelta : origin + endDelta ;

		// As in the horizontal drawer, the line object gets both ends and abir keeps the end point
		// for the label.
		trendlineInfo.abiu( ).__n5feceb66ffc86f38d952786c( ( float )x0 ,( float )y0 ,( float )x1 ,( float )y1 ) ;
		trendlineInfo.abir = new PointF( ( float )x1 ,( float )y1 ) ;
	}

	/// <summary>
	/// Curved trendline sampled pixel by pixel, category axis vertical.
	/// </summary>
	private static void DrawCurveTrendlineRotated( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue ,NodeCursor trendlineInfo )
	{
		PlotArea2 chart ;
		Canvas2 yAxis ;
		Canvas2 xAxis ;
		double yMin ,yMax ,rangeMin ,rangeMax ,xUnit ,xMax ,xMin ,xSpan ,step ,x ,px ,py ,delta ;
		IList points ;

		if ( !trendlineInfo.abiu().agyb() )
		{
			return ;
		}

		chart = serie.agwj( ) ;
		if ( serie.agxa( ) != AxisKind.Secondary )
		{
			xAxis = chart.alec( ) ;
			yAxis = chart.alej( ) ;
		}
		else
		{
			xAxis = chart.__n3fdba35f04dc8c462986c992( ) ;
			yAxis = chart.alei( ) ;
		}

		yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nf5ca38f748a1d6eaf726b8a4() ) : yAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nb17ef6d19c7a5b1ee83b907c() ) : yAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		if ( yAxis.__ne7f6c011776e8db7cd330b54() )
		{
			originValue = yAxis.aruh( originValue ) ;
		}

		GetTrendlineRange( serie ,trendlineInfo ,out rangeMin ,out rangeMax ) ;

		xUnit = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__n8527a891e224136950ff32ca() ) : xAxis.__n8527a891e224136950ff32ca() ;
		xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nb17ef6d19c7a5b1ee83b907c() ) : xAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nf5ca38f748a1d6eaf726b8a4() ) : xAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		if ( xAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time )
		{
			xUnit = LabelLayout.AddDateInterval( ScaleInfo.Days ,xAxis.__ne629fa6598d732768f7c726b() ,( int )xAxis.__n8527a891e224136950ff32ca() ,0 ,serie.agwj().__n7a61b53701befdae0eeeffae() ) ;
		}

		if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
		{
			xSpan = xMax - xMin + xUnit ;
		}
		else
		{
			xSpan = xMax - xMin ;
		}

		points = new ArrayList() ;
		// The step is one pixel row of the height. For example, a span of 6 over 300 rows samples
		// every 0.02 units.
		step = xSpan / rect.Height ;

		// Samples cover the whole forecast-extended range from rangeMin to rangeMax.
		for ( x = rangeMin ; x <= rangeMax ; x += step )
		{
			if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
			{
				py = ( x - xMin + xUnit / 2d ) * rect.Height / xSpan ;
			}
			else
			{
				py = ( x - xMin ) * rect.Height / xSpan ;
			}
			py = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Top + py : rect.Bottom - py ;

			delta = ( EvaluateTrendline( trendlineInfo ,x ) - originValue ) / ( yMax - yMin ) * rect.Width ;
			px = yAxis.__n73475cb40a568e8da8a045ce() ? origin - delta : origin + delta ;

			points.Add( new PointF( ( float )px ,( float )py ) ) ;
		}

		DrawPolyline( oIconGraphics ,points ,trendlineInfo ,true ) ;
		// abir is only updated when at least one sample was produced.
		if ( points.Count > 0 )
		{
			trendlineInfo.abir = ( PointF )points[ points.Count - 1 ] ;
		}
	}

	/// <summary>
	/// Moving average line, category axis vertical.
	/// </summary>
	private static void DrawMovingAverageRotated( RenderContext oIconGraphics ,Series2 serie ,System.Drawing.Rectangle rect ,float origin ,double originValue ,NodeCursor trendlineInfo )
	{
		PlotArea2 chart ;
		Canvas2 yAxis ;
		Canvas2 xAxis ;
		double yMin ,yMax ,xUnit ,xMax ,xMin ,xSpan ,scaleX ,average ,px ,py ,delta ;
		IList points ;
		DataPointList dataPoints ;
		ArrayList pointList ;
		DataPoint2 point ;
		int ix ;

		if ( !trendlineInfo.abiu().agyb() )
		{
			return ;
		}

		chart = serie.agwj( ) ;
		if ( serie.agxa( ) != AxisKind.Secondary )
		{
			xAxis = chart.alec( ) ;
			yAxis = chart.alej( ) ;
		}
		else
		{
			xAxis = chart.__n3fdba35f04dc8c462986c992( ) ;
			yAxis = chart.alei( ) ;
		}

		yMin = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nf5ca38f748a1d6eaf726b8a4() ) : yAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		yMax = yAxis.__ne7f6c011776e8db7cd330b54() ? yAxis.aruh( yAxis.__nb17ef6d19c7a5b1ee83b907c() ) : yAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		if ( yAxis.__ne7f6c011776e8db7cd330b54() )
		{
			originValue = yAxis.aruh( originValue ) ;
		}

		xUnit = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__n8527a891e224136950ff32ca() ) : xAxis.__n8527a891e224136950ff32ca() ;
		xMax = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nb17ef6d19c7a5b1ee83b907c() ) : xAxis.__nb17ef6d19c7a5b1ee83b907c() ;
		xMin = xAxis.__ne7f6c011776e8db7cd330b54() ? xAxis.aruh( xAxis.__nf5ca38f748a1d6eaf726b8a4() ) : xAxis.__nf5ca38f748a1d6eaf726b8a4() ;
		if ( xAxis.__n4e07408562bedb8b60ce05c1() == ScaleKind2.Time )
		{
			xUnit = LabelLayout.AddDateInterval( ScaleInfo.Days ,xAxis.__ne629fa6598d732768f7c726b() ,( int )xAxis.__n8527a891e224136950ff32ca() ,0 ,serie.agwj().__n7a61b53701befdae0eeeffae() ) ;
		}

		if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
		{
			xSpan = xMax - xMin + xUnit ;
		}
		else
		{
			xSpan = xMax - xMin ;
		}

		// scaleX here converts X units to pixels along the height.
		scaleX = rect.Height / xSpan ;
		points = new ArrayList() ;
		dataPoints = serie.agwr() ;
		pointList = dataPoints.hja() ;

		// The window walk is the same as in the horizontal moving average: it starts at period − 1
		// and skips windows with no values.
		for ( ix = trendlineInfo.__n4a44dc15364204a80fe80e90() - 1 ; ix < pointList.Count ; ix ++ )
		{
			point = ( DataPoint2 )pointList[ ix ] ;
			if ( ComputeWindowAverage( ix ,trendlineInfo.__n4a44dc15364204a80fe80e90() ,pointList ,out average ) )
			{
				continue ;
			}

			if ( xAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a() )
			{
				// The average is placed at the window's last point, measured up from rect.Bottom
				// or down from rect.Top.
				py = ( point.__n9f14025af0065b30e47e23eb() - xMin + xUnit / 2d ) * scaleX ;
			}
			else
			{
				py = ( point.__n9f14025af0065b30e47e23eb() - xMin ) * scaleX ;
			}
			py = xAxis.__n73475cb40a568e8da8a045ce() ? rect.Top + py : rect.Bottom - py ;

			delta = ( average - originValue ) / ( yMax - yMin ) * rect.Width ;
			px = yAxis.__n73475cb40a568e8da8a045ce() ? origin - delta : origin + delta ;

			points.Add( new PointF( ( float )px ,( float )py ) ) ;
		}

		// The points are joined without smoothing, and abir is left untouched.
		DrawPolyline( oIconGraphics ,points ,trendlineInfo ,false ) ;
	}

	/// <summary>
	/// Averages the values of the window that ends at <paramref name="endIndex"/>.
	/// Returns true when the window holds no value.
	/// </summary>
	private static bool ComputeWindowAverage( int endIndex ,int period ,ArrayList pointList ,out double average )
	{
		double sum = 0d ;
		int missing = 0 ;
		DataPoint2 point ;

		// The window holds period positions ending at endIndex. Example: period 3, endIndex 3 and
		// values [2, null, 6, 8] give the window 1 to 3, with one missing entry and a sum of 14.
		for ( int index = endIndex - period + 1 ; index <= endIndex ; index ++ )
		{
			point = ( DataPoint2 )pointList[ index ] ;
			// Null points and points with __n5feceb66ffc86f38d952786c set count as missing. They
			// add nothing to the sum and reduce the divisor.
			if ( point == null || point.__n5feceb66ffc86f38d952786c() )
			{
				missing ++ ;
			}
			else
			{
				sum += point.__n8527a891e224136950ff32ca() ;
			}
		}

		// If every entry is missing, the method returns true and the caller skips the window. A
		// period of zero also ends here, since both counts are zero and the loop never runs.
		if ( period == missing )
		{
			average = 0d ;
			return true ;
		}

		// Only present values divide the sum, so gaps do not drag the average toward zero. In the
		// example above, 14 / 2 = 7.
		average = sum / ( period - missing ) ;
		return false ;
	}

	/// <summary>
	/// Value of the fitted trendline at <paramref name="x"/>.
	/// </summary>
	private static double EvaluateTrendline( NodeCursor trendlineInfo ,double x )
	{
		// The coefficients are the ones DrawAllSeries stored, in the order each Fit method returns
		// them.
		double[] coefficients = trendlineInfo.abix() ;
		double result ;

		switch ( trendlineInfo.__n4fc82b26aecb47d2868c4efb() )
		{
			case CurveKind.Exponential:
				// Computes B·e^(A·x), with A at index 0 and B at index 1, as FitExponential
				// returns them.
				return coefficients[ 1 ] * Math.Pow( Math.E ,coefficients[ 0 ] * x ) ;

			case CurveKind.Linear:
				// The slope is first and the intercept last, matching FitLinear's result.
				return coefficients[ 0 ] * x + coefficients[ 1 ] ;

			case CurveKind.Logarithmic:
				// Math.Log returns NaN for negative x and negative infinity for zero.
				return coefficients[ 0 ] * Math.Log( x ) + coefficients[ 1 ] ;

			case CurveKind.Polynomial:
				result = 0d ;
				// Index 0 holds the highest power. Example: [2, 3, 1] at x = 2 gives 2·4 + 3·2 + 1
				// = 15.
				for ( int index = 0 ; index < coefficients.Length ; index ++ )
				{
					result += coefficients[ index ] * Math.Pow( x ,( double )( coefficients.Length - 1 - index ) ) ;
				}
				return result ;

			case CurveKind.Power:
				// Computes B·x^A, with the exponent A at index 0 and the factor B at index 1, as
				// FitPower returns them.
				return coefficients[ 1 ] * Math.Pow( x ,coefficients[ 0 ] ) ;

			default:
				// MovingAverage and any other type evaluate to 0. The drawers only call this for
				// fitted types.
				return 0d ;
		}
	}

	/// <summary>
	/// Copies the points into an array and, when there are at least two, builds a GraphicsPath from
	/// them and hands it to lineObj.abiu(). curve true gives a cardinal spline through the points;
	/// false gives a polygon. With zero or one point, nothing is passed on.
	/// </summary>
	internal static void DrawPolyline( RenderContext oIconGraphics ,System.Collections.IList dataList ,NodeCursor lineObj ,bool curve )
	{
		PointF[] dataPoints ;
		
		dataPoints = new PointF[dataList.Count];
		dataList.CopyTo( dataPoints ,0 );


		if( dataPoints.Length > 1 )
		{
			System.Drawing.Drawing2D.GraphicsPath path ;

			if ( curve )
			{
				path = new System.Drawing.Drawing2D.GraphicsPath( ) ;
				path.AddCurve( dataPoints );

			}
			else
			{
				path = new System.Drawing.Drawing2D.GraphicsPath( ) ;
				path.AddPolygon( dataPoints );

			}

			lineObj.abiu().__n5feceb66ffc86f38d952786c( path ) ;
		}
	}

	/// <summary>
	/// Collects the Y and X values of the series' usable data points.
	/// </summary>
	private static void CollectPointValues( Series2 serie ,Canvas2 axis ,out double[] yData ,out double[] xData )
	{
		int count ;
		int index ;
		int position ;
		DataPoint2 point ;

		// The first pass counts usable points so both arrays can be sized exactly. The second pass
		// applies the same filter in the same order, so position ends equal to count.
		count = serie.agwr().Count ;
		for ( index = 0 ; index < serie.agwr().Count ; index ++ )
		{
			point = serie.agwr().hiz( index ) ;
			// Null points, and points with __n5feceb66ffc86f38d952786c or
			// __n6b86b273ff34fce19d6b804e set, are left out. Five points with one null and one
			// flagged give arrays of three.
			if ( point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e() )
			{
				count -- ;
			}
		}

		yData = new double[ count ] ;
		xData = new double[ count ] ;

		position = 0 ;
		for ( index = 0 ; index < serie.agwr().Count ; index ++ )
		{
			point = serie.agwr().hiz( index ) ;
			if ( point == null || point.__n5feceb66ffc86f38d952786c() || point.__n6b86b273ff34fce19d6b804e() )
			{
				continue ;
			}

			// Y comes from __n8527a891e224136950ff32ca and X from __n9f14025af0065b30e47e23eb, and
			// both arrays share the same index for each point.
			yData[ position ] = point.__n8527a891e224136950ff32ca() ;
			xData[ position ] = point.__n9f14025af0065b30e47e23eb() ;
			position ++ ;
		}
	}

	/// <summary>
	/// X range of the series, extended by the trendline's backward and forward forecast.
	/// </summary>
	private static void GetTrendlineRange( Series2 serie ,NodeCursor trendlineInfo ,out double min ,out double max )
	{
		DataPointList dataPoints ;
		bool isFirst = true ;
		double value ;

		// The int limits are only placeholders. The first usable value replaces both bounds.
		min = 2147483647d ;
		max = -2147483648d ;
		dataPoints = serie.agwr() ;

		for( int index = 0 ;index < dataPoints.Count ; index ++ )
		{
			if( dataPoints.__n5feceb66ffc86f38d952786c( index ) == null )
			{
				continue ;
			}
			// Only null points and points with __n6b86b273ff34fce19d6b804e set are skipped when
			// building this range.
			if( dataPoints.__n5feceb66ffc86f38d952786c( index ).__n6b86b273ff34fce19d6b804e() )
			{
				continue ;
			}

			// The range is built from each point's __n19581e27de7ced00ff1ce50b value.
			value = dataPoints.__n5feceb66ffc86f38d952786c( index ).__n19581e27de7ced00ff1ce50b() ;
			if ( isFirst )
			{
				min = value ;
				max = value ;
				isFirst = false ;
			}
			if( value < min )
			{
				min = value ;
			}
			if( value > max ) 
			{
				max = value ;
			}
		}

		// With no usable point, the range collapses to 0 to 0 before the forecasts are applied.
		if ( isFirst ) 
		{
			min = 0d ;
			max = 0d ;
		}

		// Example: values from 2 to 6 with a backward forecast of 1 and a forward forecast of 3
		// give the range 1 to 9.
		min = min - trendlineInfo.__nd4735e3a265e16eee03f5971() ;
		max = max + trendlineInfo.__n4a44dc15364204a80fe80e90() ;
	}

	/// <summary>
	/// Accepts a non-null array with no NaN entry. An empty array passes, and so do infinite
	/// values.
	/// </summary>
	private static bool AreCoefficientsValid( double[] m )
	{
		if ( m == null )
		{
			return false ;
		}

		foreach( double val in m )
		{
			if( double.IsNaN( val ) )
			{
				return false ;
			}
		}

		return true ;
	}

	/// <summary>
	/// Least squares line; the last coefficient is the intercept.
	/// </summary>
	private static double[] FitLinear( double[] ySequence ,double[] xSequence ,bool foreceIntercept ,double Intercept ,out double rSquared )
	{
		double[][] m;
		object[][] mat ;
		// Builds a one-column matrix with one row per Y value, so xSequence must be at least as
		// long as ySequence.
		m = new double[ ySequence.Length ][] ;

		for ( int i = 0; i < ySequence.Length ; i ++ )
		{
			m[i] = new double[1];
			m[i][0] = xSequence[i];
		}

		// With a forced intercept, Y values are shifted down by Intercept in place and sent to
		// FitMatrix.hnb instead of hna. The caller's array keeps the shifted values. Example:
		// Intercept 5 turns Y values 7 and 9 into 2 and 4.
		if( foreceIntercept ) 
		{
			for ( int i = 0; i < ySequence.Length ; i ++ )
			{
				ySequence[ i ] = ySequence[ i ] - Intercept ;
			}

			mat = FitMatrix.hnb( ySequence ,m ) ;
		}
		else
		{
			mat = FitMatrix.hna( ySequence ,m ) ;
		}

		// mat[0] holds the coefficients and mat[2][0] the R-squared value. The objects are unboxed
		// to double one by one.
		double[] res = new double[ mat[0].Length];

		for ( int i = 0 ; i < res.Length ; i ++ )
		{
			res[i] = ( double )mat[0][i];
			// With a forced intercept, the last coefficient is replaced by Intercept itself, so
			// the caller sees the value it asked for.
			if ( i == res.Length - 1 && foreceIntercept )
			{
				res[i] = Intercept;
			}
		}

		// R-squared is taken from the same fit, so with a forced intercept it describes the
		// shifted Y values.
		rSquared = (double)mat[ 2 ][ 0 ] ;
		return res ;
	}

	/// <summary>
	/// Polynomial least squares of the requested order, with the same forced-intercept handling as
	/// FitLinear. The order is capped at one less than the number of points, so three points allow
	/// at most order 2.
	/// </summary>
	private static double[] FitPolynomial( double[] ySequence ,double[ ] xSequence ,int OrderOfRegression ,bool foreceIntercept ,double Intercept ,out double rSquared  )
	{
		double[][] m0;
		if ( OrderOfRegression > xSequence.Length - 1 )
		{
			OrderOfRegression = xSequence.Length - 1 ; 
		}
		m0 = new double[ xSequence.Length ][] ;
		
		for ( int i = 0; i < xSequence.Length ; i++ )
		{
			// Row i holds x, x², …, up to x to the order, each built from the previous one. x = 3
			// with order 3 gives 3, 9, 27.
			m0[ i ] = new double[ OrderOfRegression ] ;
			m0[ i ][ 0 ] = xSequence[ i ] ;
			for ( int j = 1 ; j < OrderOfRegression ; j ++ )
			{
				m0[ i ][ j ] = xSequence[ i ] * m0[i][j-1] ;
			}
		}
		object[][] m00t ;

		if ( foreceIntercept )
		{
			for ( int i = 0 ;i < ySequence.Length ; i ++ )
			{
				// Y values are shifted by Intercept in place before FitMatrix.hnb is used, as in
				// FitLinear.
				ySequence[ i ] -= Intercept ;
			}
			
			m00t = FitMatrix.hnb( ySequence ,m0 ) ;
		}
		else
		{
			m00t = FitMatrix.hna( ySequence ,m0 ) ;
		}

		double[] m = new double[m00t[0].Length] ;

		for ( int i = 0 ; i < m.Length ; i ++ )
		{
			m[ i ] = ( double )m00t[ 0 ][ i ] ;
			// The last coefficient becomes Intercept when it is forced.
			if ( i == m.Length - 1 && foreceIntercept )
			{
				m[ i ] = Intercept ;
			}
		}

		// R-squared comes from the third row of the fit result, as in FitLinear.
		rSquared = (double)m00t[2][0] ;
		return m;
	}

	/// <summary>
	/// Y = B * X ^ A; returns A and B.
	/// </summary>
	private static double[] FitPower( double[] ySequence ,double[] xSequence ,out double rSquared )
	{
		for ( int i = 0 ;i < ySequence.Length ; i ++ ) 
		{
			// Both arrays are logged in place: ln y = A·ln x + ln B turns the power curve into a
			// straight-line fit. Non-positive values yield NaN or negative infinity.
			ySequence[ i ] = Math.Log( ySequence[ i ] );
			xSequence[ i ] = Math.Log( xSequence[ i ] );
		}
		
		double[] res = FitLinear( ySequence ,xSequence ,false ,0  ,out rSquared ) ;
		
		// The fitted intercept is ln B and is turned back into B. Example: y = 3x² fits as [2, ln
		// 3] and is returned as [2, 3].
		res[ 1 ] = Math.Exp( res[ 1 ] );
		
		return res;
	}

	/// <summary>
	/// Y = A * Ln X + B; returns A and B.
	/// </summary>
	private static double[] FitLogarithmic( double[] ySequence ,double[] xSequence ,out double rSquared )
	{
		for ( int i = 0; i < ySequence.Length ; i ++ )
		{
			// Only X is logged. Y is fitted unchanged, so the linear result is already [A, B].
			xSequence[ i ] = Math.Log( xSequence[ i ] );
		}
		double[] res = FitLinear( ySequence ,xSequence ,false ,0  ,out rSquared ) ;
		return res ;
	}

	/// <summary>
	/// Y = B * e ^ (A * X); returns A and B.
	/// </summary>
	private static double[] FitExponential( double[] ySequence ,double[] xSequence , bool foreceIntercept ,double Intercept ,out double rSquared )
	{
		double logIntercept ;

		for ( int i = 0; i < ySequence.Length; i ++ )
		{
			// Y is logged in place: ln y = A·x + ln B.
			ySequence[i] = Math.Log(ySequence[i]);
		}

		logIntercept = 0d ;
		if ( foreceIntercept ) 
		{
			// A forced intercept is passed to FitLinear in log space, so the fit pins ln B.
			logIntercept = Math.Log( Intercept );
		}

		double[] res = FitLinear( ySequence ,xSequence ,foreceIntercept ,logIntercept  ,out rSquared ) ;
		if ( foreceIntercept )
		{
			// With a forced intercept, B is set to Intercept directly; otherwise it is e raised to
			// the fitted ln B. Example: y = 2e^(0.5x) fits as [0.5, ln 2] and is returned as [0.5,
			// 2].
			res[ 1 ] = Intercept ;
		}
		else
		{
			res[ 1 ] = Math.Exp( res[ 1 ] );
		}
		return res ;
	}

	/// <summary>
	/// Draws the label of each visible trendline: its own text, or the equation and R-squared value.
	/// </summary>
	internal static void DrawChartElements( RenderContext oIconGraphics ,Series2 serie )
	{
		// stringKey is the second argument of every RecordTableEnumerator.b call in this method.
		int stringKey = 11 ;
		bool rotated = false ;
		NodeCursor trendlineInfo ;
		string text ;

		// For these three bar token kinds, every label is centred under its anchor instead of
		// placed to its left.
		if ( serie.__n4a44dc15364204a80fe80e90() == TokenKind.BarClustered
			|| serie.__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked
			|| serie.__n4a44dc15364204a80fe80e90() == TokenKind.BarStacked100 )
		{
			rotated = true ;
		}

		for ( int index = 0 ; index < serie.agws().Count ; index ++ )
		{
			trendlineInfo = serie.agws().__n6b86b273ff34fce19d6b804e( index ) ;
			if ( !trendlineInfo.abiu().agyb() )
			{
				continue ;
			}
			if ( !AreCoefficientsValid( trendlineInfo.abix() ) )
			{
				continue ;
			}

			text = null ;
			// A non-null name on the label replaces the equation label entirely. The loop moves on
			// after the name is handled.
			if ( trendlineInfo.abiw().GetName() != null )
			{
				text = trendlineInfo.abiw().GetName() ;

				if ( trendlineInfo.abiw().HasItems() )
				{
					// Rich text label.
					DocumentRenderer richLabel = trendlineInfo.abiw() ;
					// The right edge of the rich label sits 8 pixels left of abir and it is
					// centred vertically on abir. In the bar case, it is centred horizontally 10
					// pixels below abir instead.
					Size richSize = new Size( richLabel.GetSource().__n4b227777d4dd1fc61c6f884f() ,richLabel.GetSource().__n5f9c4ab08cac7457e9111a30() ) ;
					Rectangle richBounds = new Rectangle( ( int )trendlineInfo.abir.X - richSize.Width - 8 ,( int )trendlineInfo.abir.Y - richSize.Height / 2 ,richSize.Width ,richSize.Height ) ;
					if ( rotated )
					{
						richBounds = new Rectangle( ( int )trendlineInfo.abir.X - richSize.Width / 2 ,( int )trendlineInfo.abir.Y + 10 ,richSize.Width ,richSize.Height ) ;
					}

					// hjm is set before hki() runs, and hjl is read only after that call. The
					// width of the drawing area comes from __n4b227777d4dd1fc61c6f884f, not from
					// hjl.
					richLabel.GetSource().hjm = new Rectangle( richBounds.X ,richBounds.Y ,richBounds.Width ,richBounds.Height ) ;
					richLabel.GetSource().hki() ;
					RectangleF richArea = new RectangleF( ( float )richLabel.GetSource().hjl.X ,( float )richLabel.GetSource().hjl.Y ,( float )richLabel.GetSource().__n4b227777d4dd1fc61c6f884f() ,( float )richLabel.GetSource().hjl.Height ) ;
					DrawRichLabel( oIconGraphics ,richArea ,richLabel ) ;
				}
				else if ( text != "" )
				{
					// Plain text label.
					DocumentRenderer textLabel = trendlineInfo.abiw() ;
					// The measuring box comes from two dimensions of the line object's agxz().
					SizeF layoutSize = new SizeF( ( float )trendlineInfo.abiu().agxz().__nd4735e3a265e16eee03f5971() ,( float )trendlineInfo.abiu().agxz().__n4e07408562bedb8b60ce05c1() ) ;
					Size textSize = TextLayoutHelper.MeasureTextSize2( oIconGraphics ,text ,textLabel.GetRetryCount() ,textLabel.GetSource().__n4ec9599fc203d176a301536c() ,layoutSize ,textLabel.GetPrimaryAlign() ,textLabel.GetSecondaryAlign() ) ;
					// This uses the same placement rule as the rich label: 8 pixels left of the
					// anchor and vertically centred, or 10 pixels below it for bars.
					Rectangle textBounds = new Rectangle( ( int )trendlineInfo.abir.X - textSize.Width - 8 ,( int )trendlineInfo.abir.Y - textSize.Height / 2 ,textSize.Width ,textSize.Height ) ;
					if ( rotated )
					{
						textBounds = new Rectangle( ( int )trendlineInfo.abir.X - textSize.Width / 2 ,( int )trendlineInfo.abir.Y + 10 ,textSize.Width ,textSize.Height ) ;
					}

					textLabel.GetSource().hjm = new Rectangle( textBounds.X ,textBounds.Y ,textBounds.Width ,textBounds.Height ) ;
					textLabel.GetSource().hki() ;
					RectangleF textArea = new RectangleF( ( float )textLabel.GetSource().hjl.X ,( float )textLabel.GetSource().hjl.Y ,( float )textLabel.GetSource().hjl.Width ,( float )textLabel.GetSource().hjl.Height ) ;
					// aleb may adjust textArea in place, and the frame below is derived from the
					// adjusted area.
					trendlineInfo.abiu().agxz().aleb( ref textArea ) ;
					RectangleF textFrame = textArea ;
					// The frame grows 4 pixels above and below, and the same rectangle goes to
					// both hkb() and hkc().
					textFrame.Inflate( 0f ,4f ) ;
					textLabel.GetSource().hkb().__n5feceb66ffc86f38d952786c( textFrame ) ;
					textLabel.GetSource().hkc().__n5feceb66ffc86f38d952786c( textFrame ) ;
					TextFormatter2.ybm( oIconGraphics ,textLabel ,Rectangle.Round( textArea ) ,text ,textLabel.GetRetryCount() ,textLabel.GetSource().__n4ec9599fc203d176a301536c() ,textLabel.GetSource().__n4e07408562bedb8b60ce05c1() ,textLabel.GetPrimaryAlign() ,textLabel.GetSecondaryAlign() ) ;
				}

				// An empty name reaches this point without drawing anything, yet it still
				// suppresses the equation label.
				continue ;
			}

			// An equationParts list with one entry is drawn as a single string. With more entries,
			// they are drawn as normal text, a smaller raised piece, then optional normal text.
			// rSquaredParts always follows that three-piece pattern.
			ArrayList equationParts = new ArrayList() ;
			ArrayList rSquaredParts = new ArrayList() ;

			// The __n4e07408562bedb8b60ce05c1 flag enables the equation line, and
			// __n4b227777d4dd1fc61c6f884f further down enables the R-squared line.
			if ( trendlineInfo.__n4e07408562bedb8b60ce05c1() )
			{
				double[] coefficients = trendlineInfo.abix() ;
				// coefficientTexts runs parallel to coefficients, so the same index gives a value
				// and its formatted text.
				string[] coefficientTexts = FormatCoefficients( serie.agwj() ,trendlineInfo.abix() ,trendlineInfo ) ;

				// A Polynomial with fewer than three coefficients is labelled with the Linear
				// pattern, because the Polynomial pattern reads indices 0 to 2.
				switch ( trendlineInfo.__n4fc82b26aecb47d2868c4efb() == CurveKind.Polynomial && coefficients.Length < 3 ? CurveKind.Linear : trendlineInfo.__n4fc82b26aecb47d2868c4efb() )
				{
					case CurveKind.Exponential:
						text = RecordTableEnumerator.b( "" ,stringKey ) ;
						// Negative coefficients get an extra sign piece. A magnitude of exactly 1
						// drops the formatted number and uses a fixed piece instead.
						if ( coefficients[ 1 ] < 0d )
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						if ( Math.Abs( coefficients[ 1 ] ) != 1d )
						{
							text = string.Concat( text ,coefficientTexts[ 1 ] ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
						}
						else
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						equationParts.Add( text ) ;

						// Exponent, drawn raised.
						text = "" ;
						// This is the exponent piece, and it follows the same sign and
						// magnitude-one rules as the factor.
						if ( coefficients[ 0 ] < 0d )
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						if ( Math.Abs( coefficients[ 0 ] ) != 1d )
						{
							text = string.Concat( text ,coefficientTexts[ 0 ] ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
						}
						else
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						equationParts.Add( text ) ;
						break ;

					case CurveKind.Linear:
						text = RecordTableEnumerator.b( "" ,stringKey ) ;
						if ( coefficients[ 0 ] < 0d )
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						if ( Math.Abs( coefficients[ 0 ] ) != 1d )
						{
							text = string.Concat( text ,coefficientTexts[ 0 ] ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
						}
						else
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						// An intercept of zero is left out entirely. A positive or negative one
						// gets its own joining piece before the formatted text.
						if ( coefficients[ 1 ] != 0d )
						{
							if ( coefficients[ 1 ] > 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							else if ( coefficients[ 1 ] < 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							text += coefficientTexts[ 1 ] ;
						}
						equationParts.Add( text ) ;
						break ;

					case CurveKind.Logarithmic:
						text = RecordTableEnumerator.b( "" ,stringKey ) ;
						if ( coefficients[ 0 ] < 0d )
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						if ( Math.Abs( coefficients[ 0 ] ) != 1d )
						{
							text = string.Concat( text ,coefficientTexts[ 0 ] ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
						}
						else
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						if ( coefficients[ 1 ] != 0d )
						{
							if ( coefficients[ 1 ] > 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							else if ( coefficients[ 1 ] < 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							text += coefficientTexts[ 1 ] ;
						}
						equationParts.Add( text ) ;
						break ;

					case CurveKind.Polynomial:
						text = RecordTableEnumerator.b( "" ,stringKey ) ;
						// The leading term appears only when coefficient 0 is non-zero. It adds
						// both a base piece and a small raised piece, giving three parts in total.
						// When it is zero, only the final part exists and the equation is drawn as
						// one string.
						if ( coefficients[ 0 ] != 0d )
						{
							if ( coefficients[ 0 ] < 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							if ( Math.Abs( coefficients[ 0 ] ) != 1d )
							{
								text = string.Concat( text ,coefficientTexts[ 0 ] ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
							}
							else
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							equationParts.Add( text ) ;
							equationParts.Add( RecordTableEnumerator.b( "" ,stringKey ) ) ;
						}

						text = "" ;
						// The second term always gets a sign piece, one for negative values and
						// another otherwise.
						if ( coefficients[ 1 ] != 0d )
						{
							if ( coefficients[ 1 ] < 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							else
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							if ( Math.Abs( coefficients[ 1 ] ) != 1d )
							{
								text = string.Concat( text ,coefficientTexts[ 1 ] ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
							}
							else
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
						}
						// The third coefficient closes the equation. Any coefficient past index 2
						// is not shown in the label.
						if ( coefficients[ 2 ] != 0d )
						{
							if ( coefficients[ 2 ] > 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							else if ( coefficients[ 2 ] < 0d )
							{
								text += RecordTableEnumerator.b( "" ,stringKey ) ;
							}
							text += coefficientTexts[ 2 ] ;
						}
						equationParts.Add( text ) ;
						break ;

					case CurveKind.Power:
						text = RecordTableEnumerator.b( "" ,stringKey ) ;
						if ( coefficients[ 1 ] < 0d )
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						if ( Math.Abs( coefficients[ 1 ] ) != 1d )
						{
							text = string.Concat( text ,coefficientTexts[ 1 ] ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
						}
						else
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						equationParts.Add( text ) ;

						// Exponent, drawn raised.
						text = "" ;
						if ( coefficients[ 0 ] < 0d )
						{
							text += RecordTableEnumerator.b( "" ,stringKey ) ;
						}
						// The power's exponent is always written out, even when its magnitude is
						// 1.
						text += coefficientTexts[ 0 ] ;
						equationParts.Add( text ) ;
						break ;
				}
			}

			if ( trendlineInfo.__n4b227777d4dd1fc61c6f884f() )
			{
				text = RecordTableEnumerator.b( "" ,stringKey ) ;
				rSquaredParts.Add( text ) ;
				rSquaredParts.Add( RecordTableEnumerator.b( "" ,stringKey ) ) ;

				// isGeneral decides whether the zero-trimming and exponent handling further down
				// applies.
				bool isGeneral = true ;
				string numberFormat = RecordTableEnumerator.b( "" ,stringKey ) ;
				// A non-empty format on the label replaces the default unless it matches, ignoring
				// case, the name that maps it back to the general form.
				if ( trendlineInfo.abiw().__n6b51d431df5d7f141cbececc() != "" )
				{
					numberFormat = trendlineInfo.abiw().__n6b51d431df5d7f141cbececc() ;
					isGeneral = false ;
					if ( numberFormat.ToLower().Equals( RecordTableEnumerator.b( "" ,stringKey ) ) )
					{
						numberFormat = RecordTableEnumerator.b( "" ,stringKey ) ;
						isGeneral = true ;
					}
				}

				text = RecordTableEnumerator.b( "" ,stringKey ) ;
				// The R-squared value stored by DrawAllSeries is formatted with the chart's
				// __n3d914f9348c9cc0ff8a79716 context.
				string rSquaredText = SpreadsheetFormatter.FormatWithContext( serie.agwj().__n3d914f9348c9cc0ff8a79716() ,( object )trendlineInfo.abiy() ,numberFormat ) ;
				if ( isGeneral )
				{
					// double.Parse uses the current culture. A non-zero result has its trailing
					// zeros trimmed, so "0.9500" becomes "0.95".
					if ( double.Parse( rSquaredText ) != 0d )
					{
						rSquaredText = TrimTrailingZeros( rSquaredText ) ;
					}
					else
					{
						// When the formatted text parses as zero, the raw value is formatted
						// again. If that result contains 'E', the mantissa is trimmed and the
						// exponent pieces are rejoined after a fixed piece.
						double rSquaredValue = trendlineInfo.abiy() ;
						rSquaredText = rSquaredValue.ToString( RecordTableEnumerator.b( "" ,stringKey ) ) ;
						string[] parts = rSquaredText.Split( new char[]{ 'E' } ) ;
						if ( parts.Length > 1 )
						{
							rSquaredText = string.Concat( TrimTrailingZeros( parts[ 0 ] ) ,RecordTableEnumerator.b( "" ,stringKey ) ) ;
							for ( int partIndex = 1 ; partIndex < parts.Length ; partIndex ++ )
							{
								rSquaredText += parts[ partIndex ] ;
							}
						}
					}
				}

				text += rSquaredText ;
				rSquaredParts.Add( text ) ;
			}

			// The joined strings are used both for the emptiness test and for drawing a one-part
			// equation.
			string equationText = "" ;
			for ( int partIndex = 0 ; partIndex < equationParts.Count ; partIndex ++ )
			{
				equationText += ( string )equationParts[ partIndex ] ;
			}
			string rSquaredLine = "" ;
			for ( int partIndex = 0 ; partIndex < rSquaredParts.Count ; partIndex ++ )
			{
				rSquaredLine += ( string )rSquaredParts[ partIndex ] ;
			}

			// When both lines are empty, nothing is laid out or drawn for this trendline.
			if ( equationText == "" && rSquaredLine == "" )
			{
				continue ;
			}

			DocumentRenderer label = trendlineInfo.abiw() ;
			// The small font is 70 percent of the label font, so a 10-point label gets 7-point
			// raised pieces.
			Font smallFont = new Font( label.GetSource().__n4ec9599fc203d176a301536c().FontFamily ,label.GetSource().__n4ec9599fc203d176a301536c().Size * 0.7f ) ;
			SizeF partSize ;

			SizeF equationSize = new SizeF( 0f ,0f ) ;
			if ( equationParts.Count > 0 )
			{
				// The width adds up every piece, while the height comes from the first normal-size
				// piece only.
				if ( equationParts.Count == 1 )
				{
					equationSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,equationText ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
				}
				else
				{
					partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,( string )equationParts[ 0 ] ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
					equationSize.Width += partSize.Width ;
					equationSize.Height += partSize.Height ;
					partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,( string )equationParts[ 1 ] ,smallFont ) ;
					equationSize.Width += partSize.Width ;
					if ( equationParts.Count > 2 )
					{
						partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,( string )equationParts[ 2 ] ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
						equationSize.Width += partSize.Width ;
					}
				}
			}

			SizeF rSquaredSize = new SizeF( 0f ,0f ) ;
			if ( rSquaredParts.Count > 0 )
			{
				// rSquaredParts holds exactly three pieces whenever it is filled, so indices 0 to
				// 2 are read directly.
				partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,( string )rSquaredParts[ 0 ] ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
				rSquaredSize.Width += partSize.Width ;
				rSquaredSize.Height += partSize.Height ;
				partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,( string )rSquaredParts[ 1 ] ,smallFont ) ;
				rSquaredSize.Width += partSize.Width ;
				partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,( string )rSquaredParts[ 2 ] ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
				rSquaredSize.Width += partSize.Width ;
			}

			// Room for the raised parts.
			float equationRaise = equationSize.Height / 4f ;
			if ( equationParts.Count > 1 )
			{
				equationSize.Height += equationRaise ;
			}
			float rSquaredRaise = rSquaredSize.Height / 4f ;
			if ( rSquaredParts.Count > 1 )
			{
				rSquaredSize.Height += rSquaredRaise ;
			}

			// The label is as wide as its wider line and as tall as both lines stacked.
			float labelWidth = ( equationSize.Width > rSquaredSize.Width ) ? equationSize.Width : rSquaredSize.Width ;
			float labelHeight = equationSize.Height + rSquaredSize.Height ;
			// The right edge sits 8 pixels left of abir. The label is then shifted by the chart
			// size times the trendline's two offset fractions: a chart width of 500 with an offset
			// of 0.1 moves it 50 pixels right.
			float left = trendlineInfo.abir.X - labelWidth - 8f ;
			Size chartSize = serie.agwj().__n0b918943df0962bc7a1824c0() ;
			float offsetLeft = left + chartSize.Width * trendlineInfo.__n8527a891e224136950ff32ca() ;
			float top = trendlineInfo.abir.Y - labelHeight / 2f ;
			chartSize = serie.agwj().__n0b918943df0962bc7a1824c0() ;
			RectangleF labelBounds = new RectangleF( offsetLeft ,top + chartSize.Height * trendlineInfo.__ne629fa6598d732768f7c726b() ,labelWidth ,labelHeight ) ;
			if ( rotated )
			{
				// In the bar case, the offset fractions are ignored and the label is centred 10
				// pixels below the anchor.
				labelBounds = new RectangleF( trendlineInfo.abir.X - labelWidth / 2f ,trendlineInfo.abir.Y + 10f ,labelWidth ,labelHeight ) ;
			}

			// This is the same sequence as the named labels: set hjm, call hki(), then read hjl
			// back as the text box.
			label.GetSource().hjm = Rectangle.Round( labelBounds ) ;
			label.GetSource().hki() ;
			RectangleF textBox = new RectangleF( ( float )label.GetSource().hjl.X ,( float )label.GetSource().hjl.Y ,( float )label.GetSource().hjl.Width ,( float )label.GetSource().hjl.Height ) ;
			trendlineInfo.abiu().agxz().aleb( ref textBox ) ;
			RectangleF frame = textBox ;
			// The frame grows 2 pixels on each side and 4 above and below, and it goes to both
			// hkb() and hkc().
			frame.Inflate( 2f ,4f ) ;
			label.GetSource().hkb().__n5feceb66ffc86f38d952786c( frame ) ;
			label.GetSource().hkc().__n5feceb66ffc86f38d952786c( frame ) ;

			PointF position = textBox.Location ;
			float equationIndent = 0f ;
			float rSquaredIndent = 0f ;
			// The narrower line is indented by half the width difference: widths of 120 and 80
			// indent the R-squared line by 20.
			if ( equationSize.Width > rSquaredSize.Width )
			{
				rSquaredIndent = ( equationSize.Width - rSquaredSize.Width ) / 2f ;
			}
			else
			{
				equationIndent = ( rSquaredSize.Width - equationSize.Width ) / 2f ;
			}

			string part ;
			if ( equationParts.Count > 0 )
			{
				if ( equationParts.Count == 1 )
				{
					// A one-part equation is drawn at the box's top-left corner without the
					// centring indent.
					oIconGraphics.__n5feceb66ffc86f38d952786c( equationText ,label.GetSource().__n4ec9599fc203d176a301536c() ,new SolidBrush( label.GetSource().__n4e07408562bedb8b60ce05c1() ) ,position ) ;
				}
				else
				{
					// Normal-size pieces are drawn one raise lower than the small piece, which
					// therefore sits above their baseline. X advances by the measured width of
					// each piece drawn.
					position.X += equationIndent ;
					position.Y += equationRaise ;
					part = ( string )equationParts[ 0 ] ;
					oIconGraphics.__n5feceb66ffc86f38d952786c( part ,label.GetSource().__n4ec9599fc203d176a301536c() ,new SolidBrush( label.GetSource().__n4e07408562bedb8b60ce05c1() ) ,position ) ;
					partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,part ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
					position.X += partSize.Width ;
					position.Y -= equationRaise ;
					part = ( string )equationParts[ 1 ] ;
					oIconGraphics.__n5feceb66ffc86f38d952786c( part ,smallFont ,new SolidBrush( label.GetSource().__n4e07408562bedb8b60ce05c1() ) ,position ) ;
					if ( equationParts.Count > 2 )
					{
						partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,part ,smallFont ) ;
						position.X += partSize.Width ;
						position.Y += equationRaise ;
						part = ( string )equationParts[ 2 ] ;
						oIconGraphics.__n5feceb66ffc86f38d952786c( part ,label.GetSource().__n4ec9599fc203d176a301536c() ,new SolidBrush( label.GetSource().__n4e07408562bedb8b60ce05c1() ) ,position ) ;
					}
				}
			}

			if ( rSquaredParts.Count > 0 )
			{
				// The R-squared line starts below the full equation height and applies its own
				// indent and raise.
				position.X = textBox.X ;
				position.Y = textBox.Y + equationSize.Height ;
				position.X += rSquaredIndent ;
				position.Y += rSquaredRaise ;
				part = ( string )rSquaredParts[ 0 ] ;
				oIconGraphics.__n5feceb66ffc86f38d952786c( part ,label.GetSource().__n4ec9599fc203d176a301536c() ,new SolidBrush( label.GetSource().__n4e07408562bedb8b60ce05c1() ) ,position ) ;
				partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,part ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
				position.X += partSize.Width ;
				position.Y -= rSquaredRaise ;
				part = ( string )rSquaredParts[ 1 ] ;
				oIconGraphics.__n5feceb66ffc86f38d952786c( part ,smallFont ,new SolidBrush( label.GetSource().__n4e07408562bedb8b60ce05c1() ) ,position ) ;
				// This condition always holds here, because the R-squared block adds three pieces
				// whenever it runs.
				if ( rSquaredParts.Count > 2 )
				{
					partSize = TextLayoutHelper.MeasureUnwrappedTextSize( oIconGraphics ,part ,smallFont ) ;
					position.X += partSize.Width ;
					position.Y += rSquaredRaise ;
					part = ( string )rSquaredParts[ 2 ] ;
					oIconGraphics.__n5feceb66ffc86f38d952786c( part ,label.GetSource().__n4ec9599fc203d176a301536c() ,new SolidBrush( label.GetSource().__n4e07408562bedb8b60ce05c1() ) ,position ) ;
				}
			}
		}
	}

	/// <summary>
	/// Builds a CalloutStyle from the label's primary and secondary alignments, then lays out the
	/// label's items inside bounds with the source font through CellTextLayout and draws them.
	/// </summary>
	private static void DrawRichLabel( RenderContext oIconGraphics ,RectangleF bounds ,DocumentRenderer label )
	{
		CalloutStyle style = new CalloutStyle() ;
		style.apnb( TextLayoutHelper.ToStringAlignment( label.GetPrimaryAlign() ) ) ;
		style.apnc( TextLayoutHelper.ToStringAlignment( label.GetSecondaryAlign() ) ) ;
		CellTextLayout layout = new CellTextLayout( bounds ,style ,label.GetItems() ,label.GetSource().__n4ec9599fc203d176a301536c() ) ;
		layout.Draw( oIconGraphics ) ;
	}

	/// <summary>
	/// Removes trailing zeros and a trailing decimal separator.
	/// </summary>
	private static string TrimTrailingZeros( string value )
	{
		char separator ;
		int index ;
		char current ;

		if ( value == null || value == "" )
		{
			return "" ;
		}

		// The separator comes from the current culture, the same culture double.Parse uses above.
		separator = Convert.ToChar( NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ) ;
		index = value.Length - 1 ;
		current = value[ index ] ;

		// Strips any trailing run of zeros and separators: "0.9500" becomes "0.95" and "2.000"
		// becomes "2". A string made only of zeros and separators comes back empty.
		while ( current == '0' || current == separator )
		{
			index -- ;
			if ( index < 0 )
			{
				break ;
			}
			current = value[ index ] ;
		}

		return value.Substring( 0 ,index + 1 ) ;
	}
}
