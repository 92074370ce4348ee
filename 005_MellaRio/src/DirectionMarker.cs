/*
 * Turns a direction keyword into a marker that writes that direction into the shared
 * MarkerOptions. Parse lowercases the whole value before the lookup, so "Vertical:Bottom_To_Top"
 * maps to VerticalToTop; any other text, empty text or null yields null.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.TemplateMarkers;
using System;
using System.Collections.Generic;

[TemplateMarker]
internal class DirectionMarker : TemplateMarker
{
  private static readonly SortedList<string, DataMarkerDirection> directions = new SortedList<string, DataMarkerDirection>(4)
  {
    {
      "vertical",
      DataMarkerDirection.Vertical
    },
    {
      "horizontal",
      DataMarkerDirection.Horizontal
    },
    {
      "horizontal:right_to_left",
      DataMarkerDirection.HorizontalToLeft
    },
    {
      "vertical:bottom_to_top",
      DataMarkerDirection.VerticalToTop
    }
  };
  private DataMarkerDirection direction;

  public override TemplateMarker Parse(string value)
  {
    DirectionMarker marker = (DirectionMarker) null;
    if (value != null && value.Length != 0)
    {
      DataMarkerDirection dataMarkerDirection1;
      if (DirectionMarker.directions.TryGetValue(value.ToLower(), out dataMarkerDirection1))
      {
        // Only the clone receives the direction, so the prototype used for parsing stays
        // unchanged.
        marker = (DirectionMarker) this.MemberwiseClone();
        marker.direction = dataMarkerDirection1;
      }
      return (TemplateMarker) marker;
    }
    return (TemplateMarker) marker;
  }

  /// <summary>
  /// Overwrites any direction set earlier on the same options object.
  /// </summary>
  public override void ApplyOptions(MarkerOptions options)
  {
    if (options == null)
      throw new ArgumentNullException(nameof (options));
    options.Direction = this.direction;
  }

  public override bool IsDirectional() => true;
}
