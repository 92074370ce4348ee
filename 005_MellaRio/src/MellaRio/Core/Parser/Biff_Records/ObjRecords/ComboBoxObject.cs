namespace MellaRio.Core.Parser.Biff_Records.ObjRecords
{
	/// <summary>
	/// List Box object.
	/// </summary>
	[System.CLSCompliant(false)]
	internal partial class ComboBoxObject : ObjSubRecord, System.ICloneable
	{
		/// <summary>
		/// Gets or sets the raw binary data of the record.
		/// </summary>
		public byte[] Payload
		{
			get { return m_data; }
			set { m_data = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is locked.
		/// </summary>
		public bool Locked
		{
			get { return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBit(m_data, 10, 3); }
			set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBit(m_data, 10, value, 3); }
		}

		/// <summary>
		/// Gets or sets the number of items in the list.
		/// </summary>
		public int ItemCount
		{
			get { return m_itemCount; }
			set
			{
				if (m_itemCount != value)
				{
					m_itemCount = value;
					if (m_selections != null)
					{
						bool[] oldSelections = m_selections;
						m_selections = new bool[value];
						System.Buffer.BlockCopy(oldSelections, 0, m_selections, 0, System.Math.Min(oldSelections.Length, value));
					}
				}
			}
		}

		/// <summary>
		/// Formula that is used to retrieve the value to display in the data portion of
		/// the combo box.
		/// </summary>
		public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] FormulaTokens
		{
			get { return m_formulaTokens; }
			set { m_formulaTokens = value; }
		}

		/// <summary>
		/// Gets or sets the scroll offset of the list.
		/// </summary>
		public int ScrollOffset
		{
			get { return m_scrollOffset; }
			set { m_scrollOffset = value; }
		}

		/// <summary>
		/// Gets or sets the option flags of the control.
		/// </summary>
		public int Flags
		{
			get { return m_flags; }
			set { m_flags = value; }
		}

		/// <summary>
		/// Gets or sets the selected index value.
		/// </summary>
		/// <value>The selected index value.</value>
		public int SelectedIndex
		{
			get { return m_selectedIndex; }
			set { m_selectedIndex = value; }
		}

		/// <summary>
		/// Gets the combo box data.
		/// </summary>
		/// <value>The combo box data.</value>
		public ComboBoxData ComboData
		{
			get { return m_comboData; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the visible flag is set.
		/// </summary>
		public bool Visible
		{
			get { return (m_flags & 0x01) != 0; }
			set { m_flags = value ? (m_flags | 0x01) : (m_flags & ~0x01); }
		}

		/// <summary>
		/// Gets or sets a value that specifies whether the combo box contains auto filter arrow
		/// </summary>
		public MellaRio.ExcelComboType ComboType
		{
			get
			{
				return Visible ? (MellaRio.ExcelComboType)((m_flags & 0xFF00) >> 8) : MellaRio.ExcelComboType.Regular;
			}
			set
			{
				int type = ((int)value) << 8;
				m_flags &= ~0xFF00;
				m_flags |= type;
				Visible = (value != MellaRio.ExcelComboType.Regular);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is shaded.
		/// </summary>
		public bool Shaded
		{
			get { return (m_flags & 0x08) != 0; }
			set
			{
				if (value)
					m_flags |= 0x08;
				else
					m_flags &= ~0x08;
			}
		}

		/// <summary>
		/// Gets or sets a value showing whether Single or Multi list selection for the list box
		/// </summary>
		public ComboBoxObject.ExcelListSelectionType SelectionType
		{
			get { return (ComboBoxObject.ExcelListSelectionType)((m_flags & 0x0030) >> 4); }
			set
			{
				if (value != SelectionType)
				{
					int type = ((int)value) << 4;
					m_flags &= ~0x0030;
					m_flags |= type;

					switch (value)
					{
						case ExcelListSelectionType.Single:
							m_selections = null;
							break;
						default:
							m_selections = new bool[ItemCount];
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether multiple selection is current.
		/// </summary>
		public bool MultiSelect
		{
			get { return SelectionType != ComboBoxObject.ExcelListSelectionType.Single; }
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="MellaRio.Core.Parser.Biff_Records.ObjRecords.ComboBoxObject"/> class.
		/// </summary>
		public ComboBoxObject()
			: base(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType.ftLbsData)
		{
			m_comboData = new ComboBoxData();
			m_objectType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="MellaRio.Core.Parser.Biff_Records.ObjRecords.ComboBoxObject"/> class.
		/// </summary>
		/// <param name="Type">The type.</param>
		/// <param name="Size">The size.</param>
		/// <param name="Buffer">The buffer.</param>
		public ComboBoxObject(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType Type, ushort Size, byte[] Buffer)
			: base(Type, Size, Buffer)
		{
			m_comboData = new ComboBoxData();
			m_objectType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="MellaRio.Core.Parser.Biff_Records.ObjRecords.ComboBoxObject"/> class.
		/// </summary>
		/// <param name="Type">The type.</param>
		/// <param name="Size">The size.</param>
		/// <param name="Buffer">The buffer.</param>
		/// <param name="ControlType">Type of the control</param>
		public ComboBoxObject(MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjSubRecordType Type, ushort Size, byte[] Buffer, MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType ControlType)
			: base(Type)
		{
			m_comboData = new ComboBoxData();
			m_objectType = MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox;
			UpdateSize(Size);
			m_objectType = ControlType;
			Parse(Buffer);
		}

		/// <summary>
		/// Parses the specified buffer.
		/// </summary>
		/// <param name="Buffer">The buffer.</param>
		protected override void ReadRecordData(byte[] Buffer)
		{
			this.m_data = (byte[])Buffer.Clone();
			int iPos = 0;

			int count = System.BitConverter.ToInt16(Buffer, iPos);
			iPos += 2;

			if (count > 0)
			{
				//DataLinkFmla
				int nSize = System.BitConverter.ToInt16(Buffer, iPos);
				iPos += 2;

				System.Int32 res = System.BitConverter.ToInt32(Buffer, iPos);
				iPos += 4;

				if (nSize < 0 || nSize > Buffer.Length - iPos)
				{
					throw new System.ArgumentOutOfRangeException("Buffer", "Formula size is out of the record range.");
				}

				byte[] tempdata = new byte[nSize];
				System.Buffer.BlockCopy(m_data, iPos, tempdata, 0, nSize);
				m_formulaTokens = MellaRio.Core.Spreadsheet.FormulaUtil.bazx(new ByteArrayDataProvider(tempdata), nSize, MellaRio.ExcelVersion.Version97to2003);

				iPos = count + 2;
			}

			m_itemCount = System.BitConverter.ToInt16(Buffer, iPos);
			iPos += 2;

			m_scrollOffset = System.BitConverter.ToInt16(Buffer, iPos);
			iPos += 2;

			if (iPos >= Buffer.Length)
			{
				m_shortRecord = true;
				return;
			}

			m_flags = System.BitConverter.ToInt16(Buffer, iPos);
			iPos += 2;

			m_selectedIndex = System.BitConverter.ToInt16(Buffer, iPos);
			iPos += 2;

			if (m_objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
			{
				iPos = m_comboData.acud(new ByteArrayDataProvider(Buffer), iPos);
			}

			if (MultiSelect)
			{
				iPos = ReadSelections(Buffer, iPos);
			}
		}

		private int ReadSelections(byte[] buffer, int offset)
		{
			if (m_itemCount < 0)
			{
				throw new System.ArgumentOutOfRangeException("buffer", "Item count cannot be negative.");
			}
			this.m_selections = new bool[m_itemCount];
			for (var i = 0; (i < m_itemCount); i++)
			{
				if (offset >= buffer.Length)
				{
					break;
				}
				this.m_selections[i] = (buffer[offset] != 0);
				offset = (offset + 1);
			}

			return offset;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ComboBoxObject obj = (ComboBoxObject)base.Clone();
			obj.m_data = ArrayCopier.rai(m_data);
			obj.m_formulaTokens = ArrayCopier.rai(m_formulaTokens);
			obj.m_comboData = m_comboData.acub();
			obj.m_selections = ArrayCopier.rai(m_selections);
			return obj;
		}

		/// <summary>
		/// Gets the size of the record stream for serialization.
		/// </summary>
		/// <param name="Version">Destination document's version</param>
		/// <returns></returns>
		public override int GetRecordSize(MellaRio.ExcelVersion Version)
		{
			int size = FormulaSizeHelper.axdu(m_formulaTokens, MellaRio.ExcelVersion.Version97to2003, false);
			if (size % 2 != 0)
			{
				size++;
			}

			if (size > 0)
			{
				size += 8;
			}

			if (!m_shortRecord)
			{
				size += 6;
			}

			size += 8;

			if (m_objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
			{
				size += m_comboData.acuf();
			}

			if (m_selections != null)
			{
				size += m_selections.Length;
			}

			return size;
		}

		/// <summary>
		/// Serializes into an array of bytes.
		/// </summary>
		/// <param name="DataProvider">The data provider.</param>
		/// <param name="Offset">The offset.</param>
		protected override void WriteRecordData(MellaRio.Core.Parser.Biff_Records.DataProvider DataProvider, int Offset)
		{
			byte[] tempbuffer = (m_formulaTokens != null)
				? MellaRio.Core.Spreadsheet.FormulaUtil.bazx(m_formulaTokens, MellaRio.ExcelVersion.Version97to2003)
				: new byte[0];

			int length = tempbuffer.Length;

			int dataLen = (length > 0) ? (length + 2 + 4) : 0;
			bool needPadding = (dataLen % 2 != 0);
			if (needPadding)
			{
				dataLen++;
			}

			//Data length
			DataProvider.WriteInt16(Offset, (short)dataLen);
			Offset += 2;

			if (length > 0)
			{
				//Data length2
				DataProvider.WriteInt16(Offset, (short)length);
				Offset += 2;

				DataProvider.WriteInt32(Offset, 0);
				Offset += 4;

				//Data link formula
				DataProvider.WriteBytes(Offset, tempbuffer);
				Offset += length;

				if (needPadding)
				{
					DataProvider.WriteByte(Offset, 240);
					Offset++;
				}
			}

			DataProvider.WriteInt16(Offset, (short)m_itemCount);
			Offset += 2;
			DataProvider.WriteInt16(Offset, (short)m_scrollOffset);
			Offset += 2;

			if (m_shortRecord)
			{
				return;
			}

			DataProvider.WriteInt16(Offset, (short)m_flags);
			Offset += 2;
			DataProvider.WriteInt16(Offset, (short)m_selectedIndex);
			Offset += 2;

			if (m_objectType == MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType.otComboBox)
			{
				m_comboData.acuc((short)m_itemCount);
				if (ComboType == MellaRio.ExcelComboType.AutoFilter)
				{
					m_comboData.acub((short)2);
				}

				m_comboData.acub(DataProvider, Offset);
			}

			if (m_selections != null)
			{
				Offset = WriteSelections(DataProvider, Offset);
			}
		}

		private int WriteSelections(MellaRio.Core.Parser.Biff_Records.DataProvider DataProvider, int Offset)
		{
			for (int index = 0; (index < m_selections.Length); index++)
			{
				DataProvider.WriteByte(Offset, m_selections[index] ? (byte)0x01 : (byte)0x00);
				++Offset;
			}

			return Offset;
		}

		static ComboBoxObject()
		{
			s_defaultData = new byte[]
			{
			        0x00, 0x00, 8, 0, 4, 0, 1, 0x03, 0x00, 0x00, 2, 0, 20, 0, 0xA2,
			        0x00,
			};
		}

		// Fields
		private static byte[] s_defaultData;
		private byte[] m_data;
		private int m_itemCount;
		private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_formulaTokens;
		private int m_scrollOffset;
		private int m_flags;
		private int m_selectedIndex;
		private ComboBoxData m_comboData;
		internal bool[] m_selections;
		private bool m_shortRecord;
		private MellaRio.Core.Parser.Biff_Records.ObjRecords.TObjType m_objectType;
	}
}
