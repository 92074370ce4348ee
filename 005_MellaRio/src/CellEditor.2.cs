/*
 * Holds a label, a rotation, two alignments and dirty and visible flags for an owned Segment host,
 * and passes them with host data to TextMeasurer3 for drawing and sizing. Render and Measure both
 * do no text work when Owner is hlp or IsDirty is false. Measure also writes its result onto the
 * host. Disposal releases the host once.
 */
using System;
using System.Drawing;

internal partial class CellEditor : BaseCommand
{
	private Segment host;
	private CellValue6 owner;
	private int rotation;
	private TextAlignment primaryStyle;
	private TextAlignment secondaryStyle;
	private bool isDirty;
	private bool visible;
	private bool disposed;

	private string label = "";
	internal bool Visible
	{
		get
		{
			return visible;
		}

		set
		{
			visible = value;
		}
	}
	internal CellEditor(ChartModel chart, object source, CellKind2 kind)
	{
		// The editor owns this Segment and disposes it in Dispose4.
		host = new Segment(chart, source, CellKind2.hkx, RecordKind3.hla);

		rotation = 0;
		host.hkw().__n5feceb66ffc86f38d952786c(AlignmentKind2.hlp);
		primaryStyle = TextAlignment.hyo;
		secondaryStyle = TextAlignment.hyo;
		visible = true;
	}
	internal Segment Host
	{
		get
		{
			return this.host;
		}
	}
	public IGridCell HostView
	{
		get
		{
			return this.host;
		}
	}
	public CellValue6 Owner
	{
		get
		{
			return this.owner;
		}
		set
		{
			this.owner = value;
		}
	}
	public string Label
	{
		get
		{
			// A non-empty stored label takes precedence over the owner-based branch below.
			if (this.label != "")
			{
				return this.label;
			}
			switch (this.owner)
			{
			case CellValue6.hlo:
				return "";

			case CellValue6.hla:
				return "";

			case CellValue6.hle:
				return "";

			case CellValue6.hlc:
				return "";

			case CellValue6.hlu:
				return "";

			case CellValue6.hlp:
				return "";

			default:
				return "";
			}
		}
		set
		{
			label = value;
		}
	}
	public int Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			this.rotation = value;
			// Any set hides the editor through Visible, even when the value is unchanged.
			this.Visible = false;
		}
	}

	public TextAlignment PrimaryStyle
	{
		get
		{
			return this.primaryStyle;
		}
		set
		{
			this.primaryStyle = value;
		}
	}

	public TextAlignment SecondaryStyle
	{
		get
		{
			return this.secondaryStyle;
		}
		set
		{
			this.secondaryStyle = value;
		}
	}

	public bool IsDirty
	{
		get
		{
			return this.isDirty;
		}
		set
		{
			this.isDirty = value;
		}
	}

	internal void Render()
	{
		if (this.Owner == CellValue6.hlp)
		{
			return;
		}
		// IsDirty is not cleared here, so every later call draws again until a caller resets it.
		if (this.IsDirty)
		{
			this.host.hll();
			TextMeasurer3.agud(this.host.hku().__n5feceb66ffc86f38d952786c(), this.host.hkg, this.Label, this.Rotation, this.host.__n4ec9599fc203d176a301536c(), this.host.__n4e07408562bedb8b60ce05c1(), this.PrimaryStyle, this.SecondaryStyle);
		}
	}

	internal Size Measure(SizeF A_0)
	{
		Size result = new Size(0, 0);
		if (this.Owner != CellValue6.hlp && this.IsDirty)
		{
			result = TextMeasurer3.ague(this.host.hku().__n5feceb66ffc86f38d952786c(), this.Label, this.Rotation, this.host.__n4ec9599fc203d176a301536c(), A_0, this.PrimaryStyle, this.SecondaryStyle);
		}
		// The size is written even when nothing was measured, so a clean editor or an hlp owner
		// sets the host to 0 by 0.
		this.host.hkh.Size = result;
		return result;
	}
	~CellEditor()
	{
		this.Dispose4(false);
	}
	public void Dispose()
	{
		this.Dispose4(true);
		// Cleanup has already run, so the finalizer is not needed.
		GC.SuppressFinalize(this);
	}
	protected virtual void Dispose4(bool A_0)
	{
		// Later calls return at once, so the host is disposed at most once per editor.
		if (this.disposed)
		{
			return;
		}
		if (this.host != null)
		{
			this.host.Dispose();
		}
		this.disposed = true;
	}
}
