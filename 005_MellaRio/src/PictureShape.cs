/*
 * Wraps a picture shape whose image lives in the workbook's shared picture collection and is
 * referenced by a one-based count stored in integer property 0x4104. LastItem turns that count
 * into the stored stream, and the size, format and data accessors all read through it. Setting
 * image data releases the old entry through the owner and adds a new stream. When no embedded data
 * exists, a flagged description is treated as a local path or web location that LoadImage opens.
 * CopyStateFrom copies the anchor, rotation, commands, handler and picture entry from another
 * shape.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using MellaRio.Core.Spreadsheet.Collections;

internal class PictureShape : DrawingShape
	{
		private byte opacity = 1;

		#region Constructors
		internal PictureShape(ItemList2 owner)
			: base(owner, NodeKind.Picture, owner)
		{
		}
		#endregion

		internal void CopyStateFrom(PictureShape source, RenderState state)
		{
			// Records whether both shapes share one options object before copying. When they
			// differ, the handler target is cleared unless the render state keeps handlers, and
			// the picture import is told the sources differ.
			bool sameOptions = ReferenceEquals(source.Options(), Options());

			if (source.Anchor != null)
			{
				// A fresh LinkInfo receives the copied fields, so the two shapes do not share one
				// anchor object.
				Anchor = new LinkInfo();
				Anchor.PersistType = source.Anchor.PersistType;
				Anchor.Prototype = source.Anchor.Prototype;
				Anchor.PersistObject = source.Anchor.PersistObject;
			}

			Rotation(source.GetRotation());
			Commands().CopyFrom(source.Commands());

			if (source.Handler() != null)
				Handler().CopyFrom(source.Handler());

			if (!sameOptions && !state.PreserveHandlers)
				Handler().Target = null;

			// Only a source that references a picture imports one, and the collection's return
			// value becomes this shape's item count.
			if (source.LastItem() != null)
				SetItemCount(Owner().Workbook().Pictures().ImportPicture(source.LastItem(), source.ItemCount(), sameOptions));
		}

		public void SetDimensions(int row, int column)
		{
			// Out-of-range positions are ignored without error: the column must fit a byte
			// (0..255) and the row a ushort (0..65535). For example, column 300 leaves placement
			// unchanged.
			if (column < 0)
				return;
			if (column > byte.MaxValue)
				return;
			if (row < 0)
				return;
			if (row > ushort.MaxValue)
				return;

			SetScaledPlacement(row, 0, column, 0);
		}

		public void ShiftPosition(int row, int column)
		{
			// The mode is Absolute only while placement is edited, then the caller's mode is
			// restored.
			CellKind7 oldMode = GetMode();
			SetMode(CellKind7.Absolute);
			Commands().Placement().SetLeftOffset(0);
			Commands().Placement().SetTopRow(row);
			int left = Commands().Placement().LeftColumn();
			// The bounds are computed from column + 1 and the current left column, and the
			// returned pair replaces both the left and right columns.
			int[] bounds = ComputeRightBounds(column + 1, 0, left);
			Commands().Placement().SetLeftColumn(bounds[0]);
			Commands().Placement().SetRightColumn(bounds[1]);
			SetMode(oldMode);
		}

		#region Properties
		internal ObjectStream LastItem()
		{
			// The count is one-based: 0 means no picture, and count 3 maps to picture index 2.
			if (ItemCount() < 1)
				return null;

			return Owner().Workbook().Pictures().GetPicture(ItemCount() - 1);
		}

		internal FormatRecord2 GetItemFormat()
		{
			return LastItem().GetFormat();
		}

		public int ItemWidth()
		{
			return LastItem().Width();
		}

		public int ItemHeight()
		{
			return LastItem().Height();
		}

		internal int ItemCount()
		{
			// Absent property 0x4104 reads as 0, meaning no picture.
			return Commands().Properties().GetInteger((ushort)0x4104, 0);
		}

		internal void SetItemCount(int value)
		{
			Commands().Properties().SetProperty((ushort)0x4104, PropertyKind.Integer, value);
		}

		public System.Drawing.Color ForeColor()
		{
			return FillFormat().GetColor();
		}

		public void SetForeColor(System.Drawing.Color value)
		{
			FillFormat().SetColor(value);
		}

		public double Angle()
		{
			return FillFormat().GetAngle();
		}

		public void SetAngle(double value)
		{
			FillFormat().SetAngle(value);
		}

		public byte[] ImageData()
		{
			if (ItemCount() <= 0)
				return null;

			ObjectStream record = LastItem();
			return record.Data();
		}

		public void SetImageData2(byte[] value)
		{
			if (ItemCount() != -1)
			{
				// The previous count is read before being zeroed so the owner can release that
				// entry.
				int oldItemCount = ItemCount();
				SetItemCount(0);
				Owner().ReleasePicture(oldItemCount);
			}

			if (value == null)
				return;

			MemoryStream ms = new MemoryStream(value);
			// AddPicture's zero-based index is stored plus one to keep the count one-based, so
			// index 0 becomes 1.
			SetItemCount(Owner().Workbook().Pictures().AddPicture(ms) + 1);
		}

		public string Description()
		{
			if ((Flags() & 10) != 0)
				return Commands().Properties().GetString((ushort)0xC105);
			else
				return null;
		}

		public void SetDescription(string value)
		{
			Commands().Properties().SetProperty((ushort)0xC105, PropertyKind.String, value);
			// The value 14 sets bits 2, 4 and 8, so both Description and LoadImage's location
			// branch apply. The embedded picture reference is then dropped.
			SetFlags(14);

			if (Commands().Properties().GetProperty((ushort)0x4104) != null)
			{
				LastItem().ClearData();
				Commands().Properties().RemoveProperty((ushort)0x4104);
			}
		}

		internal int Flags()
		{
			// Property 0x0106 packs the bit flags tested by the predicates below and reads as 0
			// when absent.
			return Commands().Properties().GetInteger((ushort)0x0106, 0);
		}

		internal void SetFlags(int value)
		{
			Commands().Properties().SetProperty((ushort)0x0106, PropertyKind.Integer, value);
		}

		internal bool IsLocked4()
		{
			return (Flags() & 2) != 0;
		}

		internal bool HasBorder()
		{
			return (Flags() & 8) != 0;
		}

		internal bool IsSelected()
		{
			return (Flags() & 4) != 0;
		}

		internal bool IsEnabled2()
		{
			return (Flags() & 1) != 0;
		}

		internal bool HasNoFlags()
		{
			return Flags() == 0;
		}

		internal Image LoadImage()
		{
			Stream mem;
			string file;

			if (ImageData() == null)
			{
				// Without embedded data, bit 8 must be set before the description is used as a
				// location.
				if (!HasBorder())
					return null;

				file = Description();
				// A description without this substring is opened as a local file. Otherwise it is
				// downloaded, and any download or decode failure yields null.
				if (file.IndexOf(RecordTableEnumerator.Decode("\v\r\a\f\v\n\b\t\r\v\r\v\r\n", 17)) < 0)
				{
					if (File.Exists(file))
						return Image.FromFile(file);
					else
						return null;
				}

				try
				{
					Stream xlstream = new WebClient().OpenRead(file);
					Image image = null;
					if (xlstream != null)
						image = Image.FromStream(xlstream);
					return image;
				}
				catch
				{
					return null;
				}
			}

			mem = new MemoryStream(ImageData());
			// An empty data array yields null instead of being passed to Image.FromStream.
			if (mem.Length != 0)
				return Image.FromStream(mem);
			return null;
		}

		internal byte Opacity()
		{
			return opacity;
		}

		internal void SetOpacity(byte value)
		{
			opacity = value;
		}

		public System.Drawing.Imaging.ImageFormat ImageFormat()
		{
			ObjectStream downloadStream = LastItem();
			// Falls back to Bmp when the picture, its format or its raw format is missing.
			if (downloadStream == null)
				return System.Drawing.Imaging.ImageFormat.Bmp;
			if (downloadStream.GetFormat() == null)
				return System.Drawing.Imaging.ImageFormat.Bmp;
			if (downloadStream.GetFormat().RawFormat() == null)
				return System.Drawing.Imaging.ImageFormat.Bmp;
			return downloadStream.ImageFormat();
		}

		public double WidthInches()
		{
			// These conversions read the stored picture's size, so a picture must be present.
			return FromDrawingUnits(ItemWidth());
		}

		public double HeightInches()
		{
			return FromDrawingUnits(ItemHeight());
		}

		public double WidthPoints()
		{
			return ToPoints((double)ItemWidth());
		}

		public double HeightPoints()
		{
			return ToPoints((double)ItemHeight());
		}

		#endregion
	}
