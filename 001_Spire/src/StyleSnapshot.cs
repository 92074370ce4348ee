/// <summary>
/// Holds a revision number, an enabled flag that starts true, a title node built from the
/// constructor's name, an owner, and appearance and layout styles. The Appearance and Layout
/// setters do nothing when given the reference already held, keep null as null, and otherwise store
/// a Clone of the value. Title has no setter and is fixed at construction. Clone goes through the
/// private copy constructor, which copies the revision and flag, duplicates the title with
/// Duplicate, assigns Owner without cloning, and clones appearance and layout again through their
/// setters.
/// </summary>
internal sealed class StyleSnapshot : CloneableNode
{
    private uint revision;
    private readonly NamedNode title;
    private OwnerInfo owner;
    private AppearanceStyle appearance;
    private LayoutInfo2 layout;

    public uint Revision
    {
        get
        {
            return this.revision;
        }
        set
        {
            this.revision = value;
        }
    }

    public bool IsEnabled
    {
        get
        {
            return this.isEnabled;
        }
        set
        {
            this.isEnabled = value;
        }
    }

    public NamedNode Title
    {
        get
        {
            return this.title;
        }
    }

    public OwnerInfo Owner
    {
        get
        {
            return this.owner;
        }
        set
        {
            this.owner = value;
        }
    }

    public AppearanceStyle Appearance
    {
        get
        {
            return this.appearance;
        }
        set
        {
            if (!object.ReferenceEquals(this.appearance, value))
            {
                this.appearance = value != null ? value.Clone() : null;
            }
        }
    }

    public LayoutInfo2 Layout
    {
        get
        {
            return this.layout;
        }
        set
        {
            if (!object.ReferenceEquals(this.layout, value))
            {
                this.layout = value != null ? value.Clone() : null;
            }
        }
    }

    private bool isEnabled = true;

    public StyleSnapshot(string name)
    {
        title = new NamedNode(name);
    }

    public override CloneableNode Clone()
    {
        return new StyleSnapshot(this);
    }

    private StyleSnapshot(StyleSnapshot context)
    {
        Revision = context.Revision;
        IsEnabled = context.IsEnabled;
        title = context.title.Duplicate();
        Owner = context.Owner;
        Appearance = context.Appearance;
        Layout = context.Layout;
    }
}
