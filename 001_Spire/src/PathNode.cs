/*
 * Holds one 2D coordinate in double precision and, built once in the constructor from the same
 * values, as a Point2D2 and a single-precision PointF, along with a default Transform and
 * NodeStyle, an optional child-node array and one boolean flag. Setters exist only for the
 * children and the flag, so the coordinate forms cannot drift apart.
 */
using System.Drawing;

internal sealed class PathNode
{
    private double m_x;
    private double m_y;

    private Transform m_pixel;
    private PointF m_point;
    private Point2D2 m_vec;

    private PathNode[] m_subpath;
    private bool m_isCurved;
    private NodeStyle m_ptType;

    public double GetX()
    {
        return m_x;
    }

    public double GetY()
    {
        return m_y;
    }

    public Point2D2 GetPoint()
    {
        return m_vec;
    }

    public PointF GetLocation()
    {
        return m_point;
    }

    public Transform GetTransform()
    {
        return m_pixel;
    }

    public NodeStyle GetStyle()
    {
        return m_ptType;
    }

    public PathNode(double x, double y)
    {
        m_x = x;
        m_y = y;

        m_vec = new Point2D2(x, y);

        // The float cast can round, so GetLocation may differ slightly from GetX and GetY.
        m_point = new PointF((float)x, (float)y);
        m_pixel = new Transform();

        m_subpath = null;
        m_isCurved = false;
        m_ptType = new NodeStyle();
    }


    /// <summary>
    /// Copies only the coordinates: children, flag, transform and style start fresh.
    /// </summary>
    public PathNode(PathNode pt) 
        : this(pt.GetX(), pt.GetY())
    {
    }


    /// <summary>
    /// Both axis differences must pass MathUtil.IsZero with tolerance 0.00001.
    /// </summary>
    public bool IsNear(PathNode pt)
    {
        return MathUtil.IsZero(GetX() - pt.GetX(), (float)0.00001)
            && MathUtil.IsZero(GetY() - pt.GetY(), (float)0.00001);
    }

    internal PathNode[] GetChildren()
    {
        return m_subpath;
    }

    internal void SetChildren(PathNode[] value)
    {
        m_subpath = value;
    }

    /// <summary>
    /// Returns the flag stored by SetVisible, false until set.
    /// </summary>
    internal bool GetVisible()
    {
        return m_isCurved;
    }

    internal void SetVisible(bool value)
    {
        m_isCurved = value;
    }
}
