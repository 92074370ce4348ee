/*
 * Holds a formula array constant as a jagged grid of operands, where the outer array holds rows
 * and each inner array holds that row's cells. It reports itself as an Array node and Array
 * resolve mode. Single-value use takes the top-left cell. Indexed lookup is bounds-checked and
 * falls back to ElementConstants.rtb. The grid is written as brace-delimited text whose separators
 * depend on the context, and two grids compare equal when they match row by row.
 */
using System;
using System.Text;

internal class ArrayValue : FormulaToken2
{
    private Operand[][] m_rows;

    public ArrayValue(Operand[][] A_0)
    {
        m_rows = A_0;
    }

    public Operand[][] Rows
    {
        get { return m_rows; }
    }

    public override NodeKind GetKind()
    {
        return NodeKind.Array;
    }

    public override object GetObject()
    {
        return m_rows;
    }

    public override ResolveMode GetKind(EvalContext A_0)
    {
        return ResolveMode.Array;
    }

    public override byte __n5feceb66ffc86f38d952786c()
    {
        return 32;
    }

    public override Operand __nef2d127de37b942baad06145(EvalContext A_0)
    {
        return m_rows[0][0];
    }

    public override Expression __n5feceb66ffc86f38d952786c(EvalContext A_0, ResolveMode A_1)
    {
        return new ArrayRange(m_rows);
    }

    /// <summary>
    /// Returns ElementConstants.rtb instead of throwing when the row index is past the last row,
    /// the row is null or the column index is past that row's length.
    /// </summary>
    public override Operand __n5feceb66ffc86f38d952786c(int A_0, int A_1, EvalContext A_2)
    {
        if (A_0 < m_rows.Length && m_rows[A_0] != null && A_1 < m_rows[A_0].Length)
        {
            return m_rows[A_0][A_1];
        }

        return ElementConstants.rtb;
    }

    /// <summary>
    /// Default output looks like {1,2;3,4}, and an OpenFormula context gives {1;2|3;4}.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(StringBuilder A_0, EvalContext A_1)
    {
        A_0.Append('{');
        if (m_rows != null)
        {
            char rowSeparator = ';';
            char columnSeparator = ',';
            if (A_1 != null && A_1.fow() == ElementKind.OpenFormula)
            {
                rowSeparator = '|';
                columnSeparator = ';';
            }

            foreach (Operand[] row in m_rows)
            {
                if (row != null)
                {
                    foreach (Operand item in row)
                    {
                        if (item != null)
                        {
                            item.__n4ec9599fc203d176a301536c(A_0, A_1);
                        }

                        // A separator follows every cell, including null ones, so that positions
                        // are kept.
                        A_0.Append(columnSeparator);
                    }

                    // Shortening the builder by one removes the trailing column separator, so a
                    // row of 1 and 2 becomes "1,2" rather than "1,2,".
                    A_0.Length = A_0.Length - 1;
                }

                A_0.Append(rowSeparator);
            }

            // Removes the last row separator in the same way.
            A_0.Length = A_0.Length - 1;
        }

        A_0.Append('}');
    }

    /// <summary>
    /// Null and empty grids count as equal to each other. Otherwise both grids need the same row
    /// count, and each pair of rows must pass EvalUtil.arhm.
    /// </summary>
    public override bool __n5feceb66ffc86f38d952786c(Operand A_0)
    {
        if (A_0.__nf5ca38f748a1d6eaf726b8a4() != NodeKind.Array)
        {
            return false;
        }

        // The cast depends on the Array kind check above.
        ArrayValue other = (ArrayValue)(object)A_0;
        if (m_rows == null || m_rows.Length < 1)
        {
            return other.m_rows == null || other.m_rows.Length <= 0;
        }

        if (other.m_rows == null || other.m_rows.Length < 1)
        {
            return false;
        }

        if (m_rows.Length != other.m_rows.Length)
        {
            return false;
        }

        for (int i = 0; i < m_rows.Length; i++)
        {
            if (!EvalUtil.arhm(m_rows[i], other.m_rows[i]))
            {
                return false;
            }
        }

        return true;
    }
}
