/*
 * Pairs a ColumnInfo border and a Brush2 fill, both built from the same DataSeriesSource, and
 * exposes each through an internal property, a public interface property and an explicit
 * DrawingContext method. The constructor sets both to ColorPreset.ᜁ with Color.Empty, and disposal
 * releases only the fill brush.
 */
using System;
using System.Drawing;

internal class BorderFillContext : DrawingContext
{
		#region Properties

		internal ColumnInfo Text
		{
			get { return border; }
		}

		public IAxis Format
		{
			get { return border; }
		}

		IAxis DrawingContext.ᜀ()
		{
			return this.Format;
		}

		internal Brush2 Shape
		{
			get { return fill; }
		}

		public ElementWriter Properties
		{
			get { return fill; }
		}

		ElementWriter DrawingContext.ᜁ()
		{
			return this.Properties;
		}

		#endregion

		//Member variables
		private Brush2 fill;
		private ColumnInfo border;
		private bool disposed;

		internal BorderFillContext(DataSeriesSource parent)
		{
			border = new ColumnInfo(parent, PenKind.ᜅ);
			fill = new Brush2(parent, this, BrushKind.ᜃ);

			//  Fill 
			fill.ᜀ(ColorPreset.ᜁ);
			fill.ᜁ(Color.Empty);
			border.ᜀ(ColorPreset.ᜁ);
			border.ᜁ(Color.Empty);
		}

		public void Dispose()
		{
			Dispose9(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose9(bool disposing)
		{
			// The disposed flag makes repeated calls do nothing. The finalizer passes false, so an
			// instance that is finalized without Dispose never calls fill.Dispose.
			if (this.disposed)
			{
				return;
			}
			if (disposing)
			{
				if (this.fill != null)
				{
					this.fill.Dispose();
				}
			}
			this.disposed = true;
		}

		~BorderFillContext()
		{
			this.Dispose9(false);
		}
}
