// Written for this build: the task pane that frmMain creates and that no file held.
namespace Spire.TransKing.Utils.TaskPaneEx
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	/// <summary>
	/// A pane with a blue gradient background that stacks its <see cref="ExpandoView"/>s from the top,
	/// one below the other, and moves them up or down when one of them collapses or expands.
	/// </summary>
	public class TaskPane : ScrollableControl, ISupportInitialize
	{
		private const int Gap = 8;
		private readonly ExpandoCollection m_Expandos;
		private bool m_Initializing;

		public TaskPane()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			m_Expandos = new ExpandoCollection(this);
		}

		public ExpandoCollection Expandos
		{
			get { return m_Expandos; }
		}

		/// <summary>
		/// Registers the control's licence. This stand-in holds no licence, so it always refuses.
		/// </summary>
		public void LicenseRegister(string key)
		{
			throw new LicenseException(typeof(TaskPane), this, "TaskPane: no licence");
		}

		/// <summary>Drops a registration; this stand-in never holds one, so there is nothing to drop.</summary>
		public void ExpireUnsafeUnRegister()
		{
		}

		public void BeginInit()
		{
			m_Initializing = true;
		}

		public void EndInit()
		{
			m_Initializing = false;
			DoLayout();
		}

		/// <summary>Places the expandos one below the other, each as wide as the pane.</summary>
		internal void DoLayout()
		{
			if (m_Initializing)
				return;
			int y = Gap + AutoScrollPosition.Y;
			foreach (ExpandoView exp in m_Expandos)
			{
				exp.SetBounds(Gap, y, Math.Max(0, ClientSize.Width - 2 * Gap), exp.Height);
				y += exp.Height + Gap;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			DoLayout();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
			{
				using (LinearGradientBrush b = new LinearGradientBrush(ClientRectangle, Color.FromArgb(123, 162, 231), Color.FromArgb(99, 117, 214), LinearGradientMode.Vertical))
					e.Graphics.FillRectangle(b, ClientRectangle);
			}
			base.OnPaint(e);
		}

		/// <summary>The expandos of a pane, in the order they stand from the top.</summary>
		public class ExpandoCollection : List<ExpandoView>
		{
			private readonly TaskPane m_Owner;

			internal ExpandoCollection(TaskPane owner)
			{
				m_Owner = owner;
			}

			public new void Add(ExpandoView expando)
			{
				base.Add(expando);
				expando.SizeChanged += delegate { m_Owner.DoLayout(); };
				m_Owner.Controls.Add(expando);
				m_Owner.DoLayout();
			}

			public new void AddRange(IEnumerable<ExpandoView> expandos)
			{
				foreach (ExpandoView expando in expandos)
					Add(expando);
			}
		}
	}
}
