using System.Drawing;
using MellaRio.Core;

namespace MellaRio
{
	/// <summary>
	/// Written from its callers (formats, fonts, borders, fills and their readers and writers): a
	/// colour of the spreadsheet model. It is a palette entry (<see cref="ExcelColors"/>), an RGB
	/// value or a theme colour with a tint; <see cref="Value"/> holds the palette index, the ARGB
	/// value or the theme index. Each change raises <see cref="AfterChange"/> (the owners keep their
	/// record's colour index in step through it); copies raise it when asked to.
	/// </summary>
	internal class OColor
	{
		internal delegate void AfterChangeHandler();

		internal event AfterChangeHandler AfterChange;

		private ColorType colorType;
		private int colorValue;
		private double tint;

		internal OColor(ExcelColors color)
		{
			colorType = ColorType.Known;
			colorValue = (int)color;
		}

		public ColorType ColorType
		{
			get { return colorType; }
		}

		public int Value
		{
			get { return colorValue; }
		}

		/// <summary>Lightens (above 0) or darkens (below 0) a theme colour, from -1 to 1.</summary>
		public double Tint
		{
			get { return tint; }
			set { tint = value; RaiseAfterChange(); }
		}

		/// <summary>The automatic colour: the palette's system foreground entry.</summary>
		public bool IsAuto
		{
			get { return colorType == ColorType.Known && colorValue == (int)ExcelColors.BlackCustom; }
			set
			{
				if (value)
				{
					SetKnownColor(ExcelColors.BlackCustom);
				}
				else if (IsAuto)
				{
					SetKnownColor(ExcelColors.Black);
				}
			}
		}

		public void SetKnownColor(ExcelColors color)
		{
			Set(ColorType.Known, (int)color, 0);
		}

		public void SetRGB(Color color)
		{
			Set(ColorType.RGB, color.ToArgb(), 0);
		}

		public void SetRGB(Color color, IWorkbook book)
		{
			SetRGB(color);
		}

		public void SetRGB(Color color, IWorkbook book, double tint)
		{
			Set(ColorType.RGB, color.ToArgb(), tint);
		}

		public void SetTheme(int themeIndex, IWorkbook book)
		{
			Set(ColorType.Theme, themeIndex, 0);
		}

		/// <summary>Takes the other colour's kind, value and tint; raises AfterChange when
		/// <paramref name="callEvent"/> is set.</summary>
		public void CopyFrom(OColor source, bool callEvent)
		{
			colorType = source.colorType;
			colorValue = source.colorValue;
			tint = source.tint;
			if (callEvent)
			{
				RaiseAfterChange();
			}
		}

		public void CopyFrom(OColor source)
		{
			CopyFrom(source, true);
		}

		public void CopyValue(OColor source, bool callEvent)
		{
			CopyFrom(source, callEvent);
		}

		public void SetColor(OColor source, bool callEvent)
		{
			CopyFrom(source, callEvent);
		}

		public void SetColor(OColor source)
		{
			CopyFrom(source, true);
		}

		/// <summary>The colour as RGB: a palette entry is looked up in the workbook's palette (the
		/// default one without a workbook). The part holds no theme yet, so a theme colour gives
		/// <see cref="Color.Empty"/>.</summary>
		public Color GetRGB(IWorkbook book)
		{
			switch (colorType)
			{
				case ColorType.RGB:
					return Color.FromArgb(colorValue);
				case ColorType.Known:
					return book != null ? book.GetPaletteColor((ExcelColors)colorValue) : MellaRio.Core.Spreadsheet.XlsWorkbook.GetDefaultPaletteColor((ExcelColors)colorValue);
				default:
					return Color.Empty;
			}
		}

		public Color GetColor(IWorkbook book)
		{
			return GetRGB(book);
		}

		public Color ToColor(IWorkbook book)
		{
			return GetRGB(book);
		}

		private void Set(ColorType type, int newValue, double newTint)
		{
			colorType = type;
			colorValue = newValue;
			tint = newTint;
			RaiseAfterChange();
		}

		private void RaiseAfterChange()
		{
			AfterChangeHandler handler = AfterChange;
			if (handler != null)
			{
				handler();
			}
		}
	}
}
