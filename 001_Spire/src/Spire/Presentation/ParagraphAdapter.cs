/*
 * Exposes settings stored in an ExtendedRecord that hangs off a shape through a ChildListRecord
 * and a MotionEffect, with the route depending on whether the shape is a PictureFill2 or a
 * GroupShape2. Getters return a fixed default when the record is missing. Only the Level setter
 * creates the record, through GetOrCreateRecord, so the other setters do nothing while no record
 * exists. Setting Level to -1 removes the record and prunes emptied containers.
 */
namespace Spire.Presentation
{
	internal class ParagraphAdapter
	{
		private ShapeRenderer shape;

		private ParagraphAdapter()
		{
		}

		internal ParagraphAdapter(ShapeRenderer shape)
		{
			this.shape = shape;
		}

		/// <summary>
		/// Any exception along the lookup chain is logged and turned into null, so callers see the
		/// same defaults as for a shape of another type.
		/// </summary>
		private ExtendedRecord GetRecord()
		{
			try
			{
				if (shape is PictureFill2)
				{
					return shape.GetParentGroup().GetFonts().FindFirstOfTypeA().Path();
				}
				if (shape is GroupShape2)
				{
					return ((GroupShape2)shape).GetDocument().GetFirstGeometry().FindFirstOfTypeA().Path();
				}
			}
			catch (System.Exception ex)
			{
				GraphicsUtils.LogException(ex);
			}
			return null;
		}

		/// <summary>
		/// Creates each missing level in turn: list, then effect, then record. It copies kqx from
		/// the parent's bxg() into the new list's, then the list's kqx into the effect's Owner and
		/// the record's Owner. It returns null when the shape is neither supported type.
		/// </summary>
		private ExtendedRecord GetOrCreateRecord()
		{
			ChildListRecord list = null;
			MotionEffect effect = null;
			ExtendedRecord record = null;
			if (shape is PictureFill2)
			{
				SlideTiming timing = shape.GetParentGroup();
				list = timing.GetFonts();
				if (list == null)
				{
					list = new ChildListRecord();
					list.bxg().krc(true);
					list.bxg().__n4e07408562bedb8b60ce05c1(15);
					list.bxg().kqx = timing.bxg().kqx;
					timing.GetItems().Add(list);
				}
			}
			else
			{
				if (shape is GroupShape2)
				{
					ShapeContainer container = ((GroupShape2)shape).GetDocument();
					list = container.GetFirstGeometry();
					if (list == null)
					{
						list = new ChildListRecord();
						list.bxg().krc(true);
						list.bxg().__n4e07408562bedb8b60ce05c1(15);
						list.bxg().kqx = container.bxg().kqx;
						container.GetItems().Add(list);
					}
				}
			}
			if (list != null)
			{
				effect = list.FindFirstOfTypeA();
				if (effect == null)
				{
					effect = new MotionEffect();
					effect.__n4e07408562bedb8b60ce05c1((short)15);
					effect.Owner = list.bxg().kqx;
					list.Children().Add(effect);
				}
				record = effect.Path();
				if (record == null)
				{
					record = new ExtendedRecord();
					((BinaryRecord)record).__n4e07408562bedb8b60ce05c1((short)1);
					record.Owner = effect.Owner;
					effect.bfk.Add(record);
					record.__n4e07408562bedb8b60ce05c1((byte)0);
					// ByteA starts at 1, the same value Alignment and Justification report when no
					// record exists.
					record.ByteA = 1;
					record.__n5feceb66ffc86f38d952786c(0);
					record.__n5feceb66ffc86f38d952786c(117440512u);
					record.SecondValue = 17408u;
					record.ByteF = 0;
					record.__n5feceb66ffc86f38d952786c((ushort)1);
					record.__n4e07408562bedb8b60ce05c1(0u);
					record.__n5feceb66ffc86f38d952786c((byte)0);
					record.ByteG = 10;
					record.ByteH = 48;
				}
			}
			return record;
		}

		/// <summary>
		/// Removes the record, then the effect only if it holds no other records, then the list
		/// only if it has no children left, so unrelated children survive.
		/// </summary>
		private void RemoveRecord()
		{
			ChildListRecord list = null;
			if (shape is PictureFill2)
			{
				list = shape.GetParentGroup().GetFonts();
			}
			else
			{
				if (shape is GroupShape2)
				{
					list = ((GroupShape2)shape).GetDocument().GetFirstGeometry();
				}
			}
			if (list == null)
			{
				return;
			}
			MotionEffect effect = list.FindFirstOfTypeA();
			if (effect != null)
			{
				ExtendedRecord record = effect.Path();
				if (record != null)
				{
					effect.bfk.Remove(record);
				}
				if (effect.bfk.Count == 0)
				{
					list.Children().Remove(effect);
				}
			}
			if (list.Children().Count == 0)
			{
				if (shape is PictureFill2)
				{
					shape.GetParentGroup().GetItems().Remove(list);
				}
				else
				{
					((GroupShape2)shape).GetDocument().GetItems().Remove(list);
				}
			}
		}

		public LevelCode Level
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					// Level is split across two bytes in base 100: for 305, ByteB holds 3 and
					// ByteC holds 5, and reading gives 3 * 100 + 5 = 305; values above 25599 do
					// not fit since each part is cast to byte.
					return (LevelCode)(record.ByteB * 100 + record.ByteC);
				}
				return (LevelCode)(-1);
			}
			set
			{
				if (value == (LevelCode)(-1))
				{
					RemoveRecord();
				}
				else
				{
					ExtendedRecord record = GetOrCreateRecord();
					record.ByteB = (byte)((int)value / 100);
					record.ByteC = (byte)((int)value % 100);
				}
			}
		}

		public int Depth
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					return record.ShortValue;
				}
				return 0;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				// The cast to short picks which overload is called; Spacing, Duration and
				// Direction rely on their own casts the same way, so changing a cast changes the
				// call.
				record.__n5feceb66ffc86f38d952786c((short)value);
			}
		}

		public int Spacing
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					return record.UnsignedShortValue;
				}
				return 1;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				record.__n5feceb66ffc86f38d952786c((ushort)value);
			}
		}

		public double Duration
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return 0.0;
				}
				// Stored in thousandths: 1.5 is written as 1500 and read back as 1.5; the setter's
				// cast truncates, so 0.0019 becomes 1.
				return record.SignedValue / 1000.0;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				record.__n5feceb66ffc86f38d952786c((int)(value * 1000.0));
			}
		}

		public ModeState Mode
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					// Mode uses only the bit with value 4 in SecondValue; the mask 4294967291u is
					// ~4u and clears that bit alone.
					if ((record.SecondValue & 4u) != 0u)
					{
						return (ModeState)1;
					}
				}
				return (ModeState)0;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				if (value == (ModeState)1)
				{
					record.SecondValue = record.SecondValue | 4u;
				}
				else
				{
					record.SecondValue = record.SecondValue & 4294967291u;
				}
			}
		}

		public StyleKind Style
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					return (StyleKind)record.ByteD;
				}
				return (StyleKind)0;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				record.__n4e07408562bedb8b60ce05c1((byte)value);
			}
		}

		public TriChoice Direction
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					return (TriChoice)record.ByteE;
				}
				return (TriChoice)0;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				record.__n5feceb66ffc86f38d952786c((byte)value);
			}
		}

		public AlignKind Alignment
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					return (AlignKind)record.ByteA;
				}
				return (AlignKind)1;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				record.ByteA = (byte)value;
			}
		}

		public LayerKind Justification
		{
			get
			{
				ExtendedRecord record = GetRecord();
				if (record != null)
				{
					// Justification reads and writes the same ByteA as Alignment, so setting
					// either changes what both report.
					return (LayerKind)record.ByteA;
				}
				return (LayerKind)1;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				record.ByteA = (byte)value;
			}
		}

		public bool Visible
		{
			get
			{
				ExtendedRecord record = GetRecord();
				// Visible is the bit with value 1 in SecondValue; the clearing mask 4294967294u is
				// ~1u.
				return record != null && (record.SecondValue & 1u) > 0u;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				if (value)
				{
					record.SecondValue = record.SecondValue | 1u;
				}
				else
				{
					record.SecondValue = record.SecondValue & 4294967294u;
				}
			}
		}

		public bool Locked
		{
			get
			{
				ExtendedRecord record = GetRecord();
				// Locked is the bit with value 16384 (0x4000) in SecondValue; 4294950911u is its
				// complement.
				return record != null && (record.SecondValue & 16384u) > 0u;
			}
			set
			{
				ExtendedRecord record = GetRecord();
				if (record == null)
				{
					return;
				}
				if (value)
				{
					record.SecondValue = record.SecondValue | 16384u;
				}
				else
				{
					record.SecondValue = record.SecondValue & 4294950911u;
				}
			}
		}
	}
}
