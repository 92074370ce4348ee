/// <summary>
/// Holds a BorderEdge state and a dirty flag for a drawing shape, and mirrors the state onto a cell
/// when the shape has Data. The public setters all go through ApplyState, which stores the value
/// and then pushes it to the cell returned by ResolveFormula. WriteState changes only the stored
/// field, and ResolveState calls UpdateLayout before returning the field when Data is set.
/// </summary>
internal class StateTracker : DrawingShape
{
    #region Fields

    private BorderEdge m_state;
    private bool m_isDirty;

    #endregion

    #region Constructors

    internal StateTracker( ItemList2 owner ) : base(owner, NodeKind.StateTracker, owner)
    {
        Helper = new AttributeInfo( this );
    }

    #endregion

    #region Properties

    public bool GetIsActive()
    {
        return m_state == BorderEdge.Active;
    }

    /// <summary>
    /// Passing false maps to None, never Mixed, so clearing this flag also discards a Mixed state.
    /// </summary>
    public void SetIsActive( bool value )
    {
        if (value)
        {
            ApplyState( BorderEdge.Active );
            return;
        }
        ApplyState( BorderEdge.None );
    }

    public BorderEdge GetStateValue()
    {
        return m_state;
    }

    public void SetStateValue( BorderEdge value )
    {
        ApplyState( value );
    }

    public BorderEdge ResolveState()
    {
        if (Data != null)
        {
            UpdateLayout();
        }
        return m_state;
    }

    public void ApplyState( BorderEdge value )
    {
        // The field is stored before the null checks, so the value is kept even when there is no
        // Data or no cell to update.
        m_state = value;
        if (Data == null)
            return;

        Cell4 cell = ResolveFormula();
        if (cell == null)
            return;

        if (value == BorderEdge.Active)
        {
            cell.SetChecked( true );
        }
        else if (value == BorderEdge.Mixed)
        {
            // Mixed clears the cell text instead of setting a checked value.
            cell.SetText( "" );
        }
        else
        {
            cell.SetChecked( false );
        }
    }

    /// <summary>
    /// Sets the field without touching the cell, unlike ApplyState.
    /// </summary>
    internal void WriteState( BorderEdge value )
    {
        m_state = value;
    }

    internal BorderEdge ReadState()
    {
        return m_state;
    }

    public bool GetIsDirty()
    {
        return m_isDirty;
    }

    public void SetIsDirty( bool value )
    {
        m_isDirty = value;
    }

    #endregion

    #region Methods

    /// <summary>
    /// The dirty flag and state are copied directly rather than through ApplyState, so no cell is
    /// updated by the copy.
    /// </summary>
    internal void CopyFrom( StateTracker source, RenderState state )
    {
        m_isDirty = source.m_isDirty;
        m_state = source.m_state;
        base.CopyFrom( source, state );
    }

    #endregion
}
