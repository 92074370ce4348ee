/*
 * Holds four integer edge distances as plain mutable values, with no checks on any of them.
 */
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet;

internal class Margins
{
    private int left;
    private int top;
    private int right;
    private int bottom;

    /// <summary>
    /// All four sides keep their default value of zero.
    /// </summary>
    public Margins()
    {
    }

    /// <summary>
    /// Arguments are stored exactly as given, so negative values are kept unchanged.
    /// </summary>
    public Margins(int left, int top, int right, int bottom)
    {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public int Left
    {
        get
        {
            return this.left;
        }
        set
        {
            this.left = value;
        }
    }

    public int Top
    {
        get
        {
            return this.top;
        }
        set
        {
            this.top = value;
        }
    }

    public int Right
    {
        get
        {
            return this.right;
        }
        set
        {
            this.right = value;
        }
    }

    public int Bottom
    {
        get
        {
            return this.bottom;
        }
        set
        {
            this.bottom = value;
        }
    }
}
