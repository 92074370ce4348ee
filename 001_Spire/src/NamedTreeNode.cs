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

		public void Order(int value)
		{
			OrderValue = value;
		}

		public NamedTreeNode FirstChild()
		{
			return firstChild;
		}

		public void FirstChild(NamedTreeNode value)
		{
			firstChild = value;
		}

		public NamedTreeNode NextSibling()
		{
			return nextSibling;
		}

		public void NextSibling(NamedTreeNode value)
		{
			nextSibling = value;
		}

		public NamedTreeNode PreviousSibling()
		{
			return previousSibling;
		}

		public void PreviousSibling(NamedTreeNode value)
		{
			previousSibling = value;
		}

		public int Index()
		{
			return IndexValue;
		}

		public void Index(int value)
		{
			IndexValue = value;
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
		public void Name(string value)
		{
			NameValue = value;
		}

		public short Priority()
		{
			return PriorityValue;
		}

		public void Priority(short value)
		{
			PriorityValue = value;
		}

		public short Flags()
		{
			return FlagsValue;
		}

		public void Flags(short value)
		{
			FlagsValue = value;
		}

		/// <summary>Gets or sets the data.</summary>
		/// <value>The data.</value>
		public byte[] Data()
		{
			return DataValue;
		}

		/// <summary>Gets or sets the data.</summary>
		/// <value>The data.</value>
		public void Data(byte[] value)
		{
			DataValue = value;
		}

		public long Offset()
		{
			return OffsetValue;
		}

		public void Offset(long value)
		{
			OffsetValue = value;
		}

		public long Length()
		{
			return LengthValue;
		}

		public void Length(long value)
		{
			LengthValue = value;
		}

		public int Level()
		{
			return LevelValue;
		}

		public void Level(int value)
		{
			LevelValue = value;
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
