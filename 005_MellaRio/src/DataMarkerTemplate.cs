/*
 * Implements a directional template marker whose direction comes from the marker's option text.
 * The static table maps "vertical" and "horizontal" to DataMarkerDirection values. The string
 * overload returns a clone carrying the matched direction, and the writer overload passes the
 * stored direction to the writer.
 */
using System;
using System.Collections.Generic;

[SourceTag]
internal class DataMarkerTemplate : TemplateMarker
{
	private static readonly SortedList<string, MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection> directionNames;

	private MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection direction;

	public override bool IsDirectional()
	{
		return true;
	}

	static DataMarkerTemplate()
	{
		// The capacity of two matches the two names added below.
		directionNames = new SortedList<string, MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection>(2);
		directionNames.Add("vertical", MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection.Vertical);
		directionNames.Add("horizontal", MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection.Horizontal);
	}

	public override TemplateMarker __n5feceb66ffc86f38d952786c(string options)
	{
		DataMarkerTemplate result = null;
		MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection parsedDirection = default(MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection);
		// The text is lowercased before lookup, so "Vertical" and "HORIZONTAL" also match. Null,
		// empty or unknown options leave result null, so the caller gets null instead of a marker.
		if (!(options == string.Empty) && options != null && directionNames.TryGetValue(options.ToLower(), out parsedDirection))
		{
			// Cloning sets the direction on a copy and leaves this instance unchanged.
			DataMarkerTemplate marker = (DataMarkerTemplate)this.Clone();
			marker.direction = parsedDirection;
			result = marker;
		}
		return result;
	}

	public override void __n5feceb66ffc86f38d952786c(MarkerWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("iWorkbook");
		}
		writer.aung(direction);
	}
}
