/// <summary>
/// Computes the circle through the first three points of a PointArray, using the determinant form
/// of the circumcentre equations. It keeps the radius squared, so no square root is taken. For
/// (0,0), (2,0) and (0,2), the determinant is 4, numeratorX is 8 and numeratorY is -8, so the
/// centre is (1,1) and RadiusSquared is 2. Collinear points make the determinant 0, and the
/// divisions then yield infinities or NaN instead of throwing.
/// </summary>
internal sealed class Circumcircle {

    #region Fields
    private double centerX;
    private double centerY;
    private double radiusSquared;
    #endregion


    #region Properties

    public double CenterX
    {
        get
        {
            return this.centerX;
        }
    }

    public double CenterY
    {
        get
        {
            return this.centerY;
        }
    }

    public double RadiusSquared
    {
        get
        {
            return this.radiusSquared;
        }
    }

    #endregion

    #region Constructors

    public Circumcircle(PointArray points)
    {
        double x1 = points.Points[0].X;
        double y1 = points.Points[0].Y;
        double x2 = points.Points[1].X;
        double y2 = points.Points[1].Y;
        double x3 = points.Points[2].X;
        double y3 = points.Points[2].Y;
        double squared1 = x1 * x1 + y1 * y1;
        double squared2 = x2 * x2 + y2 * y2;
        double squared3 = x3 * x3 + y3 * y3;
        double determinant = x1 * (y2 - y3) - y1 * (x2 - x3) + (x2 * y3 - y2 * x3);
        double numeratorX = squared1 * (y2 - y3) - y1 * (squared2 - squared3) + (squared2 * y3 - y2 * squared3);
        double numeratorY = squared1 * (x2 - x3) - x1 * (squared2 - squared3) + (squared2 * x3 - x2 * squared3);
        this.centerX = numeratorX / (2 * determinant);
        this.centerY = - numeratorY / (2 * determinant);
        double dx = CenterX - x1;
        double dy = CenterY - y1;
        this.radiusSquared = dx * dx + dy * dy;
    }
    #endregion
}
