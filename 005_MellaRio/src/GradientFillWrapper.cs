using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Drawing;

/// <summary>
/// Wraps the gradient settings of a shape fill and reports their changes.
/// </summary>
internal partial class GradientFillWrapper : CommonWrapper, IGradient, IOptimizedUpdate
{
	private EventHandler m_changed;

	private XlsShapeFill m_innerObject;

	#region Public
	/// <summary>
	/// Occurs when properties changed.
	/// </summary>
	public event EventHandler Changed
	{
		add 
		{
			EventHandler preValue, curValue;
			do
			{
				preValue = m_changed;
				curValue = (EventHandler)Delegate.Combine(preValue, value);
			}
			while (preValue != System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_changed, curValue, preValue));
		}
		remove 
		{
			EventHandler preValue, curValue;
			do
			{
				preValue = m_changed;
				curValue = (EventHandler)Delegate.Remove(preValue, value);
			}
			while (preValue != System.Threading.Interlocked.CompareExchange<EventHandler>(ref m_changed, curValue, preValue));
		}
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GradientFillWrapper"/> class.
	/// </summary>
	public GradientFillWrapper()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="GradientFillWrapper"/> class.
	/// </summary>
	/// <param name="fill">A <see cref="XlsShapeFill"/> object that represents fill formatting attributes.</param>
	public GradientFillWrapper(XlsShapeFill fill)
	{
		if (fill == null)
		{
			throw new ArgumentNullException("fill");
		}
		
		this.m_innerObject = fill;
	}

	/// <summary>
	/// Gets the wrapped fill object.
	/// </summary>
	public XlsShapeFill InnerFill
	{
		get
		{
			return m_innerObject;
		}
	}

	/// <summary>
	/// Changes chart fill&apos;s gradient to two-color gradient with  default gradient style, default color, default variant.
	/// </summary>
	public void TwoColorGradient()
	{
		BeginUpdate();
		m_innerObject.TwoColorGradient();
		EndUpdate();
	}

	/// <summary>
	/// Changes chart fill&apos;s gradient to two-color gradient with the specified gradient style and variant.
	/// </summary>
	/// <param name="style">Gradient style.</param>
	/// <param name="variant">Gradient variant.</param>
	public void TwoColorGradient(GradientStyleType style, GradientVariantsType variant)
	{
		BeginUpdate();
		m_innerObject.TwoColorGradient(style, variant);
		EndUpdate();
	}

	#endregion

	#region IGradient Members
	OColor IGradient.BackColorObject
	{
		get
		{
			return m_innerObject.BackColorObject;
		}
	}
	Color IGradient.BackColor
	{
		get
		{
			return m_innerObject.BackColor;
		}
		set
		{
			if (value != ((IGradient)this).BackColor)
			{
				BeginUpdate();
				m_innerObject.BackColor = value;
				EndUpdate();
			}
		}
	}

	ExcelColors IGradient.BackKnownColor
	{
		get
		{
			return m_innerObject.BackKnownColor;
		}
		set
		{
			if (value != ((IGradient)this).BackKnownColor)
			{
				BeginUpdate();
				m_innerObject.BackKnownColor = value;
				EndUpdate();
			}
		}
	}

	OColor IGradient.ForeColorObject
	{
		get
		{
			return m_innerObject.ForeColorObject;
		}
	}

	Color IGradient.ForeColor
	{
		get
		{
			return m_innerObject.ForeColor;
		}
		set
		{
			if (value != ((IGradient)this).ForeColor)
			{
				BeginUpdate();
				m_innerObject.ForeColor = value;
				EndUpdate();
			}
		}
	}

	ExcelColors IGradient.ForeKnownColor
	{
		get
		{
			return m_innerObject.ForeKnownColor;
		}
		set
		{
			if (value != ((IGradient)this).ForeKnownColor)
			{
				BeginUpdate();
				m_innerObject.ForeKnownColor = value;
				EndUpdate();
			}
		}
	}

	GradientStyleType IGradient.GradientStyle
	{
		get
		{
			return m_innerObject.GradientStyle;
		}
		set
		{
			if (value != ((IGradient)this).GradientStyle)
			{
				BeginUpdate();
				m_innerObject.GradientStyle = value;
				EndUpdate();
			}
		}
	}

	GradientVariantsType IGradient.GradientVariant
	{
		get
		{
			return m_innerObject.GradientVariant;
		}
		set
		{
			if (value != ((IGradient)this).GradientVariant)
			{
				CheckVariants(value);
				BeginUpdate();
				m_innerObject.GradientVariant = value;
				EndUpdate();
			}
		}
	}

	/// <summary>
	///  Comparison this with another fill object.
	/// </summary>
	/// <param name="other">Other fill object.</param>
	/// <returns>Comparison result</returns>
	public int CompareTo(IGradient other)
	{
		return m_innerObject.CompareTo(other);
	}
	#endregion

	#region IOptimizedUpdate Members
	#endregion

	#region CommonWrapper overrides
	public override void BeginUpdate()
	{
		if (BeginCallsCount == 0)
		{
			m_innerObject = m_innerObject.Clone(m_innerObject.Parent);
		}

		base.BeginUpdate();
	}

	public override void EndUpdate()
	{
		base.EndUpdate();
		if (BeginCallsCount != 0)
		{
			return;
		}

		XlsWorkbook wb = ((CellFormat3)m_innerObject.Parent).InnerWorkbook;
		wb.SetChanged();

		if (m_changed != null)
		{
			m_changed(this, EventArgs.Empty);
		}
	}
	#endregion

	private void CheckVariants(GradientVariantsType variant)
	{
		GradientStyleType style = ((IGradient)this).GradientStyle;

		switch (style)
		{
			case GradientStyleType.Horizontal:
			case GradientStyleType.Vertical:
			case GradientStyleType.Diagonl_Up:
			case GradientStyleType.Diagonl_Down:
				if (variant == GradientVariantsType.ShadingVariants4)
				{
					throw new ArgumentException();
				}
				break;
			case GradientStyleType.From_Center:
				if (variant == GradientVariantsType.ShadingVariants2 ||
					variant == GradientVariantsType.ShadingVariants3 ||
					variant == GradientVariantsType.ShadingVariants4)
				{
					throw new ArgumentException();
				}
				break;
		}
	}
}
