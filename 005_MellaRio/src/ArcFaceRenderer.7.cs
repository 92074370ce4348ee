/*
 * Lays out the bars of a chart whose categories run along the y axis and whose values are measured
 * on the x axis, turning each bar into outline points around a centre. The slot size comes from
 * the category count, then the rotation angle sets the order of series and categories and which
 * edge holds labels. For each series, every category yields a base and a top outline and, where
 * shown, a label anchor. The outlines and anchors are handed to SplitSegments and PlaceRows, then
 * cleared before the next series.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct ArcFaceRenderer
{
    /// <summary>
    /// val is the value each bar is measured from, and f is passed unchanged to BuildRadialPoints.
    /// </summary>
    private static void LayoutBranch(RenderContext w, ChartArea chart, float f, double val)
    {
        LayoutEngine axisCol = chart.akaz();
        AxisRange xAxis = chart.akbb();
        AxisRange yAxis = chart.akau();
        // Both settings are percentages, so 80 and 100 become 0.8 and 1.0 in the bar width formula
        // below.
        float buSale = chart.__nb7a56873cd771f2c446d369b() / 100f;
        float spacePer = chart.__n5f9c4ab08cac7457e9111a30() / 100f;
        ArrayList corMarks = new ArrayList();
        AxisScale barShape = yAxis.__nd4735e3a265e16eee03f5971();
        int maxVal = (int)yAxis.__nf5ca38f748a1d6eaf726b8a4();
        int minVal = (int)yAxis.__nb17ef6d19c7a5b1ee83b907c();
        bool betweenTicks = yAxis.__n5feceb66ffc86f38d952786c() || chart.__ne29c9c180c6279b0b02abd6a();
        int catNum = 0;
        //Calculate number of category values
        if (betweenTicks)
            catNum = GridRenderer.DateDifference(barShape, minVal, maxVal, chart.__n7a61b53701befdae0eeeffae()) + 1;
        else
        {
            // A zero count is raised to 1 so the division for barWid cannot divide by zero.
            catNum = GridRenderer.DateDifference(barShape, minVal, maxVal, chart.__n7a61b53701befdae0eeeffae());
            if (catNum == 0)
                catNum = 1;
        }

        float barWid = chart.akbf().aftd() / catNum;
        // With a slot of 40, a factor of 0.8 and a spacing of 1.0, each bar is 40 * 0.8 / 2 = 16
        // wide.
        float areaWid = barWid * buSale / (1f + spacePer);
        ArrayList rectPoints = new ArrayList();
        IList j = axisCol.omr();
        ArrayList ctegoryVal = ListBuilder.awya(chart.akaz().omi(), chart.__n7a61b53701befdae0eeeffae());
        int catCount = ctegoryVal.Count;

        double angle = chart.__nc2356069e9d1e79ca9243781();
        // An angle outside [0, 360) draws nothing.
        if (angle < 0 || angle >= 360)
            return;
        // sideView holds for [0, 90) and [180, 270), reverseSeries for [0, 90) and [270, 360), and
        // reverseCategories for [180, 360).
        bool sideView = angle < 90 || (angle >= 180 && angle < 270);
        bool reverseSeries = angle < 90 || angle >= 270;
        bool reverseCategories = angle >= 180;
        // Picks which corner of each outline pair is used to centre labels.
        int edge = reverseSeries ? 0 : 1;

        //Draw series
        for (int k = 0; k < j.Count; k++)
        {
            int serInd = reverseSeries ? j.Count - 1 - k : k;
            // When this flag is set the order is flipped again, so it cancels reverseSeries.
            if (chart.akbd().__n2c624232cdd221771294dfbb())
                serInd = j.Count - 1 - serInd;
            DataSeries2 coll = (DataSeries2)j[serInd];
            int colInd = coll.afwg();
            ValueList ders = coll.afvs();
            DataPoint2 preVal = null;
            //Draw points
            for (int ptInd = 0; ptInd < catCount; ptInd++)
            {
                int catPos = reverseCategories ? catCount - 1 - ptInd : ptInd;
                int catInd = int.Parse(ctegoryVal[catPos].ToString());
                catInd = GridRenderer.StartOfInterval(barShape, catInd, chart.__n7a61b53701befdae0eeeffae());
                int catLabes = GridRenderer.DateDifference(barShape, catInd, (int)yAxis.__nf5ca38f748a1d6eaf726b8a4(),
                    chart.__n7a61b53701befdae0eeeffae());
                // Positions count from the axis maximum: a category 2 slots below it with 40-wide
                // slots lands 80 past the plot start, plus 20 when bars sit between ticks.
                float chaHeit = chart.akbf().aftb() + (float)(barWid * catLabes);
                if (betweenTicks)
                    chaHeit += barWid / 2f;

                int dataInd = catPos;
                if (yAxis.__n2c624232cdd221771294dfbb())
                    dataInd = catCount - 1 - catPos;

                DataPoint2 point = ders.hgz(dataInd);
                double prvVal = 0d;
                // Outside side view a flagged point still supplies its value, while in side view
                // it is measured as 0; only unflagged points become preVal.
                if (!sideView && point != null)
                    prvVal = point.__n8527a891e224136950ff32ca();
                if (point != null && !point.__n5feceb66ffc86f38d952786c())
                {
                    prvVal = point.__n8527a891e224136950ff32ca();
                    preVal = point;
                }

                // The denominator is min minus max, so with val 0, a value of 50, an axis of 0 to
                // 100 and a length of 200, the height is -50 / -100 * 200 = 100.
                float areaHei = (float)(val - prvVal) / (float)(xAxis.__nb17ef6d19c7a5b1ee83b907c() - xAxis.__nf5ca38f748a1d6eaf726b8a4())
                    * chart.akbf().aftf();
                if (xAxis.__n2c624232cdd221771294dfbb())
                    areaHei = -areaHei;

                // Each bar adds its base outline and then its top outline, so the list alternates
                // between the two.
                PointF[] point1 = BarChartLayout.BuildRadialPoints(w, chart, f, 0f, chaHeit, areaWid, colInd + 1, j.Count);
                rectPoints.Add(point1);
                PointF[] point2 = BarChartLayout.BuildRadialPoints(w, chart, f, areaHei, chaHeit, areaWid, colInd + 1, j.Count);
                rectPoints.Add(point2);

                // Each bar adds its base outline and top outline, even for a missing point, which
                // gets no label.
                if (point == null || point.__n5feceb66ffc86f38d952786c())
                {
                }
                else if (!coll.afwt())
                {
                    // The label anchor is the midpoint between the chosen corner of the base and
                    // the top.
                    PointF center = new PointF((point1[edge].X + point2[edge].X) / 2f, (point1[edge].Y + point2[edge].Y) / 2f);
                    object[] cor1 = new object[] { colInd, dataInd, center };
                    corMarks.Add(cor1);
                }
                else if (dataInd == 0)
                {
                    // For this series only the first point gets a label, placed at the middle of
                    // the category axis.
                    float midPos = chart.akbf().aftd() / 2f;
                    midPos = chart.akbf().aftb() + midPos;
                    double midVal = 0d;
                    // An odd count uses the middle point, so 5 points use index 2; an even count
                    // of 4 averages indices 2 and 1; a missing point counts as 0.
                    if (catCount % 2 != 0)
                    {
                        DataPoint2 middlePoint = ders.hgz(catCount / 2);
                        midVal = middlePoint != null ? middlePoint.__n8527a891e224136950ff32ca() : 0d;
                    }
                    else
                    {
                        DataPoint2 upper = ders.hgz(catCount / 2);
                        DataPoint2 lower = ders.hgz(catCount / 2 - 1);
                        midVal = ((upper != null ? upper.__n8527a891e224136950ff32ca() : 0d) + (lower != null ? lower.__n8527a891e224136950ff32ca() : 0d)) / 2d;
                    }
                    float midHei = (float)(val - midVal) / (float)(xAxis.__nb17ef6d19c7a5b1ee83b907c() - xAxis.__nf5ca38f748a1d6eaf726b8a4())
                        * chart.akbf().aftf();
                    if (xAxis.__n2c624232cdd221771294dfbb())
                        midHei = -midHei;

                    PointF[] mid1 = BarChartLayout.BuildRadialPoints(w, chart, f, 0f, midPos, areaWid, colInd + 1, j.Count);
                    PointF[] mid2 = BarChartLayout.BuildRadialPoints(w, chart, f, midHei, midPos, areaWid, colInd + 1, j.Count);
                    PointF center = new PointF((mid1[edge].X + mid2[edge].X) / 2f, (mid1[edge].Y + mid2[edge].Y) / 2f);
                    object[] cor1 = new object[] { colInd, dataInd, center };
                    corMarks.Add(cor1);
                }
            }

            // Both lists are drawn for the finished series and then emptied, so each call sees one
            // series only.
            SplitSegments(w, chart, preVal, rectPoints);
            rectPoints.Clear();
            BarChartLayout.PlaceRows(w, chart, corMarks);
            corMarks.Clear();
        }
    }
}
