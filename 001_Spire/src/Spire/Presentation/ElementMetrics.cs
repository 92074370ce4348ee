/*
 * Immutable holder for an element's width, height, depth and spacing plus visible and enabled
 * flags, set once in the constructor and read through the accessor methods.
 */
namespace Spire.Presentation
{
	internal class ElementMetrics
	{
		private readonly int depth;

		private readonly int spacing;

		private readonly int width;

		private readonly int height;

		private readonly bool visible;

		private readonly bool enabled;

		/// <summary>
		/// Arguments are width, height, depth, spacing, visible, enabled in that order, which
		/// differs from the field declaration order.
		/// </summary>
		internal ElementMetrics(int A_0, int A_1, int A_2, int A_3, bool A_4, bool A_5)
		{
			this.width = A_0;
			this.height = A_1;
			this.depth = A_2;
			this.spacing = A_3;
			this.visible = A_4;
			this.enabled = A_5;
		}

		public int Width()
		{
			return this.width;
		}

		public int Height()
		{
			return this.height;
		}

		public int Depth()
		{
			return this.depth;
		}

		public int Spacing()
		{
			return this.spacing;
		}

		public bool IsVisible()
		{
			return this.visible;
		}

		public bool IsEnabled()
		{
			return this.enabled;
		}
	}
}
