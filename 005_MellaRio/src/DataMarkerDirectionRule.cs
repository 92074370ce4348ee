/*
 * Parses a direction word into a rule instance and later hands the stored direction to a marker
 * range. A static table maps lower-cased text to a direction, the parse overload clones this rule
 * for a match, and the apply overload passes the clone's direction to the marker.
 */
using System;
using System.Collections.Generic;

[ClassOnly]
class DataMarkerDirectionRule : RangeParserBase {
    /// <summary>
    /// Shared by every instance and filled once in the static constructor; lookups never modify it.
    /// </summary>
    private static readonly SortedList<string, MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection> directions;

    static DataMarkerDirectionRule() {
        directions = new SortedList<string, MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection>(2);
        directions.Add("", MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection.Vertical);
        directions.Add("", MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection.Horizontal);
    }

    private MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection direction;

    public DataMarkerDirectionRule() {
    }

    /// <summary>
    /// Returns null for null or empty text or an unmatched word, otherwise the object from Clone
    /// with the matched direction stored in it.
    /// </summary>
    public override RangeParserBase __n5feceb66ffc86f38d952786c(string text) {
        if (text == null || text.Length == 0) {
            return null;
        }
        DataMarkerDirectionRule result = null;
        MellaRio.Core.Spreadsheet.TemplateMarkers.DataMarkerDirection val;
        // Text is lower-cased before lookup, so only lower-case keys can ever match.
        if (directions.TryGetValue(text.ToLower(), out val)) {
            result = (DataMarkerDirectionRule)Clone();
            result.direction = val;
        }
        return result;
    }

    /// <summary>
    /// Needs a non-null marker and passes it the direction chosen during parsing.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(CellRange5 marker) {
        if (marker == null) {
            throw new ArgumentNullException("");
        }
        marker.awlp(direction);
    }

    public override bool IsRelative {
        get {
            return true;
        }
    }
}
