/*
 * Draws a chart's data table and works out its size. DrawRows returns early when the chart has no
 * data table or its style suppresses one. Otherwise it draws borders, the category header cells,
 * any multi-level category labels, and one row per series with an optional legend key, the series
 * name and formatted values. It relies on the header size, row height and height the table already
 * holds. MeasureTable sizes the series-name column and the stacked rows, and ComputeTableHeight
 * sums spacing, header and category-level heights, raising the table's stored height when needed.
 */
using System; using System.Collections.Generic; using System.Drawing;
using System.Collections;
using System.Drawing.Text;
using Spire.Presentation.Collections;

internal partial struct TableRenderer
{
	internal static void DrawRows ( RenderContext2 context , TableModel2 table , int left , int top , int width , bool reverseSeries )
	{
		if ( ! table .GetChart ( ) .HasDataTable ( ) )
			return ;
		if ( table .GetChart ( ) .GetChartStyle ( ) .SuppressesDataTable ( ) )
			return ;

		Size sampleSize = TextMeasurer2 .MeasureSize ( context , TextLineFormatCollection .b ( "" , 17 ) , table .GetFont ( ) ) ;
		// Spacing scales a sample text width by the axis text spacing over 300 in integer math; a
		// width of 12 and spacing of 100 give 12*100/300 = 4 pixels.
		int spacing = sampleSize .Width * table .GetChart ( ) .GetCategoryAxis ( ) .GetTextProperties ( ) .GetSpacing ( ) / 300 ;
		ChartModel2 chart = table .GetChart ( ) ;
		// The hint is saved so the antialias switch below can be undone at the end; both steps use
		// the same IsSmooth check, so they always pair up.
		TextRenderingHint savedHint = chart .GetGraphics ( ) .GetTextRenderingHint ( ) ;
		if ( chart .GetChartArea ( ) .GetTextSettings ( ) .IsSmooth ( ) )
			chart .GetGraphics ( ) .SetTextRenderingHint ( TextRenderingHint .AntiAlias ) ;

		chart .UpdateLayout ( ) ;
		bool reversed = chart .GetCategoryAxis ( ) .IsReversed ( ) ;
		Size headerSize = table .GetHeaderSize ( ) ;
		int headerHeight = headerSize .Height + table .GetRowHeight ( ) ;
		SizeF legendKeySize = ChartLegendLayout .MeasureLegendEntry ( context , table .GetChart ( ) .GetLegend ( ) ) ;
		// Each entry is a DataLabel2, cast in the series loop; reverseSeries sets whether rows run
		// in series order or backwards.
		ArrayList rows = table .GetSeriesRows ( ) .ToArrayList ( true , reverseSeries ) ;
		Rectangle headerRect = new Rectangle ( left , top , width , headerHeight ) ;
		// The body box starts one row height below top and reaches left by the header width to
		// hold the name column; with left 100 and header width 60 its left edge is 40.
		Rectangle bodyRect = new Rectangle ( left - headerSize .Width , top + table .GetRowHeight ( ) , width + headerSize .Width , headerSize .Height ) ;

		if ( table .ShowOutline ( ) )
		{
			table .GetBorderDrawer ( ) .DrawRectangle ( headerRect ) ;
			table .GetBorderDrawer ( ) .DrawRectangle ( bodyRect ) ;
		}

		// Body height is split evenly among series rows; a height of 90 with 3 rows gives 30 per
		// row.
		float rowHeight = ( float ) headerSize .Height / ( float ) rows .Count ;
		if ( table .ShowHorizontalBorder ( ) )
		{
			// Lines go only between rows, so n rows give n-1 inner lines; the outline supplies the
			// outer edges.
			for ( int line = 1 ; line < rows .Count ; line ++ )
			{
				float lineY = bodyRect .Top + line * rowHeight ;
				table .GetBorderDrawer ( ) .DrawLine ( bodyRect .Left , lineY , bodyRect .Right , lineY ) ;
			}
		}

		int columnCount = chart .GetData ( ) .GetCategoryCount ( ) ;
		Font font = table .GetFont ( ) ;
		Brush brush = new SolidBrush ( table .GetFontColor ( ) ) ;
		float columnWidth = ( float ) width / ( float ) columnCount ;
		bool useItemFormat = false ;
		AxisScale categoryAxis = chart .GetCategoryAxis ( ) ;
		ArrayList categories = chart .GetData ( ) .GetCategories ( ) ;
		ArrayList [ ] categoryLevels = chart .GetData ( ) .GetCategoryLevels ( ) ;
		TextStyle2 numberFormat = categoryAxis .GetNumberFormat ( ) ;
		// Categories use their own item formats when the axis format is linked to source, or when
		// multi-level categories exist; otherwise the axis formats them.
		if ( numberFormat .IsLinkedToSource ( ) && categories .Count > 0 )
			useItemFormat = true ;
		if ( categoryLevels != null && categoryLevels .Length > 0 && categories .Count > 0 )
			useItemFormat = true ;

		for ( int column = 0 ; column < columnCount ; column ++ )
		{
			if ( table .ShowVerticalBorder ( ) )
			{
				float lineX = left + columnWidth * column ;
				float lineTop = headerRect .Top ;
				table .GetBorderDrawer ( ) .DrawLine ( lineX , lineTop , lineX , lineTop + table .GetHeight ( ) ) ;
			}

			int index = column ;
			// A reversed axis maps columns right to left; with 4 columns, column 0 shows category
			// 3.
			if ( reversed )
				index = columnCount - column - 1 ;

			string text = "" ;
			// Columns with no matching category keep an empty label but still get a border and a
			// drawn cell.
			if ( index <= chart .GetData ( ) .GetCategories ( ) .Count - 1 )
			{
				Item category = ( Item ) categories [ index ] ;
				if ( useItemFormat )
				{
					string itemFormat = index < categories .Count ? category .GetFormat ( ) : "" ;
					bool linked = index < categories .Count ? category .IsSourceLinked ( ) : false ;
					text = TextFormatter .Format ( category .GetValue ( ) , itemFormat , linked ) ;
				}
				else
					text = AxisLabelLayout .FormatCategory ( categoryAxis , category .GetValue ( ) ) ;
			}

			Size textSize = TextMeasurer2 .MeasureSize ( context , text , table .GetFont ( ) ) ;
			RectangleF cell ;
			// Text narrower than the column may use the whole table height; wider text is held to
			// one row height so wrapped lines stay in the header row.
			if ( textSize .Width < columnWidth )
				cell = new RectangleF ( left + column * columnWidth , ( float ) ( top + spacing ) , columnWidth , ( float ) ( table .GetHeight ( ) - spacing ) ) ;
			else
				cell = new RectangleF ( left + column * columnWidth , ( float ) ( top + spacing ) , columnWidth , ( float ) ( table .GetRowHeight ( ) - spacing ) ) ;

			// Labels are top-aligned and centered across the column.
			StringFormat cellFormat = new StringFormat ( StringFormat .GenericTypographic ) ;
			cellFormat .LineAlignment = StringAlignment .Near ;
			cellFormat .Alignment = StringAlignment .Center ;
			context .DrawString ( text , font , brush , cell , cellFormat ) ;
		}

		if ( categoryLevels != null && categoryLevels .Length > 0 && chart .GetData ( ) .GetCategories ( ) .Count > 0 )
		{
			AxisScale levelAxis = chart .GetCategoryAxis ( ) ;
			float levelSpacing = spacing ;
			IList firstLevel = categoryLevels [ 0 ] ;
			Item firstItem = ( Item ) firstLevel [ 0 ] ;
			string firstText = TextFormatter .Format ( firstItem .GetValue ( ) , firstItem .GetFormat ( ) , firstItem .IsSourceLinked ( ) ) ;
			TextMeasurer2 .FitText ( levelAxis .GetChart ( ) .GetGraphics ( ) , firstText , 0 , font , new Size ( width , table .GetRowHeight ( ) ) , Alignment .Center , Alignment .Center ) ;
			float lineTop = top ;
			// The walk starts at the right edge when reversed because DrawCategoryLevels moves
			// leftwards on a reversed axis.
			float lineStart = reversed ? headerRect .Right : headerRect .Left ;
			DrawCategoryLevels ( context , categoryLevels , lineStart , bodyRect .Top , levelSpacing , false , levelAxis , ( double ) columnWidth , table , Alignment .Center , lineTop , headerRect , false ) ;
		}

		for ( int rowIndex = 0 ; rowIndex < rows .Count ; rowIndex ++ )
		{
			DataLabel2 label = ( DataLabel2 ) rows [ rowIndex ] ;
			ChartSeries3 series = label .GetSeries ( ) ;
			float rowTop = bodyRect .Top + rowIndex * rowHeight ;
			float nameOffset = 0f ;
			// The legend key sits after a padding gap, and the name is pushed right by the key
			// width plus the same padding.
			if ( table .ShowLegendKeys ( ) )
			{
				RectangleF keyRect = new RectangleF ( ( float ) ( bodyRect .Left + ChartLegendLayout .LegendPadding ) , rowTop , legendKeySize .Width , rowHeight ) ;
				ChartLegendLayout .DrawLegendEntry ( context , chart .GetLegend ( ) , keyRect , label ) ;
				nameOffset = legendKeySize .Width + ChartLegendLayout .LegendPadding ;
			}

			string name = series .GetName ( ) ;
			SizeF nameSize = TextMeasurer2 .MeasureText ( context , name , font ) ;
			// The name starts at the body's left edge, past any key, and is centered vertically in
			// its row.
			PointF namePoint = new PointF ( left - headerSize .Width + nameOffset , rowTop + rowHeight / 2f - nameSize .Height / 2f ) ;
			context .DrawString ( name , font , brush , namePoint ) ;

			for ( int pointIndex = 0 ; pointIndex < series .GetValues ( ) .Count ; pointIndex ++ )
			{
				// A divider follows every value but the last, and it is drawn before the empty
				// check, so blank cells still get it.
				if ( table .ShowVerticalBorder ( ) && pointIndex < series .GetValues ( ) .Count - 1 )
				{
					float lineX = left + ( pointIndex + 1 ) * columnWidth ;
					table .GetBorderDrawer ( ) .DrawLine ( lineX , rowTop , lineX , rowTop + rowHeight ) ;
				}

				int valueIndex = pointIndex ;
				if ( reversed )
					valueIndex = series .GetValues ( ) .Count - pointIndex - 1 ;

				DataPoint3 point = series .GetValues ( ) .GetAt ( valueIndex ) ;
				// Empty points, and points whose raw text equals the fixed sample string, leave
				// their cell blank.
				if ( point .IsEmpty ( ) )
					continue ;
				if ( point .GetRawValue ( ) != null && point .GetRawValue ( ) .ToString ( ) .Equals ( TextLineFormatCollection .b ( "" , 17 ) ) )
					continue ;

				string valueFormat = point .GetFormat ( ) ;
				bool valueLinked = point .IsSourceLinked ( ) ;
				string valueText = TextFormatter .Format ( point .GetValue ( ) , valueFormat , valueLinked ) ;
				SizeF valueSize = TextMeasurer2 .MeasureText ( context , valueText , font ) ;
				// Each value is centered on its column's middle and its row's middle.
				PointF valuePoint = new PointF ( left + pointIndex * columnWidth + columnWidth / 2f - valueSize .Width / 2f , rowTop + rowHeight / 2f - valueSize .Height / 2f ) ;
				context .DrawString ( valueText , font , brush , valuePoint , new StringFormat ( StringFormat .GenericTypographic ) ) ;
			}
		}

		if ( chart .GetChartArea ( ) .GetTextSettings ( ) .IsSmooth ( ) )
			chart .GetGraphics ( ) .SetTextRenderingHint ( savedHint ) ;
	}

	/// <summary>
	/// Draws multi-level category labels one level at a time, moving up from startY, or down when
	/// downward is set. Each item spans its leaf count times unitWidth; an item with 3 leaves at
	/// width 50 covers 150 pixels with its label centered 75 in. x moves right, or left on a
	/// reversed axis, and when vertical borders are on, lines mark item edges and the edges of each
	/// item's children.
	/// </summary>
	private static void DrawCategoryLevels ( RenderContext2 context , ArrayList [ ] levels , float startX , float startY , float spacing , bool downward , AxisScale axis , double unitWidth , TableModel2 table , Alignment alignment , float lineTop , Rectangle headerRect , bool reserved )
	{
		int angle = 0 ;
		float levelY = startY ;
		// Every label is measured against one column width and half the header box height.
		SizeF cellSize = new SizeF ( ( float ) unitWidth , headerRect .Height / 2f ) ;
		for ( int level = 0 ; level < levels .Length ; level ++ )
		{
			IList items = levels [ level ] ;
			// One size per level, from its widest and tallest labels, so all labels in a level
			// share a box.
			Size textSize = MeasureRow ( context , items , angle , table , cellSize ) ;
			float x = startX ;
			for ( int index = 0 ; index < items .Count ; index ++ )
			{
				Item item = ( Item ) items [ index ] ;
				string text = TextFormatter .Format ( item .GetValue ( ) , item .GetFormat ( ) , item .IsSourceLinked ( ) ) ;
				int span = AxisLabelLayout .CountLeaves ( ( ChartElement2 ) item ) ;
				float itemWidth = ( float ) ( span * unitWidth ) ;

				float textX ;
				if ( axis .IsReversed ( ) )
					textX = x - itemWidth / 2f - textSize .Width / 2 ;
				else
					textX = x + itemWidth / 2f - textSize .Width / 2 ;

				float textY ;
				if ( downward )
					textY = levelY ;
				else
					textY = levelY - textSize .Height ;

				RectangleF textRect = new RectangleF ( textX , textY , ( float ) textSize .Width , ( float ) textSize .Height ) ;
				AxisLabelLayout .DrawRotatedRectText ( context , Rectangle .Round ( textRect ) , text , angle , table .GetFont ( ) , table .GetFontColor ( ) , Alignment .Center , alignment ) ;

				// This line marks the item's leading edge from lineTop down to the current level.
				if ( axis .GetChart ( ) .GetDataTableFormat ( ) .ShowVerticalBorder ( ) )
					table .GetBorderDrawer ( ) .DrawLine ( x , lineTop , x , levelY ) ;

				if ( axis .GetChart ( ) .GetDataTableFormat ( ) .ShowVerticalBorder ( ) )
				{
					// Child dividers reach one level further, past this level's labels and
					// spacing.
					float childBottom ;
					if ( downward )
						childBottom = levelY + ( spacing + textSize .Height ) ;
					else
						childBottom = levelY - ( spacing + textSize .Height ) ;
					DrawItemDividers ( context , item .GetChildren ( ) , x , lineTop , childBottom , downward , axis , unitWidth ) ;
				}

				if ( axis .IsReversed ( ) )
					x -= itemWidth ;
				else
					x += itemWidth ;
			}

			// After the last item, x sits at the trailing edge, which gets the closing line.
			if ( axis .GetChart ( ) .GetDataTableFormat ( ) .ShowVerticalBorder ( ) )
				table .GetBorderDrawer ( ) .DrawLine ( x , lineTop , x , levelY ) ;

			// The next level is offset by this level's spacing plus label height.
			if ( downward )
				levelY += spacing + textSize .Height ;
			else
				levelY -= spacing + textSize .Height ;
		}
	}

	/// <summary>
	/// Returns the largest width and largest height found among the items, taken independently, so
	/// they may come from different labels; an empty list gives 0 by 0.
	/// </summary>
	internal static Size MeasureRow ( RenderContext2 context , IList items , int angle , TableModel2 table , SizeF cellSize )
	{
		int maxWidth = 0 ;
		int maxHeight = 0 ;
		for ( int index = 0 ; index < items .Count ; index ++ )
		{
			Item item = ( Item ) items [ index ] ;
			string text = TextFormatter .Format ( item .GetValue ( ) , item .GetFormat ( ) , item .IsSourceLinked ( ) ) ;
			Size size = TextMeasurer2 .MeasureText ( context , text , angle , table .GetFont ( ) , cellSize , Alignment .Center , Alignment .Center ) ;
			if ( size .Width > maxWidth )
				maxWidth = size .Width ;
			if ( size .Height > maxHeight )
				maxHeight = size .Height ;
		}
		return new Size ( maxWidth , maxHeight ) ;
	}

	/// <summary>
	/// Adds each child's leaf span to x before drawing, so lines fall on trailing edges, the last
	/// child's included, using the chart's data table border drawer.
	/// </summary>
	private static void DrawItemDividers ( RenderContext2 context , ItemList items , float startX , float top , float bottom , bool downward , AxisScale axis , double unitWidth )
	{
		float x = startX ;
		for ( int index = 0 ; index < items .Count ; index ++ )
		{
			Item item = ( Item ) ( object ) items .GetItem ( index ) ;
			int span = AxisLabelLayout .CountLeaves ( ( ChartElement2 ) item ) ;
			float itemWidth = ( float ) ( span * unitWidth ) ;
			if ( axis .IsReversed ( ) )
				x -= itemWidth ;
			else
				x += itemWidth ;
			axis .GetChart ( ) .GetDataTable ( ) .GetBorderDrawer ( ) .DrawLine ( x , top , x , bottom ) ;
		}
	}

	/// <summary>
	/// Width is the series-name column: key width plus name width plus padding plus 1 when keys are
	/// shown, e.g. 16 + 40 + 4 + 1 = 61. Height is one row height per series.
	/// </summary>
	internal static Size MeasureTable ( RenderContext2 context , TableModel2 table )
	{
		int width ;
		int rowHeight ;
		SizeF nameSize = MeasureSeriesNameSize ( context , table ) ;
		if ( table .ShowLegendKeys ( ) )
		{
			SizeF keySize = ChartLegendLayout .MeasureLegendEntry ( context , table .GetChart ( ) .GetLegend ( ) ) ;
			width = ( int ) ( keySize .Width + nameSize .Width ) + ChartLegendLayout .LegendPadding + 1 ;
		}
		else
		{
			width = ( int ) nameSize .Width + 1 ;
			// Without any names, padding keeps the column from being only 1 pixel wide.
			if ( nameSize .Width == 0f )
				width += ChartLegendLayout .LegendPadding ;
		}

		if ( nameSize .Height != 0f )
			rowHeight = ( int ) ( nameSize .Height + 0.5 ) + 1 + ChartLegendLayout .LegendPadding ;
		else
		{
			// With no names measured, a fixed sample string sets the row height instead.
			SizeF sampleSize = context .MeasureString ( TextLineFormatCollection .b ( "" , 4 ) , table .GetFont ( ) ) ;
			rowHeight = ( int ) ( sampleSize .Height + 0.5 ) + 1 + ChartLegendLayout .LegendPadding ;
		}

		// Width is capped by the chart's max table width, then by the chart area width less
		// FirstTotal on each side.
		if ( width > table .GetChart ( ) .GetMaxTableWidth ( ) )
			width = table .GetChart ( ) .GetMaxTableWidth ( ) ;
		if ( width > table .GetChart ( ) .GetChartArea ( ) .GetWidth ( ) - 2 * ChartLayoutHelper2 .FirstTotal )
			width = table .GetChart ( ) .GetChartArea ( ) .GetWidth ( ) - 2 * ChartLayoutHelper2 .FirstTotal ;

		return new Size ( width , rowHeight * table .GetChart ( ) .GetSeriesCollection ( ) .Count ) ;
	}

	/// <summary>
	/// Takes the widest and tallest series names separately; with no series it returns zero size,
	/// which MeasureTable handles.
	/// </summary>
	private static SizeF MeasureSeriesNameSize ( RenderContext2 context , TableModel2 table )
	{
		ChartBuilder data = table .GetChart ( ) .GetData ( ) ;
		SizeF maxSize = new SizeF ( 0f , 0f ) ;
		for ( int index = 0 ; index < data .Count ; index ++ )
		{
			ChartSeries3 series = data .GetSeries ( index ) ;
			SizeF size = context .MeasureString ( series .GetName ( ) , table .GetFont ( ) ) ;
			if ( maxSize .Width < size .Width )
				maxSize .Width = size .Width ;
			if ( maxSize .Height < size .Height )
				maxSize .Height = size .Height ;
		}
		return maxSize ;
	}

	/// <summary>
	/// Sums spacing, the tallest category label and each category level's tallest label plus its
	/// own spacing. Only the spacing and header part goes to SetHeight, and only when larger than
	/// the current height.
	/// </summary>
	internal static int ComputeTableHeight ( RenderContext2 context , TableModel2 table , Rectangle bounds )
	{
		Size sampleSize = TextMeasurer2 .MeasureSize ( context , TextLineFormatCollection .b ( "" , 11 ) , table .GetFont ( ) ) ;
		int spacing = sampleSize .Width * table .GetChart ( ) .GetCategoryAxis ( ) .GetTextProperties ( ) .GetSpacing ( ) / 300 ;
		int height = 0 ;
		height += spacing ;
		Font font = table .GetFont ( ) ;
		ChartModel2 chart = table .GetChart ( ) ;
		ArrayList categories = chart .GetData ( ) .GetCategories ( ) ;
		ArrayList [ ] categoryLevels = chart .GetData ( ) .GetCategoryLevels ( ) ;
		// Each label is measured in a box one column wide and half the bounds high, matching the
		// cell size DrawCategoryLevels uses.
		float columnWidth = ( float ) bounds .Width / ( float ) categories .Count ;
		SizeF cellSize = new SizeF ( columnWidth , bounds .Height / 2f ) ;
		Size headerSize = new Size ( 0 , 0 ) ;

		if ( categories .Count > 0 )
		{
			for ( int index = 0 ; index < categories .Count ; index ++ )
			{
				Item category = ( Item ) categories [ index ] ;
				string text = TextFormatter .Format ( category .GetValue ( ) , category .GetFormat ( ) , category .IsSourceLinked ( ) ) ;
				Size textSize = TextMeasurer2 .MeasureText ( context , text , 0 , font , cellSize , Alignment .Center , Alignment .Center ) ;
				if ( textSize .Width > headerSize .Width )
					headerSize .Width = textSize .Width ;
				if ( textSize .Height > headerSize .Height )
					headerSize .Height = textSize .Height ;
			}
		}
		else
			headerSize = TextMeasurer2 .MeasureText ( context , TextLineFormatCollection .b ( "" , 11 ) , 0 , font , cellSize , Alignment .Center , Alignment .Center ) ;

		height += headerSize .Height ;
		if ( height > table .GetHeight ( ) )
			table .SetHeight ( height ) ;

		int levelsHeight = 0 ;
		if ( categoryLevels != null && categoryLevels .Length > 0 && categories .Count > 0 )
		{
			// Each level adds one spacing plus its tallest label; spacing 4 with level heights 14
			// and 16 adds 8 + 30 = 38.
			height += spacing * categoryLevels .Length ;
			for ( int level = 0 ; level < categoryLevels .Length ; level ++ )
			{
				Size levelSize = MeasureRow ( context , categoryLevels [ level ] , 0 , table , cellSize ) ;
				levelsHeight += levelSize .Height ;
			}
		}

		height += levelsHeight ;
		return height ;
	}
}
