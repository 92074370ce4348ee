#pragma warning disable 1591

internal abstract class NamedTreeNode
	{
		protected string NameValue = "";
		protected short PriorityValue;
		protected short FlagsValue;
		protected int OrderValue = -1;
		protected byte[] DataValue;
		protected long OffsetValue;
		protected long LengthValue;
		protected NamedTreeNode ParentValue;
		protected int IndexValue;
		protected int LevelValue;
		private NamedTreeNode firstChild;
		private NamedTreeNode nextSibling;
		private NamedTreeNode previousSibling;

		public int Order()
		{
			return OrderValue;
		}

		public void Order(int A_0)
		{
			OrderValue = A_0;
		}

		public NamedTreeNode FirstChild()
		{
			return firstChild;
		}

		public void FirstChild(NamedTreeNode A_0)
		{
			firstChild = A_0;
		}

		public NamedTreeNode NextSibling()
		{
			return nextSibling;
		}

		public void NextSibling(NamedTreeNode A_0)
		{
			nextSibling = A_0;
		}

		public NamedTreeNode PreviousSibling()
		{
			return previousSibling;
		}

		public void PreviousSibling(NamedTreeNode A_0)
		{
			previousSibling = A_0;
		}

		public int Index()
		{
			return IndexValue;
		}

		public void Index(int A_0)
		{
			IndexValue = A_0;
		}

		public string Name()
		{
			return NameValue;
		}

		/// <summary> Gets the parent object.</summary>
		/// <value>The parent object.</value>
		public NamedTreeNode Parent()
		{
			return ParentValue;
		}

		/// <summary>Sets the name.</summary>
		/// <value>The name.</value>
		public void Name(string A_0)
		{
			NameValue = A_0;
		}

		public short Priority()
		{
			return PriorityValue;
		}

		public void Priority(short A_0)
		{
			PriorityValue = A_0;
		}

		public short Flags()
		{
			return FlagsValue;
		}

		public void Flags(short A_0)
		{
			FlagsValue = A_0;
		}

		/// <summary>Gets or sets the data.</summary>
		/// <value>The data.</value>
		public byte[] Data()
		{
			return DataValue;
		}

		/// <summary>Gets or sets the data.</summary>
		/// <value>The data.</value>
		public void Data(byte[] A_0)
		{
			DataValue = A_0;
		}

		public long Offset()
		{
			return OffsetValue;
		}

		public void Offset(long A_0)
		{
			OffsetValue = A_0;
		}

		public long Length()
		{
			return LengthValue;
		}

		public void Length(long A_0)
		{
			LengthValue = A_0;
		}

		public int Level()
		{
			return LevelValue;
		}

		public void Level(int A_0)
		{
			LevelValue = A_0;
		}

		public int CompareName(NamedTreeNode A_0)
		{
			// If this object is shorter than the incoming object, we return -1.
			if (NameValue.Length < A_0.NameValue.Length)
				return -1;

			// If this object is longer than the incoming object, we return 1.
			if (NameValue.Length > A_0.NameValue.Length)
				return 1;

			// Otherwise we return the result of a case sensitive string comparison using String.CompareOrdinal
			return string.CompareOrdinal(NameValue, A_0.NameValue);
		}
	}
