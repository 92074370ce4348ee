/*
 * Keeps a scroll bar's value, bounds, step and page size as ushort fields, starting at a range of
 * 0 to 100, step 1 and page 10. Public setters reject values outside 0 to 30000 and keep the
 * current value within the bounds. The CurrentValue setter also writes the clamped value to a cell
 * when RangeResolver.anry resolves one from the fux() data.
 */
using System;

internal class MergeRecord : RecordBase
{
	internal MergeRecord(CellList list) : base(list, RecordKind3.ScrollBar, list)
	{
		this.currentValue = 0;
		this.minimum = 0;
		this.maximum = 100;
		this.stepSize = 1;
		this.pageSize = 10;
		this.enabled = true;
	}
	
	public int CurrentValue
	{
		get { return this.currentValue; }
		set
		{
			byte[] outData = null;
			bool flag = false;

			this.ValidateRange(value);
			// Clamps after validation, so with bounds 0 to 100 a value of 250 stores 100.
			if (value < this.minimum)
			{
				this.currentValue = this.minimum;
			}
			else if (value <= this.maximum)
			{
				this.currentValue = (ushort) value;
			}
			else
			{
				this.currentValue = this.maximum;
			}
			// The value reaches the cell at range.adcy and range.adda only when anry sets its
			// flag.
			if (this.fux() != null)
			{
				outData = this.fux();
				flag = false;
				CellRange4 range = RangeResolver.anry(this.frt(), outData, 0, 0, 0, out flag);
				if (flag)
				{
					this.fru().lfm().afoi(range.adcy, range.adda, false).tpi((int) this.currentValue);
				}
			}
		}
	}
	
	/// <summary>
	/// Skips validation, clamping and the cell write; values above 65535 wrap in the ushort cast.
	/// </summary>
	internal void SetCurrentValue(int value)
	{
		this.currentValue = (ushort) value;
	}
	
	public int Minimum
	{
		get { return this.minimum; }
		set
		{
			this.ValidateRange(value);
			// A minimum above the maximum is rejected, and the current value is raised if it now
			// falls below.
			if(value > this.maximum)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
			}
			this.minimum = (ushort) value;
			if(this.currentValue < value)
			{
				this.currentValue = (ushort) value;
			}
		}
	}
	
	public int Maximum
	{
		get { return this.maximum; }
		set
		{
			this.ValidateRange(value);
			if(value < this.minimum)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
			}
			this.maximum = (ushort) value;
			if(this.currentValue > value)
			{
				this.currentValue = (ushort) value;
			}
		}
	}
	
	public int StepSize
	{
		get { return this.stepSize; }
		set
		{
			// Step and page size are range-checked but never compared with the bounds.
			this.ValidateRange(value);
			this.stepSize = (ushort) value;
		}
	}
	
	public int PageSize
	{
		get { return this.pageSize; }
		set
		{
			this.ValidateRange(value);
			this.pageSize = (ushort) value;
		}
	}
	
	private void ValidateRange(int value)
	{
		if(value < 0)
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		// The 30000 ceiling keeps accepted values within ushort, so the setters' casts never
		// truncate.
		if(value > 30000)
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
	}
	
	public bool Enabled
	{
		get { return this.enabled; }
		set { this.enabled = value; }
	}
	
	public bool Visible
	{
		get { return this.visible; }
		set { this.visible = value; }
	}
	
	internal void CopyFrom(MergeRecord source, CopyContext context)
	{
		this.minimum = source.minimum;
		this.maximum = source.maximum;
		this.pageSize = source.pageSize;
		this.stepSize = source.stepSize;
		this.currentValue = source.currentValue;
		this.enabled = source.enabled;
		// Fields are assigned directly, unchecked, before fql gets the same source and context.
		this.fql(source, context);
	}
	
	private ushort currentValue;
	private ushort minimum;
	private ushort maximum;
	private ushort stepSize;
	private ushort pageSize;
	private bool enabled;
	private bool visible;
}
