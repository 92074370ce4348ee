/// <summary>
/// Holds the effect and shape option objects for a transition, both built from the given chart
/// element and initialized from defaults fetched from that element's owner, with the shape options
/// set up first. The internal properties can replace either object, so the read methods and the
/// interface's GetEffectOptions, which forwards to ReadEffectOptions, return whatever was last
/// assigned.
/// </summary>
internal class TransitionSettings : ITransitionOptions
{
    private ShapeOptionsData _shapeOptions;
    private EffectOptionsData _effectOptions;

    internal TransitionSettings(ChartElement element)
    {
        this._effectOptions = new EffectOptionsData(element);
        this._shapeOptions = new ShapeOptionsData(element);
        this._shapeOptions.Initialize(element.GetOwner(false).GetDefault(55));
        this._effectOptions.Initialize(element.GetOwner(false).GetDefault(40));
    }

    internal EffectOptionsData EffectOptions
    {
        get
        {
            return _effectOptions;
        }
        set
        {
            _effectOptions = value;
        }
    }

    public ITransitionEffect ReadEffectOptions()
    {
        return _effectOptions;
    }

    ITransitionEffect ITransitionOptions.GetEffectOptions()
    {
        return this.ReadEffectOptions();
    }

    internal ShapeOptionsData ShapeOptions
    {
        get
        {
            return _shapeOptions;
        }
        set
        {
            _shapeOptions = value;
        }
    }

    public IShapeOptions ReadShapeOptions()
    {
        return _shapeOptions;
    }
}
