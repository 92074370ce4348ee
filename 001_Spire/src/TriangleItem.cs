/// <summary>
/// Holds a triangle as three ListItem references and a PointArray of vertices, attached to a
/// ShapeOwner through the inherited Owner property. Everything is set once in the constructor and
/// only read afterwards.
/// </summary>
internal class TriangleItem : ShapeBase2 {

    #region Fields
    private ListItem first;
    private ListItem second;
    private ListItem third;
    private PointArray vertices;
    #endregion

    #region Properties

    public ListItem First
    {
        get
        {
            return first;
        }
    }

    public ListItem Second
    {
        get
        {
            return second;
        }
    }

    public ListItem Third
    {
        get
        {
            return third;
        }
    }

    public PointArray Vertices
    {
        get
        {
            return vertices;
        }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Owner sits between first and second in the parameter list, and nothing checks that vertices
    /// matches the three items.
    /// </summary>
    public TriangleItem(ListItem first, ShapeOwner owner, ListItem second, ListItem third, PointArray vertices)
    {
        this.first = first;
        Owner = owner;
        this.second = second;
        this.third = third;
        this.vertices = vertices;
    }

    #endregion
}
