/*
 * Exposes the gradient fill settings held by the format object reached through
 * FormatWrapper.class2363_0. The colour members build a new OColor over one of its two colour
 * slots on each read, then resolve or set that colour against the workbook. Style and variant
 * convert between public enums and stored values through ChartEnumMapper or a plain int cast.
 * TwoColorGradient sets fillType to Gradient and writes both colours, style and variant in one
 * call. The GradientStyle setter and both GradientVariant accessors refuse to run unless fillType
 * is Gradient.
 */
using MellaRio.Core.Spreadsheet.BuiltInStyles;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PivotTable.RefreshPivotCache;
using System;
using System.Drawing;

namespace MellaRio.Core.Spreadsheet
{
	public class XlsGradient : XlsObject, IGradient
	{
		private XlsWorkbook workbook;
		internal AddtionalFormatWrapper FormatWrapper;
		internal OColor BackColorCache;
		internal OColor ForeColorCache;
		internal ShapeFillType fillType = ShapeFillType.Gradient;

		internal XlsGradient(object parent, AddtionalFormatWrapper formatWrapper) : base(parent)
		{
			// The field stays null unless the parent itself is an XlsWorkbook, and every colour
			// member passes it on unchanged.
			workbook = parent as XlsWorkbook;
			FormatWrapper = formatWrapper;
		}

		public OColor BackColorObject
		{
			get
			{
				// The cache field is overwritten on each read, so it only holds the most recently
				// built wrapper. Back colour uses slot class2360_1 and fore colour uses
				// class2360_0.
				BackColorCache = new OColor(FormatWrapper.class2363_0.class2360_1);
				return BackColorCache;
			}
		}

		public OColor ForeColorObject
		{
			get
			{
				ForeColorCache = new OColor(FormatWrapper.class2363_0.class2360_0);
				return ForeColorCache;
			}
		}

		public System.Drawing.Color BackColor
		{
			get
			{
				return BackColorObject.method_0(workbook);
			}
			set
			{
				BackColorObject.method_1(value, workbook);
			}
		}

		public System.Drawing.Color ForeColor
		{
			get
			{
				return ForeColorObject.method_0(workbook);
			}
			set
			{
				ForeColorObject.method_1(value, workbook);
			}
		}

		public ExcelColors BackKnownColor
		{
			get
			{
				return BackColorObject.method_4(workbook);
			}
			set
			{
				BackColorObject.SetKnownColor(value);
			}
		}

		public ExcelColors ForeKnownColor
		{
			get
			{
				return ForeColorObject.method_4(workbook);
			}
			set
			{
				ForeColorObject.SetKnownColor(value);
			}
		}

		public GradientStyleType GradientStyle
		{
			get
			{
				return ChartEnumMapper.ToGradientStyleType(FormatWrapper.class2363_0.method_103());
			}
			set
			{
				// Only the setter checks fillType; reading GradientStyle works for any fill type.
				if (fillType != ShapeFillType.Gradient)
				{
					throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
				}
				FormatWrapper.class2363_0.method_102(true);
				FormatWrapper.class2363_0.method_104(ChartEnumMapper.FromGradientStyleType(value));
			}
		}

		public GradientVariantsType GradientVariant
		{
			get
			{
				if (fillType != ShapeFillType.Gradient)
				{
					throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
				}
				// Besides the fillType check, both accessors reject a stored style equal to
				// GradientStyle2.const_6.
				if (FormatWrapper.class2363_0.method_103() == GradientStyle2.const_6)
				{
					throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
				}
				// A stored 0 reads as ShadingVariants1. Any other value is cast directly, so a
				// stored 2 comes back as (GradientVariantsType)2.
				if (FormatWrapper.class2363_0.method_105() == 0)
				{
					return GradientVariantsType.ShadingVariants1;
				}
				return (GradientVariantsType)FormatWrapper.class2363_0.method_105();
			}
			set
			{
				if (fillType != ShapeFillType.Gradient)
				{
					throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
				}
				if (FormatWrapper.class2363_0.method_103() == GradientStyle2.const_6)
				{
					throw new NotSupportedException("This property can be set only when Gradient Style is selected.");
				}
				FormatWrapper.class2363_0.method_106((int)value);
			}
		}

		public int CompareTo(IGradient twin)
		{
			if (twin == null)
			{
				return 1;
			}
			// Each step yields only 0 or 1, so the first mismatch returns 1 and full equality
			// returns 0; there is no ordering. Reading GradientVariant here can throw for either
			// gradient whose fill type or style the guards reject.
			int num = GradientStyle == twin.GradientStyle ? 0 : 1;
			if (num != 0)
			{
				return num;
			}
			num = GradientVariant == twin.GradientVariant ? 0 : 1;
			if (num != 0)
			{
				return num;
			}
			// A fresh OColor wrapper is built on every BackColorObject read, so the colours are
			// compared by their resolved ARGB values.
			num = (BackColorObject.method_0(workbook).ToArgb() == twin.BackColorObject.method_0(workbook).ToArgb() ? 0 : 1);
			if (num != 0)
			{
				return num;
			}
			num = (ForeColorObject.method_0(workbook).ToArgb() == twin.ForeColorObject.method_0(workbook).ToArgb() ? 0 : 1);
			return num;
		}

		public void TwoColorGradient()
		{
			// The parameterless call defaults to Horizontal with ShadingVariants1.
			TwoColorGradient(GradientStyleType.Horizontal);
		}

		public void TwoColorGradient(GradientStyleType style)
		{
			TwoColorGradient(style, GradientVariantsType.ShadingVariants1);
		}

		public void TwoColorGradient(GradientStyleType style, GradientVariantsType variant)
		{
			GradientStyle2 @enum;
			// From_Center accepts only variants up to ShadingVariants2. The check runs before any
			// state changes, so a rejected call leaves the fill as it was.
			if (style == GradientStyleType.From_Center && variant > GradientVariantsType.ShadingVariants2)
			{
				throw new ArgumentException("From centr style support only var_1 or var_2");
			}
			// Setting fillType first lets later GradientStyle and GradientVariant setters pass
			// their guards.
			fillType = ShapeFillType.Gradient;
			FormatWrapper.class2363_0.method_102(true);
			@enum = ChartEnumMapper.FromGradientStyleType(style);
			// Passes the back colour slot, then the fore colour slot, together with the mapped
			// style and the variant as an int.
			FormatWrapper.class2363_0.method_108(FormatWrapper.class2363_0.class2360_1, FormatWrapper.class2363_0.class2360_0, @enum, (int)variant);
		}
	}
}
