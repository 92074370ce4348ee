/*
 * Adapts a CellFormat3 to IInterior: reads go straight to azsj, and each write is bracketed by
 * BeginUpdate and EndUpdate. A gradient is kept in azsk only while the pattern is Gradient, and
 * any colour write first forces the pattern to Solid, which drops it. The outermost BeginUpdate
 * swaps azsj for the lak result, and the matching outermost EndUpdate marks the workbook changed
 * and raises GradientChanged, so nested writes give one notification.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class InteriorWrapper : CommonWrapper, IInterior, IOptimizedUpdate
{
	/// <summary>
	/// Non-null only while the pattern is Gradient; InitializeGradient sets it and the FillPattern
	/// setter clears it.
	/// </summary>
	private GradientFillWrapper azsk;

	public event EventHandler GradientChanged;

	ExcelColors IInterior.PatternKnownColor
	{
		get
		{
			return this.azsj.__n0e17daca5f3e175f448bacac();
		}
		set
		{
			// Nesting example: this call takes the count to 1, and the FillPattern setter goes to
			// 2 and back to 1, so SetChanged and GradientChanged fire once, at the EndUpdate
			// below.
			this.BeginUpdate();
			if (this.azsk != null)
			{
				((IInterior)this).FillPattern = ExcelPatternType.Solid;
			}
			this.azsj.__n5feceb66ffc86f38d952786c(value);
			this.EndUpdate();
		}
	}

	Color IInterior.PatternColor
	{
		get
		{
			return this.azsj.__na21855da08cb102d1d217c53();
		}
		set
		{
			this.BeginUpdate();
			if (this.azsk != null)
			{
				((IInterior)this).FillPattern = ExcelPatternType.Solid;
			}
			this.azsj.kzi(value);
			this.EndUpdate();
		}
	}

	ExcelColors IInterior.KnownColor
	{
		get
		{
			return this.azsj.__nb17ef6d19c7a5b1ee83b907c();
		}
		set
		{
			this.BeginUpdate();
			if (this.azsk != null)
			{
				((IInterior)this).FillPattern = ExcelPatternType.Solid;
			}
			this.azsj.kzi(value);
			this.EndUpdate();
		}
	}

	Color IInterior.Color
	{
		get
		{
			return this.azsj.__n5f9c4ab08cac7457e9111a30();
		}
		set
		{
			this.BeginUpdate();
			if (this.azsk != null)
			{
				((IInterior)this).FillPattern = ExcelPatternType.Solid;
			}
			this.azsj.kzm(value);
			this.EndUpdate();
		}
	}

	ExcelGradient IInterior.Gradient
	{
		get
		{
			// Each read builds a new ExcelGradient around the current azsk, which is null when the
			// pattern is not Gradient.
			return new ExcelGradient(this.azsk);
		}
	}

	ExcelPatternType IInterior.FillPattern
	{
		get
		{
			return this.azsj.__nc6f3ac57944a531490cd3990();
		}
		set
		{
			XlsWorkbook xlsWorkbook = this.azsj.__nf369cb89fc627e668987007d();
			// The check runs before BeginUpdate, so a rejected Gradient on a 97–2003 workbook
			// leaves the format unchanged.
			if (xlsWorkbook.Version == ExcelVersion.Version97to2003 && value == ExcelPatternType.Gradient)
			{
				throw new ArgumentException(RecordTableEnumerator.b("", 11));
			}
			this.BeginUpdate();
			this.azsj.__n5feceb66ffc86f38d952786c(value);
			if (value == ExcelPatternType.Gradient)
			{
				this.InitializeGradient();
			}
			else
			{
				this.azsk = null;
				// Any other pattern drops the wrapper and clears the gradient held by the format.
				this.azsj.__n5feceb66ffc86f38d952786c((IGradient)null);
			}
			this.EndUpdate();
		}
	}

	public InteriorWrapper()
	{
	}

	public InteriorWrapper(CellFormat3 A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		}
		this.azsj = A_0;
		// A format that already has a gradient pattern gets its wrapper here, so azsk matches the
		// pattern from the start.
		if (A_0.__nc6f3ac57944a531490cd3990() == ExcelPatternType.Gradient)
		{
			this.InitializeGradient();
		}
	}

	private void OnGradientChanged(object A_0, EventArgs A_1)
	{
		this.BeginUpdate();
		// Copies the wrapper's ansi result back into the format each time the gradient reports a
		// change.
		this.azsj.__n5feceb66ffc86f38d952786c(this.azsk.ansi());
		this.EndUpdate();
	}

	private void InitializeGradient()
	{
		XlsWorkbook xlsWorkbook = this.azsj.__nf369cb89fc627e668987007d();
		// An existing fill from kzr is reused, and a new gradient-typed XlsShapeFill is built only
		// when there is none.
		XlsShapeFill fill = (XlsShapeFill)(object)this.azsj.kzr();
		if (fill == null)
		{
			fill = new XlsShapeFill((IWorkbookApplication)xlsWorkbook.AppImplementation, this.azsj)
			{
				FillType = ShapeFillType.Gradient
			};
		}
		this.azsk = new GradientFillWrapper(fill);
		this.azsk.__n5feceb66ffc86f38d952786c(this.OnGradientChanged);
		this.BeginUpdate();
		this.azsj.__n5feceb66ffc86f38d952786c(this.azsk.ansi());
		this.EndUpdate();
	}

	public CellFormat3 Source
	{
		get
		{
			return this.azsj;
		}
	}

	public override void BeginUpdate()
	{
		if (this.BeginCallsCount == 0)
		{
			// Only the outermost call replaces azsj, with the lak result of the current source.
			this.azsj = (CellFormat3)this.Source.lak();
		}
		base.BeginUpdate();
	}

	public override void EndUpdate()
	{
		base.EndUpdate();
		if (this.BeginCallsCount == 0)
		{
			XlsWorkbook xlsWorkbook = this.azsj.__nf369cb89fc627e668987007d();
			xlsWorkbook.SetChanged();
			if (this.GradientChanged != null)
			{
				this.GradientChanged(this, EventArgs.Empty);
			}
		}
	}
}
