/*
 * Holds an active flag, six long position values and a ShapeRange, all as public mutable fields.
 * One constructor stores numbers as given; the other receives each value as a string and resolves
 * it through ShapeDefinition.ayfu with the same variables and arguments, passing the two range
 * strings and those lookups on to ShapeRange.
 */
using System.Collections;

internal class StreamDescriptor
{
    public bool Active;
    public long Offset;
    public long Length;
    public long Start;
    public long End;
    public long Capacity;
    public long Stride;
    public ShapeRange Range;

    public StreamDescriptor(
      bool active,
      long offset,
      long length,
      long start,
      long end,
      long capacity,
      long stride,
      long rangeFrom,
      long rangeTo)
    {
        this.Active = active;
        this.Offset = offset;
        this.Length = length;
        this.Start = start;
        this.End = end;
        this.Capacity = capacity;
        this.Stride = stride;
        this.Range = new ShapeRange(rangeFrom, rangeTo);
    }

    public StreamDescriptor(
      bool active,
      string offset,
      string length,
      string start,
      string end,
      string capacity,
      string stride,
      string rangeFrom,
      string rangeTo,
      IDictionary variables,
      ArrayList arguments)
    {
        this.Active = active;
        // No resolved value is passed into a later call; each takes only its own string plus the
        // shared variables and arguments.
        this.Offset = ShapeDefinition.ayfu(offset, variables, arguments);
        this.Length = ShapeDefinition.ayfu(length, variables, arguments);
        this.Start = ShapeDefinition.ayfu(start, variables, arguments);
        this.End = ShapeDefinition.ayfu(end, variables, arguments);
        this.Capacity = ShapeDefinition.ayfu(capacity, variables, arguments);
        this.Stride = ShapeDefinition.ayfu(stride, variables, arguments);
        this.Range = new ShapeRange(rangeFrom, rangeTo, variables, arguments);
    }
}
