/*
 * Holds a shape style's border and decoration settings: colours, dash kind, thickness, a compound
 * fill, two port states, two label blocks, and header and footer modes. Every property except
 * Active reads and writes its field directly, with no checks. A new instance starts solid, black
 * on white, with zero thickness and type defaults elsewhere.
 */
using System.Drawing;

internal class NodeStyle
{
    // Fields
    private ShapeStyle owner;
    /// <summary>
    /// This is the raw flag written through Active, and the getter can report true even when it is
    /// false.
    /// </summary>
    private bool active;
    private CompoundStyle fill;
    private DashCapStyle kind;
    private Color borderColor;
    private Color backColor;
    private ConnectorMode mode;
    private float thickness;
    private BorderState primaryPort;
    private LabelBlock content;
    private ZoomMode header;
    private BorderState secondaryPort;
    private LabelBlock label;
    private ZoomMode footer;

    // Methods
    internal NodeStyle(ShapeStyle owner)
    {
        // Thickness, mode, fill, ports, labels, header and footer keep their type defaults until
        // they are set.
        kind = DashCapStyle.Solid;
        borderColor = Color.Black;
        backColor = Color.White;
        this.owner = owner;
    }

    public bool Active
    {
        get
        {
            // Active returns true when the flag is set, or when Mode still has its default value
            // and ColorHelper.afzt accepts the border colour. A default-mode style can therefore
            // stay active after Active is set to false.
            if (((this.Mode != default(ConnectorMode)) || (!ColorHelper.afzt(this.borderColor))) && (!this.active))
            {
                return false;
            }
            return true;
        }
        set
        {
            this.active = value;
        }
    }

    public CompoundStyle Fill
    {
        get
        {
            return this.fill;
        }
        set
        {
            this.fill = value;
        }
    }

    public Color BorderColor
    {
        get
        {
            return this.borderColor;
        }
        set
        {
            this.borderColor = value;
        }
    }

    public Color BackColor
    {
        get
        {
            return this.backColor;
        }
        set
        {
            this.backColor = value;
        }
    }

    public DashCapStyle Kind
    {
        get
        {
            return this.kind;
        }
        set
        {
            this.kind = value;
        }
    }

    public ConnectorMode Mode
    {
        get
        {
            return this.mode;
        }
        set
        {
            this.mode = value;
        }
    }

    public float Thickness
    {
        get
        {
            return this.thickness;
        }
        set
        {
            this.thickness = value;
        }
    }

    public BorderState PrimaryPort
    {
        get
        {
            return this.primaryPort;
        }
        set
        {
            this.primaryPort = value;
        }
    }

    public LabelBlock Content
    {
        get
        {
            return this.content;
        }
        set
        {
            this.content = value;
        }
    }

    public ZoomMode Header
    {
        get
        {
            return this.header;
        }
        set
        {
            this.header = value;
        }
    }

    public BorderState SecondaryPort
    {
        get
        {
            return this.secondaryPort;
        }
        set
        {
            this.secondaryPort = value;
        }
    }

    public LabelBlock Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }

    public ZoomMode Footer
    {
        get
        {
            return this.footer;
        }
        set
        {
            this.footer = value;
        }
    }
}
