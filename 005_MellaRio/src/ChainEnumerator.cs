/*
 * Walks RecordNode2 nodes starting at the root passed to the constructor, stepping with
 * OrderedTree.Successor after the first MoveNext. Reset clears the current node, so the next
 * MoveNext starts again at the root. Enumeration ends when there is no successor or when bbth() is
 * true.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;

internal class ChainEnumerator : System.Collections.IEnumerator
{
	#region Fields

	private RecordNode2 m_current;
	private RecordNode2 m_root;

	#endregion

    #region IEnumerator Members

    object System.Collections.IEnumerator.Current
    {
        get { return m_current; }
    }

	public RecordNode2 CurrentNode
	{
		get { return m_current; }
	}

	#endregion

	public ChainEnumerator(RecordNode2 root)
	{
        if (root == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("鶍鸣鰉鰥鰠鰯鰪鰩鰠鰅鴡郩銥郌鴡銜銜郬銜銑鶍鶎", 17));

		m_root = root;
	}

	#region IEnumerator Members

	public void  Reset()
	{
			m_current = null;
	}

	public bool  MoveNext()
	{
        if (m_current == null)
        {
            m_current = m_root;
        }
        else
        {
            m_current = OrderedTree.Successor(m_current);
        }

        if (m_current == null)
            return false;

        // A non-null node whose bbth() is true also ends enumeration, yet it still remains in
        // CurrentNode.
        return !m_current.bbth();
	}
	#endregion
}
