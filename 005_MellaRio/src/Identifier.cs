/// <summary>
/// Stores a column index and a flag that never change after construction, and formats them as text;
/// the shorter constructors pass 0 and false through to the two-argument one.
/// </summary>
internal class Identifier
{
		private readonly bool absoluteColumnReference;

    private readonly int dataColumnIndex;

    internal Identifier()
        : this(0, false)
    {
    }

    internal Identifier(int columnIndex)
        : this(columnIndex, false)
    {
    }

    internal Identifier(int columnIndex, bool columnSetByFormula)
    {
        this.dataColumnIndex = columnIndex;
        this.absoluteColumnReference = columnSetByFormula;
    }

    [System.Runtime.CompilerServices.SpecialName]
		internal bool IsVerbatim()
		{
			return absoluteColumnReference;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal int GetIndex()
		{
			return dataColumnIndex;
		}
		
		public override string ToString()
		{
        // The flag only adds a leading "@": index 3 with the flag set gives "@3", and without it
        // gives "3".
        return string.Format("{0}{1}", (object) (this.IsVerbatim() ? "@" : ""), (object) this.GetIndex());
		}
}
