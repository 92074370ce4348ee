// ShapeBase3: written from its subclasses (this fragment holds no definition of it). The base of the preset shapes
// that build their outline with PathBuilder2 in a ShapeContext (sprᵪ); PresetGeometry's base TextFormatBase is this
// class under another name (src/GlobalUsings.cs). The subclasses come from several versions and
// give the same three steps many names: the preset's kind, its outline, and setting its adjust values to their
// defaults. This base declares every name. Setting the defaults calls every name (a name a subclass does not override
// does nothing); the kind and the outline run the name the subclass overrides. The adjust values are read by name.
using System;
using System.Reflection;
using Spire.Presentation;

internal abstract class ShapeBase3
{
    private static readonly string[] KindNames = { "Kind", "get_ShapeKind", "ShapeType", "PresetType", "GetMode", "GeometryKind", "get_GeometryType" };

    private static readonly string[] PathNames = { "BuildGeometry", "CreateGeometry", "CreatePath", "BuildPath", "BuildShape", "Build", "BuildChevronPath", "CreateShape", "BuildDiagram", "GetCustomGeometry", "__n5feceb66ffc86f38d952786c", "CreateTextFormat" };

    private readonly ShapeContext context;
    private readonly GeometryMath2.GuideBuilder guides = new GeometryMath2.GuideBuilder();

    protected ShapeBase3(ShapeContext context)
    {
        this.context = context;
        SetAdjustments(guides);
        ApplyDefaultAdjustments(guides);
        AddGuides(guides);
        WriteGuides(guides);
        ApplyOptions(guides);
        ApplyLineWidth(guides);
        ApplyDefaults(guides);
        SetDefaultAdjustments(guides);
        SetDefaultAdjustValues(guides);
        ApplyGuides(guides);
        ApplyAdjustments(guides);
        Render(guides);
        DrawDefaultHandles(guides);
        ApplyState(guides);
        ApplySpacing(guides);
        InitAdjustments(guides);
        InitializeAdjustValues(guides);
        __n5feceb66ffc86f38d952786c(guides);
        DefineGuides(guides);
    }

    // ---- the shape's context and adjust values, under the names the subclasses read them by
    internal ShapeContext ᜅ() { return context; }
    internal ShapeContext Context() { return context; }
    internal ShapeContext GetFrame() { return context; }
    internal ShapeContext Host() { return context; }
    internal ShapeContext Owner() { return context; }
    internal ShapeContext GetContext() { return context; }
    internal ShapeContext eqb() { return context; }
    internal ShapeContext Builder { get { return context; } }
    internal ShapeExtent Frame() { return context.ᜂ(); }
    internal GeometryMath2.GuideCollection ᜆ() { return guides; }
    internal GeometryMath2.GuideCollection Adjustments() { return guides; }
    internal GeometryMath2.GuideCollection Guides() { return guides; }
    internal GeometryMath2.GuideCollection GetGuides() { return guides; }
    internal GeometryMath2.GuideCollection GetAdjustValues() { return guides; }
    internal GeometryMath2.GuideCollection enl() { return guides; }

    // ---- the preset's kind
    internal PresetShapeType GetKind()
    {
        object kind = Run(KindNames);
        return kind == null ? default(PresetShapeType) : (PresetShapeType)kind;
    }

    public virtual PresetShapeType Kind() { return default(PresetShapeType); }
    // The presets that name this step ShapeKind override it as a property.
    public virtual PresetShapeType ShapeKind { get { return default(PresetShapeType); } }
    public virtual PresetShapeType ShapeType() { return default(PresetShapeType); }
    public virtual PresetShapeType PresetType() { return default(PresetShapeType); }
    public virtual PresetShapeType GetMode() { return default(PresetShapeType); }
    public virtual PresetShapeType GeometryKind() { return default(PresetShapeType); }
    public virtual PresetShapeType GeometryType { get { return default(PresetShapeType); } }

    // ---- the outline
    internal PathBuilder2 GetPath()
    {
        return (PathBuilder2)Run(PathNames);
    }

    public virtual PathBuilder2 BuildGeometry() { return null; }
    public virtual PathBuilder2 CreateGeometry() { return null; }
    public virtual PathBuilder2 CreatePath() { return null; }
    public virtual PathBuilder2 BuildPath() { return null; }
    public virtual PathBuilder2 BuildShape() { return null; }
    public virtual PathBuilder2 Build() { return null; }
    public virtual PathBuilder2 BuildChevronPath() { return null; }
    public virtual PathBuilder2 CreateShape() { return null; }
    public virtual PathBuilder2 BuildDiagram() { return null; }
    public virtual PathBuilder2 GetCustomGeometry() { return null; }
    public virtual PathBuilder2 __n5feceb66ffc86f38d952786c() { return null; }
    public virtual PathBuilder2 CreateTextFormat() { return null; }

    // ---- the default adjust values
    protected virtual void SetAdjustments(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplyDefaultAdjustments(GeometryMath2.GuideCollection guides) { }
    protected virtual void AddGuides(GeometryMath2.GuideCollection guides) { }
    protected virtual void WriteGuides(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplyOptions(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplyLineWidth(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplyDefaults(GeometryMath2.GuideCollection guides) { }
    protected virtual void SetDefaultAdjustments(GeometryMath2.GuideCollection guides) { }
    protected virtual void SetDefaultAdjustValues(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplyGuides(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplyAdjustments(GeometryMath2.GuideCollection guides) { }
    protected virtual void Render(GeometryMath2.GuideCollection guides) { }
    protected virtual void DrawDefaultHandles(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplyState(GeometryMath2.GuideCollection guides) { }
    protected virtual void ApplySpacing(GeometryMath2.GuideCollection guides) { }
    protected virtual void InitAdjustments(GeometryMath2.GuideBuilder guides) { }
    protected virtual void InitializeAdjustValues(GeometryMath2.GuideBuilder guides) { }
    protected virtual void __n5feceb66ffc86f38d952786c(GeometryMath2.GuideBuilder guides) { }
    protected virtual void DefineGuides(GeometryMath2.GuideBuilder guides) { }

    // Runs the first of the names that this object's class overrides.
    private object Run(string[] names)
    {
        foreach (string name in names)
        {
            MethodInfo method = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
            if (method != null && method.DeclaringType != typeof(ShapeBase3))
            {
                return method.Invoke(this, null);
            }
        }
        return null;
    }
}
