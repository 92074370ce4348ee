internal partial class FontSelection : FontBase {
    #region Constructors (1) 

    internal FontSelection (string name, int size, System.Drawing.FontStyle style, bool flag)
        : base (flag)
    {
        anlp = true;
        tcn = new FontDescriptor(name, size, style, true, (FontDescriptor)null);
        __n4b227777d4dd1fc61c6f884f();
    }

    #endregion

    #region Members (5) 

    internal void SetFont (string name, int size, System.Drawing.FontStyle style)
    {
        // Only stores the request and clears anlp, so IsReady reports false until ResolveFont
        // handles it.
        anlq = true;
        anlp = false;
        anlr = name;
        anls = size;
        anlt = style;
    }

    protected override bool IsReady {
        get {
            return anlp;
        }
    }

    protected override void OnUpdate() {
    }

    protected override void ResolveFont() {
        // No pending name means nothing to resolve, so the selection counts as ready.
        if (anlr == null){
            anlp = true;
            return ;
        }
        // If tcn has the requested name and style and also the size, it serves as is and the
        // selection is ready; otherwise a tco with matching name and style is kept at the same
        // size, or rebuilt on its own jql() for a new size.
        if (tcn.jqi(anlr, anlt)){
            if (tcn.jqi() == anls){
                anlp = true;
                return ;
            }
            if (tco != null && tco.jqi(anlr, anlt)){
                if (tco.jqi() == anls){
                    return ;
                }
                if (tco.jql() != null){
                    tco = new FontDescriptor(anlr, anls, anlt, tco.jql());
                    tcr();
                    return ;
                }
            }
        }
        // Any other request builds tco on tcn.jql() and then calls tcr().
        tco = new FontDescriptor(anlr, anls, anlt, tcn.jql());
        tcr();
    }

    public override double __n4e07408562bedb8b60ce05c1() {
        return anlu;
    }

    #endregion

    #region Others (1) 

    public void SetSize (double size)
    {
        anlu = size;
    }

    #endregion
}
