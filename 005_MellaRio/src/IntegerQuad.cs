/// <summary>
/// Holds four integers with plain get and set access and no checks, so any int, negative or zero
/// included, is accepted. The copy constructor reads all four fields of the source, so the copy
/// changes independently afterwards, and a null source throws NullReferenceException when its
/// fields are read.
/// </summary>
internal class IntegerQuad
{
    private int m_first;
    private int m_second;
    private int m_third;
    private int m_fourth;

    internal IntegerQuad(IntegerQuad source)
    {
        this.m_first = source.m_first;
        this.m_second = source.m_second;
        this.m_third = source.m_third;
        this.m_fourth = source.m_fourth;
    }

    public IntegerQuad(int first, int second, int third, int fourth)
    {
        this.m_first = first;
        this.m_second = second;
        this.m_third = third;
        this.m_fourth = fourth;
    }

    public int First
    {
        get
        {
            return this.m_first;
        }
        set
        {
            this.m_first = value;
        }
    }

    public int Second
    {
        get
        {
            return this.m_second;
        }
        set
        {
            this.m_second = value;
        }
    }

    public int Third
    {
        get
        {
            return this.m_third;
        }
        set
        {
            this.m_third = value;
        }
    }

    public int Fourth
    {
        get
        {
            return this.m_fourth;
        }
        set
        {
            this.m_fourth = value;
        }
    }
}
