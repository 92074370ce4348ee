/*
 * Builds the label lists for a chart axis: numeric tick values for a value axis, and category text
 * or 1-based indexes for a category axis. LayoutTickLabels walks from a start value in steps of
 * the major unit and refills the list it is given. In automatic mode it then adds or drops an
 * outer tick, depending on how closely the data extreme reaches it. LayoutChartElements handles
 * category axes. Scatter and bubble charts go to LayoutChartSeries instead. For other charts it
 * fills the labels, renumbers the data points 1..n and sets the scale to whole-number units.
 */
using System ;
using System.Collections ;
using System.Drawing ;
using Spire.Presentation.Converter.Cells.Charts.Interface.Enums ;

internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Fills labels in descending order in all three modes. Mode 1 counts down from axisMax, mode 2
    /// counts up from axisMin and then reverses, and any other mode counts both ways from zero so
    /// that zero is always a tick.
    /// </summary>
    private static void LayoutTickLabels ( AxisScale2 scale , int mode , double step , double axisMin , double axisMax , ArrayList labels , double dataMax , double dataMin , bool autoMax , bool autoMin , bool forceTrim )
    {
        // A data extreme must reach more than this fraction of the span to the outermost tick for
        // that tick to be kept or another added.
        const double fillRatio = 0.9523809523809523 ;
        ChartModel model = scale . GetChartModel ( ) ;
        labels . Clear ( ) ;
        if ( mode == 1 )
        {
            double value = axisMax ;
            int decimals = MathHelper3 . GetDecimalPlaces ( step ) ;
            // The loop keeps going while the value is less than one step below axisMin, so the
            // last tick may lie past it. Example: axisMax 100, axisMin 5, step 10 gives 100, 90,
            // …, 10, 0.
            while ( value >= axisMin || axisMin - value < step )
            {
                // Rounding to the step's decimal places stops repeated subtraction from drifting
                // (0.30000000000000004 becomes 0.3).
                value = Math . Round ( value , decimals ) ;
                // With a fixed minimum, any tick that falls below it is replaced by the minimum
                // itself.
                if ( ! autoMin && value < scale . GetMinimum ( ) )
                    labels . Add ( scale . GetMinimum ( ) ) ;
                else
                    labels . Add ( value ) ;
                value -= step ;
            }
            if ( autoMin )
            {
                double last = int . MaxValue ;
                if ( labels . Count > 0 )
                    last = ( double ) labels [ labels . Count - 1 ] ;
                // Example with axisMax 100 and step 10. If the last tick is -30 and dataMin is -5,
                // the tick is more than a step short of the data; the ratio test uses -20, gets
                // 105/120 = 0.875, and drops -30. If instead the last tick is 20 and dataMin is
                // 22, the ratio 78/80 = 0.975 is above the threshold, so the else-if branch adds
                // 10. A last tick of zero is never changed.
                if ( dataMin - last > step && Math . Round ( last , 5 ) != 0.0 )
                {
                    last += step ;
                    if ( ( dataMin - axisMax ) / ( last - axisMax ) <= fillRatio )
                        labels . RemoveAt ( labels . Count - 1 ) ;
                }
                else if ( ( dataMin - axisMax ) / ( last - axisMax ) > fillRatio && Math . Round ( last , 5 ) != 0.0 )
                {
                    labels . Add ( Math . Round ( last - step , decimals ) ) ;
                }
            }
        }
        else if ( mode == 2 )
        {
            double value = axisMin ;
            int decimals = MathHelper3 . GetDecimalPlaces ( step ) ;
            // Mirrors mode 1 upward: the loop may end on one tick past axisMax.
            while ( value <= axisMax || value < axisMax + step )
            {
                value = Math . Round ( value , decimals ) ;
                if ( ! autoMax && value > scale . GetMaximum ( ) )
                    labels . Add ( scale . GetMaximum ( ) ) ;
                else
                    labels . Add ( value ) ;
                value += step ;
            }
            if ( autoMax )
            {
                double last = int . MinValue ;
                if ( labels . Count > 0 )
                    last = ( double ) labels [ labels . Count - 1 ] ;
                // Same adjustment as mode 1 at the top end. The span is measured from axisMin.
                if ( last - dataMax > step && last != 0.0 )
                {
                    last -= step ;
                    if ( ( dataMax - axisMin ) / ( last - axisMin ) <= fillRatio )
                        labels . RemoveAt ( labels . Count - 1 ) ;
                }
                else if ( ( dataMax - axisMin ) / ( last - axisMin ) > fillRatio && last != 0.0 )
                {
                    labels . Add ( Math . Round ( last + step , decimals ) ) ;
                }
            }
            // Reversing makes the order match mode 1, highest first.
            labels . Reverse ( ) ;
        }
        else
        {
            double value = 0.0 ;
            int decimals = MathHelper3 . GetDecimalPlaces ( step ) ;
            // The positive half starts at exactly zero and may overshoot axisMax by up to one
            // step.
            while ( value <= axisMax || value - axisMax < step )
            {
                value = Math . Round ( value , decimals ) ;
                labels . Add ( value ) ;
                value += step ;
            }
            if ( autoMax )
            {
                double last = int . MinValue ;
                if ( labels . Count > 0 )
                    last = ( double ) labels [ labels . Count - 1 ] ;
                if ( last - dataMax > step )
                {
                    last -= step ;
                    // Unlike modes 1 and 2, the span runs across the data range itself (dataMin to
                    // dataMax), not from an axis bound.
                    if ( ( dataMax - dataMin ) / ( last - dataMin ) <= fillRatio )
                        labels . RemoveAt ( labels . Count - 1 ) ;
                }
                else if ( ( dataMax - dataMin ) / ( last - dataMin ) > fillRatio )
                {
                    labels . Add ( Math . Round ( last + step , decimals ) ) ;
                }
            }
            // Reversed so that, once the negative half is appended, the list runs from high to low
            // through zero.
            labels . Reverse ( ) ;
            // Starting at -step keeps zero from being added twice.
            value = - step ;
            while ( value >= axisMin || axisMin - value < step )
            {
                value = Math . Round ( value , decimals ) ;
                labels . Add ( value ) ;
                value -= step ;
            }
            if ( autoMin )
            {
                double last = int . MaxValue ;
                if ( labels . Count > 0 )
                    last = ( double ) labels [ labels . Count - 1 ] ;
                if ( dataMin - last > step )
                {
                    last += step ;
                    // The bottom end is checked against the span from dataMax.
                    if ( ( dataMin - dataMax ) / ( last - dataMax ) <= fillRatio )
                        labels . RemoveAt ( labels . Count - 1 ) ;
                }
                else if ( ( dataMin - dataMax ) / ( last - dataMax ) > fillRatio )
                {
                    labels . Add ( Math . Round ( last - step , decimals ) ) ;
                }
            }
        }

        // Nothing is trimmed from a list of fewer than two ticks.
        if ( labels . Count < 2 )
            return ;
        // Trimming runs when forced or for radar charts. It only removes an automatic end tick
        // that lies a full step beyond the data, and only while more than three ticks remain. A
        // zero tick is kept.
        bool trim = forceTrim || IsRadarChart ( model ) ;
        if ( trim )
        {
            double first = ( double ) labels [ 0 ] ;
            if ( first >= dataMax + step && first != 0.0 && autoMax && labels . Count > 3 )
                labels . RemoveAt ( 0 ) ;
            double last = ( double ) labels [ labels . Count - 1 ] ;
            if ( last <= dataMin - step && last != 0.0 && autoMin && labels . Count > 3 )
                labels . RemoveAt ( labels . Count - 1 ) ;
        }
    }

    /// <summary>
    /// Clears labels and refills them, and updates the scale as it goes. Callers read the labels
    /// and scale afterwards.
    /// </summary>
    internal static void LayoutChartElements ( RenderContext3 context , AxisScale2 scale , ArrayList labels , Rectangle bounds , ChartType_Chart chartType , ChartBuilder builder , bool flag )
    {
        labels . Clear ( ) ;
        ChartModel model = scale . GetChartModel ( ) ;
        // The value GetMaxWidth returns caps how many category labels are produced and is the
        // upper bound given to the scale.
        int categoryCount = GetMaxWidth ( builder . GetSeriesList ( ) ) ;
        if ( chartType == ChartType_Chart . Scatter || chartType == ChartType_Chart . Bubble )
        {
            double firstBound ;
            double secondBound ;
            ComputeScaledRange ( builder . GetSeriesList ( ) , out firstBound , out secondBound , scale ) ;
            // With both bounds at zero the bubble range gives no basis for a unit, so the major
            // unit is set to 1.
            if ( chartType == ChartType_Chart . Bubble && firstBound == 0.0 && secondBound == 0.0 )
                scale . SetMajorUnit ( 1.0 ) ;
            // Each series is checked on its own: if no point has an X value, or the X values are
            // text, its points get X values 1, 2, 3, … so they can be plotted by position.
            for ( int seriesIndex = 0 ; seriesIndex < builder . Count ; seriesIndex ++ )
            {
                ChartSeries2 series = builder . GetSeries ( seriesIndex ) ;
                double seriesFirst ;
                double seriesSecond ;
                ChartBuilder single = new ChartBuilder ( model ) ;
                single . AddSeries ( series ) ;
                ComputeScaledRange ( single . GetSeriesList ( ) , out seriesFirst , out seriesSecond , scale ) ;
                bool allEmpty = true ;
                DataPointCollection2 points = series . GetDataPoints ( ) ;
                for ( int pointIndex = 0 ; pointIndex < points . Count ; pointIndex ++ )
                {
                    if ( ! points . PointAt ( pointIndex ) . IsXValueEmpty ( ) )
                    {
                        allEmpty = false ;
                        break ;
                    }
                }
                if ( allEmpty || series . HasTextXValues )
                {
                    DataPointCollection2 renumbered = series . GetDataPoints ( ) ;
                    for ( int pointIndex = 0 ; pointIndex < renumbered . Count ; pointIndex ++ )
                        renumbered . PointAt ( pointIndex ) . SetXValue ( pointIndex + 1 ) ;
                }
            }
            // The range is computed again with no fixed minimum or maximum, so the X values
            // renumbered above are taken into account.
            scale . ClearMinimum ( ) ;
            scale . ClearMaximum ( ) ;
            ComputeScaledRange ( builder . GetSeriesList ( ) , out firstBound , out secondBound , scale ) ;
            // The two bounds are passed in reverse order. The first series is read, so at least
            // one series must be present.
            LayoutChartSeries ( context , scale , secondBound , firstBound , labels , chartType , bounds , true , builder . GetSeries ( 0 ) ) ;
            return ;
        }

        UpdateSeriesItems ( scale ) ;
        // With no label position, RenderChart is called and no labels are built.
        if ( scale . GetLabelPosition ( ) == LabelPosition . None )
        {
            RenderChart ( context , scale , bounds , chartType , builder , flag ) ;
            return ;
        }
        ArrayList categories ;
        // A non-zero axis group reads the secondary category list; zero reads the primary one.
        if ( ( int ) scale . GetAxisGroup ( ) != 0 )
            categories = model . GetCategoryData ( ) . GetSecondaryCategories ( ) ;
        else
            categories = model . GetCategoryData ( ) . GetPrimaryCategories ( ) ;

        if ( categories . Count > 0 )
        {
            // True when at least one category value is a string. Date categories are then
            // formatted as text using the model's 1900 or 1904 date system.
            bool hasText = AllItemsAreStrings ( categories ) ;
            for ( int index = 0 ; index < categories . Count && index < categoryCount ; index ++ )
            {
                ListItem item = ( ListItem ) categories [ index ] ;
                if ( item . IsDate ( ) && hasText )
                {
                    DateTime date = MathHelper3 . ToDateTime ( Convert . ToDouble ( item . GetValue ( ) ) , model . IsDate1904 ( ) ) ;
                    labels . Add ( DateFormatter . Format ( date , item . GetNumberFormat ( ) , item . GetFormatOption ( ) ) ) ;
                    continue ;
                }
                string text = item . GetValue ( ) . ToString ( ) ;
                // Radar labels are prefixed with the parent category's value when it has one. Both
                // values are cast to string.
                if ( chartType == ChartType_Chart . Radar && item . GetParent ( ) != null && item . GetParent ( ) . GetValue ( ) != null )
                    text = string . Concat ( ( string ) item . GetParent ( ) . GetValue ( ) , ( string ) item . GetValue ( ) ) ;
                labels . Add ( text ) ;
            }
            // Every point gets a 1-based index value that matches its category position.
            for ( int seriesIndex = 0 ; seriesIndex < builder . Count ; seriesIndex ++ )
            {
                ChartSeries2 series = builder . GetSeries ( seriesIndex ) ;
                for ( int pointIndex = 0 ; pointIndex < series . GetDataPoints ( ) . Count ; pointIndex ++ )
                    series . GetDataPoints ( ) . GetPoint ( pointIndex ) . SetIndexValue ( pointIndex + 1 ) ;
            }
        }
        else if ( chartType == ChartType_Chart . Pie )
        {
            // Pie labels count the first series' values, 1..n, and a matching numbered item is
            // added to the categories list.
            for ( int index = 1 ; index <= builder . GetSeriesAt ( 0 ) . GetValues ( ) . Count ; index ++ )
            {
                labels . Add ( index ) ;
                categories . Add ( new ListItem ( null , index ) ) ;
            }
        }
        else
        {
            // Without category data, labels are simply 1..categoryCount.
            for ( int index = 1 ; index <= categoryCount ; index ++ )
            {
                labels . Add ( index ) ;
                categories . Add ( new ListItem ( null , index ) ) ;
            }
            for ( int seriesIndex = 0 ; seriesIndex < builder . Count ; seriesIndex ++ )
            {
                ChartSeries2 series = builder . GetSeries ( seriesIndex ) ;
                for ( int pointIndex = 0 ; pointIndex < series . GetDataPoints ( ) . Count ; pointIndex ++ )
                    series . GetDataPoints ( ) . GetPoint ( pointIndex ) . SetIndexValue ( pointIndex + 1 ) ;
            }
        }

        // The scale is extended to cover 1 and categoryCount, with one unit per category and a
        // minor unit of half that.
        scale . ExtendRange ( 1.0 ) ;
        scale . ExtendRange ( categoryCount ) ;
        scale . SetMajorUnit ( 1.0 ) ;
        scale . SetMinorUnit ( scale . GetMajorUnit ( ) / 2.0 ) ;
    }

    /// <summary>
    /// Returns true as soon as any item's value is a string, not only when all are. An empty list
    /// returns false.
    /// </summary>
    private static  bool AllItemsAreStrings ( ArrayList A_0 )
    {
        foreach ( ListItem item in A_0 )
        {
            if ( Type . GetTypeCode ( item . GetValue ( ) . GetType ( ) ) == TypeCode . String )
                return true;
        }
        return false;
    }
}
