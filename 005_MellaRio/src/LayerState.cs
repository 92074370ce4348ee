/*
 * Holds a layer's visible, locked and level settings: locking resets the level to 0, and setting a
 * level of 1 to 3 clears the lock.
 */
#pragma warning disable
internal class LayerState
{
	private bool m_visible = true;
	private bool m_locked;
	private int m_level;

	public LayerState()
	{
	}
	// CopyFrom
	internal void CopyFrom(LayerState source)
	{
		m_visible = source.m_visible;
		m_locked = source.m_locked;
		m_level = source.m_level;
	}
	// Visible
	public bool Visible
	{
		get
		{
			return m_visible;
		}
		set
		{
			m_visible = value;
		}
	}
	// Locked
	public bool Locked
	{
		get
		{
			return m_locked;
		}
		set
		{
			m_locked = value;
			if (value)
				m_level = 0;
		}
	}
	// Level
	public int Level
	{
		get
		{
			return m_level;
		}
		set
		{
			// Valid levels are 0 to 3, and setting level 0 leaves Locked as it was.
			if (value < 0 || value > 3)
				throw new FormulaException(ErrorCode3.OutOfRange, "Level is out of range.");
			if (value >= 1)
				Locked = false;
			m_level = value;
		}
	}
}
#pragma warning restore
