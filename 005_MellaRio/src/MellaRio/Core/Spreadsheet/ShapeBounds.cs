/*
 * Holds a shape id together with its CellRange13 bounds. The four edge properties read amag() each
 * time they are called, so they follow a replaced Bounds.
 */
using System.Drawing.Drawing2D;

namespace MellaRio.Core.Spreadsheet
{
	internal class ShapeBounds
	{
		int m_id;
		CellRange13 m_bounds;

		internal int Id
		{
			get
			{
				return m_id;
			}
			set
			{
				m_id = value;
			}
		}

		internal int Left
		{
			get
			{
				// Bounds must be set first; when it is null, reading any edge throws
				// NullReferenceException.
				return this.Bounds.amag().adfu;
			}
		}

		internal int Top
		{
			get
			{
				return this.Bounds.amag().adfv;
			}
		}

		internal int Right
		{
			get
			{
				return this.Bounds.amag().adfw;
			}
		}

		internal int Bottom
		{
			get
			{
				return this.Bounds.amag().adfx;
			}
		}

		internal CellRange13 Bounds
		{
			get
			{
				return this.m_bounds;
			}
			set
			{
				this.m_bounds = value;
			}
		}
	}
}
