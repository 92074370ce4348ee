/// <summary>
/// Exposes six integer-backed style settings of a drawing shape as enum-typed accessors over the
/// property table reached through Commands(). Each getter reads one numeric key and casts the
/// result to its enum, and each setter writes the enum as PropertyKind.Integer under the same key.
/// The getter and setter of a pair must name the same key, or a written value will not be read
/// back.
/// </summary>
internal class StyleProperties2 : DrawingShape
{
    #region Constructors

    internal StyleProperties2( ItemList2 owner ) : base(owner, NodeKind.StyleProperties, owner)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// No fields are declared here because every setting lives in the property table, so the base
    /// copy is all that is needed.
    /// </summary>
    internal void CopyFrom( StyleProperties2 source, RenderState state )
    {
        base.CopyFrom( source, state );
    }

    #endregion

    #region Properties

    public DataFormatKind GetPrimaryFlag()
    {
        // The raw integer is cast without a range check, so any stored number becomes a
        // DataFormatKind, including one with no named member.
        return (DataFormatKind)Commands().GetPropertyTable().GetValue( 464, 0 );
    }

    public void SetPrimaryFlag( DataFormatKind value )
    {
        Commands().GetPropertyTable().SetValue( 464, PropertyKind.Integer, (int)value );
    }

    /// <summary>
    /// The Alignment2 and Rotation2 getters pass 1 as the second argument, while the two
    /// DataFormatKind getters pass 0.
    /// </summary>
    public Alignment2 GetPrimaryCount()
    {
        return (Alignment2)Commands().GetPropertyTable().GetValue( 466, 1 );
    }

    public void SetPrimaryCount( Alignment2 value )
    {
        Commands().GetPropertyTable().SetValue( 466, PropertyKind.Integer, (int)value );
    }

    public Rotation2 GetSecondaryCount()
    {
        return (Rotation2)Commands().GetPropertyTable().GetValue( 467, 1 );
    }

    public void SetSecondaryCount( Rotation2 value )
    {
        Commands().GetPropertyTable().SetValue( 467, PropertyKind.Integer, (int)value );
    }

    public DataFormatKind GetSecondaryFlag()
    {
        return (DataFormatKind)Commands().GetPropertyTable().GetValue( 465, 0 );
    }

    public void SetSecondaryFlag( DataFormatKind value )
    {
        Commands().GetPropertyTable().SetValue( 465, PropertyKind.Integer, (int)value );
    }

    public Alignment2 GetTertiaryCount()
    {
        return (Alignment2)Commands().GetPropertyTable().GetValue( 468, 1 );
    }

    public void SetTertiaryCount( Alignment2 value )
    {
        Commands().GetPropertyTable().SetValue( 468, PropertyKind.Integer, (int)value );
    }

    /// <summary>
    /// Key 469 holds a Rotation2 despite the Flag name, and keys do not follow name order, for
    /// example SecondaryFlag is 465 while PrimaryCount is 466.
    /// </summary>
    public Rotation2 GetTertiaryFlag()
    {
        return (Rotation2)Commands().GetPropertyTable().GetValue( 469, 1 );
    }

    public void SetTertiaryFlag( Rotation2 value )
    {
        Commands().GetPropertyTable().SetValue( 469, PropertyKind.Integer, (int)value );
    }

    #endregion
}
