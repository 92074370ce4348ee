/// <summary>
/// Keeps per-slide rendering state: the active slide, a table of BitmapImage objects keyed by shape
/// name, and timing and output settings copied from a RenderState2 when it is constructed. GetShape
/// and SetShape read and write that table by name, FindShapeName searches it by image identity, and
/// the remaining methods expose or replace single settings.
/// </summary>
sealed class SlideTransitionState {
    private EffectOptions2 timer;
    /// <summary>
    /// The constructor replaces this with shapeTable, so the table is shared with the caller and
    /// entries added through SetShape are visible to it.
    /// </summary>
    private System.Collections.Hashtable shapes = new System.Collections.Hashtable();
    private bool enabled;
    private Spire.Presentation.ActiveSlide slide;
    /// <summary>
    /// These initial values never survive, because the only constructor overwrites duration,
    /// quality and scale from the state.
    /// </summary>
    private float duration = System.Single.PositiveInfinity;
    private int quality = 85;
    private float scale = System.Single.PositiveInfinity;
    private ShapeFill handler;
    private bool reversed;
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public Spire.Presentation.ActiveSlide Slide() {
        return slide;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public ShapeFill Handler() {
        return handler;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public void SetHandler(ShapeFill value) {
        handler = value;
    }
    public BitmapImage GetShape(System.String name) {
        // Returns null when name has no entry, because the Hashtable indexer gives null for a
        // missing key; a stored value that is not a BitmapImage throws InvalidCastException.
        return (BitmapImage)shapes[name];
    }
    public void SetShape(System.String name, BitmapImage image) {
        shapes[name] = image;
    }
    /// <summary>
    /// Compares each entry's tlo() result with image by reference and returns the first matching
    /// key in Hashtable enumeration order, or null when none match.
    /// </summary>
    public System.String FindShapeName(System.Drawing.Image image) {
        foreach (System.Collections.DictionaryEntry entry in shapes) {
            if ((object)((BitmapImage)entry.Value).tlo() == (object)image) {
                return (System.String)entry.Key;
            }
        }
        return null;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public System.Boolean Enabled() {
        return enabled;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public void SetEnabled(System.Boolean value) {
        enabled = value;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public System.Boolean Reversed() {
        return reversed;
    }
    public SlideTransitionState(Spire.Presentation.ActiveSlide activeSlide, System.Collections.Hashtable shapeTable, RenderState2 state) {
        slide = activeSlide;
        shapes = shapeTable;
        enabled = state.mhf;
        timer = state.mhi;
        duration = state.mhh;
        reversed = state.mhg;
        quality = state.mhj;
        scale = state.mhk;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public EffectOptions2 Timer() {
        return timer;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public System.Single Duration() {
        return duration;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public System.Int32 Quality() {
        return quality;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public void SetQuality(System.Int32 value) {
        quality = value;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public System.Single Scale() {
        return scale;
    }
    [System.Runtime.CompilerServices.SpecialNameAttribute]
    public void SetScale(System.Single value) {
        scale = value;
    }
}
