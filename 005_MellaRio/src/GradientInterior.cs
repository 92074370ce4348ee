/*
 * Wraps a cell format record as a fill interior that holds either plain colours and a pattern or a
 * gradient. Each setter wraps its change in BeginUpdate and EndUpdate; the outermost BeginUpdate
 * reassigns azro from Owner.kzp(), and the matching EndUpdate marks the workbook changed and
 * raises Changed. Setting any colour while a gradient is active first switches FillPattern to
 * Solid, which drops the gradient. The gradient lives in a GradientFill whose change events are
 * written back into the record.
 */
using System;
using System.Drawing;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class GradientInterior:
	CommonWrapper, IInterior, IOptimizedUpdate
{
	private GradientFill gradient;

	public event EventHandler Changed;

	public GradientInterior()
	{
	}

	public GradientInterior(XfRecord format)
	{
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		azro = format;

		// A record that already carries a gradient pattern gets its GradientFill built at once, so
		// later gradient edits reach the record.
		if (format.__nc6f3ac57944a531490cd3990() == ExcelPatternType.Gradient)
			InitializeGradient();
	}

	ExcelColors IInterior.PatternKnownColor
	{
		get
		{
			return azro.__n0e17daca5f3e175f448bacac();
		}
		set
		{
			BeginUpdate();

			// Switching to Solid here drops the gradient before the colour is stored. The other
			// colour setters do the same.
			if (gradient != null)
				((IInterior)this).FillPattern = ExcelPatternType.Solid;

			azro.__n5feceb66ffc86f38d952786c(value);
			EndUpdate();
		}
	}

	Color IInterior.PatternColor
	{
		get
		{
			return azro.__na21855da08cb102d1d217c53();
		}
		set
		{
			BeginUpdate();

			if (gradient != null)
				((IInterior)this).FillPattern = ExcelPatternType.Solid;

			azro.kyn(value);
			EndUpdate();
		}
	}

	ExcelColors IInterior.KnownColor
	{
		get
		{
			return azro.__nb17ef6d19c7a5b1ee83b907c();
		}
		set
		{
			BeginUpdate();

			if (gradient != null)
				((IInterior)this).FillPattern = ExcelPatternType.Solid;

			azro.kyn(value);
			EndUpdate();
		}
	}

	Color IInterior.Color
	{
		get
		{
			return azro.__n5f9c4ab08cac7457e9111a30();
		}
		set
		{
			BeginUpdate();

			if (gradient != null)
				((IInterior)this).FillPattern = ExcelPatternType.Solid;

			azro.kyr(value);
			EndUpdate();
		}
	}

	ExcelGradient IInterior.Gradient
	{
		get
		{
			return new ExcelGradient(gradient);
		}
	}

	ExcelPatternType IInterior.FillPattern
	{
		get
		{
			return azro.__nc6f3ac57944a531490cd3990();
		}
		set
		{
			XlsWorkbook workbook = azro.__nf369cb89fc627e668987007d();

			// The check runs before BeginUpdate, so rejecting Gradient on a 97-2003 workbook
			// leaves the record and the update state untouched.
			if (workbook.Version == ExcelVersion.Version97to2003 && value == ExcelPatternType.Gradient)
				throw new ArgumentException(RecordTableEnumerator.b("", 16));

			BeginUpdate();
			azro.__n5feceb66ffc86f38d952786c(value);

			if (value == ExcelPatternType.Gradient)
			{
				InitializeGradient();
			}
			else
			{
				// Leaving gradient mode clears both the field and the record's gradient, so the
				// colour setters stop forcing Solid.
				gradient = null;
				azro.__n5feceb66ffc86f38d952786c((IGradient)null);
			}

			EndUpdate();
		}
	}

	private void OnGradientChanged(object sender, EventArgs e)
	{
		BeginUpdate();
		// Each change to the gradient rewrites the record's gradient inside an update, so the
		// workbook is marked changed and Changed is raised.
		azro.__n5feceb66ffc86f38d952786c((IGradient)gradient.anrn());
		EndUpdate();
	}

	private void InitializeGradient()
	{
		XlsWorkbook workbook = azro.__nf369cb89fc627e668987007d();
		XlsShapeFill fill = (XlsShapeFill)azro.kyw();

		// An existing fill from the record is reused, and a new gradient-type fill is created only
		// when there is none.
		if (fill == null)
		{
			fill = new XlsShapeFill((CollectionOwner)workbook.AppImplementation, azro);
			fill.FillType = ShapeFillType.Gradient;
		}

		gradient = new GradientFill(fill);
		gradient.__n5feceb66ffc86f38d952786c(new EventHandler(OnGradientChanged));
		BeginUpdate();
		azro.__n5feceb66ffc86f38d952786c((IGradient)gradient.anrn());
		EndUpdate();
	}

	public XfRecord Owner
	{
		get
		{
			return azro;
		}
	}

	public override void BeginUpdate()
	{
		// Only the call made at count zero reassigns azro, so calls made while an update is
		// already open keep working on the same record.
		if (BeginCallsCount == 0)
			azro = (XfRecord)Owner.kzp();

		base.BeginUpdate();
	}

	public override void EndUpdate()
	{
		base.EndUpdate();

		// SetChanged and Changed run only when the count is back at zero after base.EndUpdate.
		if (BeginCallsCount == 0)
		{
			XlsWorkbook workbook = azro.__nf369cb89fc627e668987007d();
			workbook.SetChanged();

			if (Changed != null)
				Changed(this, EventArgs.Empty);
		}
	}
}
