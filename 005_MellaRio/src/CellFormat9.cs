/*
 * Holds one cell's formatting: a font, a scale factor, a style index, four edge measurements and a
 * 16-bit flag word. The edges are kept as integers in thousandths and converted at the property
 * boundary, while three boolean properties each read or write one bit of the flag word. CopyFrom
 * copies every field from another instance.
 */
using System;

internal class CellFormat9
{
	private ColorKind2 font;

	private int top;

	private int left;

	private int right;

	private int bottom;

	/// <summary>
	/// 3584 is 2048 + 1024 + 512, so a new format starts with the locked, hidden and wrapped bits
	/// all set.
	/// </summary>
	private ushort flags = 3584;

	private double scale = 1.0;

	internal ushort styleIndex = 19;

	public CellFormat9() { }

	internal ushort Flags
	{
		get {

			return this.flags;
		}
		set {
			this.flags = value;
		}
	}

	public ColorKind2 Font
	{
		get {
			return this.font;
		}
		set {
			this.font = value;
		}
	}

	public double Scale
	{
		get {
			return this.scale;
		}
		set {
			this.scale = value;
		}
	}

	public double Top
	{
		get {
			return (double)this.top / 1000.0;
		}
		set {
			// Stores thousandths, rounding by adding 0.5 and then truncating: 1.2345 becomes 1235
			// and reads back as 1.235. Truncation is toward zero, so -1.2345 becomes -1234.
			this.top = (int)(value * 1000.0 + 0.5);
		}
	}

	public double Left
	{
		get {
			return (double)this.left / 1000.0;
		}
		set {
			this.left = (int)(value * 1000.0 + 0.5);
		}
	}

	public double Bottom
	{
		get {
			return (double)this.bottom / 1000.0;
		}
		set {
			this.bottom = (int)(value * 1000.0 + 0.5);
		}
	}

	public double Right
	{
		get {

			return (double)this.right / 1000.0;
		}
		set {

			this.right = (int)(value * 1000.0 + 0.5);
		}
	}

	internal bool IsLocked
	{
		get {
			return (this.Flags & 2048) != 0;
		}
		set {

			if (value)
			{
				this.Flags = (ushort)(this.Flags | 2048);
				return;
			}
			// 63487 is every bit of a ushort except 2048, so this clears only the lock bit.
			this.Flags = (ushort)(this.Flags & 63487);
		}
	}

	internal bool IsHidden
	{
		get {

			return (this.Flags & 1024) != 0;
		}
		set {
			if (value)
			{

				this.Flags = (ushort)(this.Flags | 1024);
				return;
			}
			// 64511 clears only bit 1024.
			this.Flags = (ushort)(this.Flags & 64511);
		}
	}

	internal bool IsWrapped
	{
		get {

			return (this.Flags & 512) != 0;
		}
		set {

			if (value)
			{

				this.Flags = (ushort)(this.Flags | 512);
				return;
			}
			// 65023 clears only bit 512.
			this.Flags = (ushort)(this.Flags & 65023);
		}
	}

	internal void CopyFrom(CellFormat9 source)
	{

		this.flags = source.flags;
		this.font = source.font;
		this.scale = source.scale;
		this.styleIndex = source.styleIndex;
		this.top = source.top;
		this.left = source.left;
		this.bottom = source.bottom;
		this.right = source.right;
	}
}
