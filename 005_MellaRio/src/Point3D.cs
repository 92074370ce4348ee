/// <summary>
/// Holds three integer coordinates, which CopyFrom copies field by field.
/// </summary>
internal class Point3D
{
      internal void CopyFrom(Point3D source)
      {
        this.X = source.X;
        this.Y = source.Y;
        this.Z = source.Z;
      }
      internal int X;
  internal int Y;
  internal int Z;
}
