/*
 * Growable array of XlsColorScaleCriterion addressed by position. Reads outside the capacity
 * return null, and writes past the end grow the storage by doubling. Resize only ever shrinks, and
 * OpenGap shifts a block right to leave empty slots.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;

internal class ObjectList
{
	private XlsColorScaleCriterion[] m_colors;
	
	private int m_arCapacity;
	

	public ObjectList() {}

	public ObjectList( int capacity ) 
	{
        if (capacity <= 0)
            throw new ArgumentOutOfRangeException("capacity");

		m_arCapacity = capacity;	
		m_colors = new XlsColorScaleCriterion[m_arCapacity];
	}

	public XlsColorScaleCriterion this[ int index ] 
	{
        get
        {
            // Out-of-range reads, negative ones included, yield null instead of throwing.
            if (index < 0 || index >= m_arCapacity)
                return null;
            else
                return m_colors[index];
        }
        set
        {
            if (m_arCapacity <= index)
                EnsureCapacity(index + 1);

            m_colors[index] = value;
		}
	}

	public void EnsureCapacity( int min ) 
	{
		if ( min > m_arCapacity ) 
		{
			// Doubling with a floor of min: capacity 4 asked for 5 grows to 8, asked for 9 grows
			// to 9; from capacity 0 the result is simply min.
			int newCapacity = m_arCapacity * 2;

			m_arCapacity = (min >= newCapacity) ? min : newCapacity;

			XlsColorScaleCriterion[] newColors = new XlsColorScaleCriterion[m_arCapacity];
			
			if ( m_colors != null )
				m_colors.CopyTo(newColors, 0);

			m_colors = newColors;
		}
	}

	public void Resize( int capacity ) 
	{
        if (capacity < 0)
            throw new ArgumentOutOfRangeException("capacity");

        // Larger values are ignored; shrinking keeps the first capacity items.
        if (capacity < m_arCapacity)
        {
            XlsColorScaleCriterion[] t = new XlsColorScaleCriterion[capacity];
            System.Array.Copy(m_colors, 0, t, 0, capacity);
            m_colors = t;
            m_arCapacity = capacity;
        }
	}

	public void OpenGap( int index, int p_Count, int p_Count2 ) 
	{
		// Moves p_Count2 items from index to index+p_Count, then nulls the p_Count vacated slots.
		System.Array.Copy(m_colors, index, m_colors, index+p_Count, p_Count2);
		
        for(int k = index; k < index + p_Count; ++k ) 
			m_colors[k] = null;
	}

}
