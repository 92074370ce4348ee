partial class Margins
{
    /// <summary>
    /// The four edges are doubles, and the empty constructor leaves each of them at 0.
    /// </summary>
    private double top;
    private double right;
    private double bottom;
    private double left;
    /// <summary>
    /// No values are checked or clamped, so negative or very large margins are stored exactly as
    /// given. Because the accessors are internal, only code in the same assembly can read or change
    /// these values.
    /// </summary>
    public Margins(){}
    [System.Runtime.CompilerServices.SpecialName]internal double get_Top(){return top;}
    [System.Runtime.CompilerServices.SpecialName]internal void set_Top(double value){top = value;}
    [System.Runtime.CompilerServices.SpecialName]internal double get_Right(){return right;}
    [System.Runtime.CompilerServices.SpecialName]internal void set_Right(double value){right = value;}
    [System.Runtime.CompilerServices.SpecialName]internal double get_Bottom(){return bottom;}
    [System.Runtime.CompilerServices.SpecialName]internal void set_Bottom(double value){bottom = value;}
    [System.Runtime.CompilerServices.SpecialName]internal double get_Left(){return left;}
    [System.Runtime.CompilerServices.SpecialName]internal void set_Left(double value){left = value;}
}
