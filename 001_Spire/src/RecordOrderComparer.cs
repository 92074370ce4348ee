/*
 * Orders ChartSeries2 objects for non-generic sorts, ascending by __n76a50887d8f1c2e930175542()
 * and then by ofb() when the first values tie.
 */
using System.Collections;

internal class RecordOrderComparer : IComparer
{
     public int Compare(object first, object second)
     {
          // Any argument that is not a ChartSeries2 makes this cast throw InvalidCastException.
          ChartSeries2 left = (ChartSeries2)first;
          ChartSeries2 right = (ChartSeries2)second;

          if (left.__n76a50887d8f1c2e930175542() > right.__n76a50887d8f1c2e930175542())
          {
               return 1;
          }
          // Reached only when left is not greater, so any difference here means left sorts first.
          if (left.__n76a50887d8f1c2e930175542() != right.__n76a50887d8f1c2e930175542())
          {
               return -1;
          }
          if (left.ofb() < right.ofb())
          {
               return -1;
          }
          if (left.ofb() > right.ofb())
          {
               return 1;
          }
          // Both keys are equal, so the two records rank the same.
          return 0;
     }
}
