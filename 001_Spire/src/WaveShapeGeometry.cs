/// <summary>
/// Builds a Wave-kind geometry of two open subpaths with PathFillMode2.None in the frame from
/// eny().adwj(). Each subpath starts at x 0 and continues with the four-argument ahhq, which takes
/// radius and half of eni(). One keyed value sets the thickness: the defaults method stores 60000
/// in the context, and Clone copies a keyed value from this enp() store into the new instance's.
/// </summary>
internal class WaveShapeGeometry : ShapeGeometryBase
{
    public override ShapeKindEnum ShapeKind()
    {
        return ShapeKindEnum.Wave;
    }

    /// <summary>
    /// Clones a new instance
    /// </summary>
    public override CopyableShape Clone()
    {
        int level = 19;
        WaveShapeGeometry result = new WaveShapeGeometry();
        result.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("nGiqG2JQJ9FrHvRTRA6crqeUwh/Ua/zoq7fxkEIoX6jL+9lLsULUYMrLuN5h2nnt", level), this.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("nGiqG2JQJ9FrHvRTRA6crqeUwh/Ua/zoq7fxkEIoX6jL+9lLsULUYMrLuN5h2nnt", level)));
        return result;
    }

    internal override GeometryPath __n5feceb66ffc86f38d952786c()
    {
        int level = 3;
        // The stored value passes through enp with 50000 and 99000 and is then combined with enj()
        // to give thickness. radius is thickness passed with 1 and 2 through enq, and it sets both
        // start heights, through enr(0, radius, 0) for the top and enr(enj(), 0, radius) for the
        // bottom.
        double adjValue = GeometryMath.enp(50000.0, this.enp().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("nIWQkoNDY++YawcdfBJW4m0wLzdvGk6hAX2huWC/0gIIih1T6ODvZiQxTRNW0s7H", level)), 99000.0);
        double thickness = GeometryMath.enq(adjValue, eny().adwj().enj(), 100000);
        double offset = GeometryMath.enr(0.0, thickness, 0.0);
        double radius = GeometryMath.enq(thickness, 1.0, 2.0);
        double topY = GeometryMath.enr(0.0, radius, 0.0);
        double bottomY = GeometryMath.enr(eny().adwj().enj(), 0.0, radius);

        GeometryPath path = new GeometryPath(eny().adwj().eni(), eny().adwj().enj(), PathFillMode2.None, false, true);

        path.ahht();
        path.ahhq(0.0, topY);
        path.ahhq(radius, eny().adwj().eni() / 2.0, 1.08E+7, 2.1599999E+7);
        path.ahht();
        path.ahhq(0.0, bottomY);
        path.ahhq(radius, eny().adwj().eni() / 2.0, 1.08E+7, 2.1599999E+7);

        return path;
    }

    protected override void __n5feceb66ffc86f38d952786c(GeometryMath.GeometryContext context)
    {
        int level = 13;
        context.__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("nIWQkoNDY++YawcdfBJW4m0wLzdvGk6hAX2huWC/0gIIih1T6ODvZiQxTRNW0s7H", level), 60000);
    }
}
