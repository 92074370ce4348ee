/*
 * Pairs a label style and a color source made for one chart and colored from its palette,
 * disposing the color source via the finalizer and Dispose pattern.
 */
using System;

	internal class ShapeHolder2 : DisposableBase
	{
		private ColorSource layout;
		private LabelStyle2 style;
		private bool disposed;

		internal ShapeHolder2(ChartModel2 chart)
		{
			style = new LabelStyle2(chart);
			layout = new ColorSource(chart);
			layout.SetColor(chart.GetPalette(false).GetColor(55));
			style.SetColor(chart.GetPalette(false).GetColor(40));
		}

		internal LabelStyle2 Style
		{
			get { return style; }
			set { style = value; }
		}

		public BorderWriter StyleBase
		{
			get { return style; }
		}

		internal ColorSource Layout
		{
			get { return layout; }
			set { layout = value; }
		}

		public FillWriter LayoutBase
		{
			get { return layout; }
		}

		~ShapeHolder2()
		{
			Dispose4(false);
		}

		public void Dispose()
		{
			Dispose4(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose4(bool disposing)
		{
			if (disposed)
			{
				return;
			}
			// Only the current color source is disposed, and only on an explicit Dispose; the flag
			// makes repeat calls do nothing.
			if (disposing && layout != null)
			{
				layout.Dispose();
			}
			disposed = true;
		}
	}
