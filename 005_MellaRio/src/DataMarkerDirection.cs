namespace MellaRio.Core.Spreadsheet.TemplateMarkers
{
	/// <summary>
	/// The direction a template data marker fills its values in, as the direction option names it
	/// (DirectionMarker): "vertical" down the column, "horizontal" along the row, "horizontal:right_to_left"
	/// and "vertical:bottom_to_top" the other way.
	/// </summary>
	public enum DataMarkerDirection
	{
		Vertical,
		Horizontal,
		HorizontalToLeft,
		VerticalToTop
	}
}
