internal class CellBinding
{
    #region Methods

    /// <summary>
    /// Clears the value, the texts and the state.
    /// </summary>
    internal void Reset()
    {
        m_state = ValueKind4.Empty;
        m_value = null;
        m_title = null;
        m_formula = null;
        m_note = null;
    }

    /// <summary>
    /// Sets the state and the value.
    /// </summary>
    /// <param name="state">The kind of the value.</param>
    /// <param name="value">The value.</param>
    internal void Assign(ValueKind4 state, object value)
    {
        m_state = state;
        m_value = value;
    }

    internal void SetTitle(string title)
    {
        m_title = title;
    }

    internal void SetFormula(string formula)
    {
        m_formula = formula;
    }

    internal void SetNote(string note)
    {
        m_note = note;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the value.
    /// </summary>
    /// <value>The value.</value>
    public object Value
    {
        get { return m_value; }
    }

    /// <summary>
    /// Gets the kind of the value.
    /// </summary>
    public ValueKind4 State
    {
        get { return m_state; }
    }

    /// <summary>
    /// Gets the title.
    /// </summary>
    /// <value>The title.</value>
    public string Title
    {
        get { return m_title; }
    }

    /// <summary>
    /// Gets the formula.
    /// </summary>
    /// <value>The formula.</value>
    public string Formula
    {
        get { return m_formula; }
    }

    /// <summary>
    /// Gets the note.
    /// </summary>
    public string Note
    {
        get { return m_note; }
    }

    #endregion

    #region Fields

    private object m_value;
    private string m_title;
    private string m_formula;
    private string m_note;
    private ValueKind4 m_state;

    #endregion
}
