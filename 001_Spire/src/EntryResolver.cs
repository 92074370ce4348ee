/*
 * Holds per-instance drawing state, including a System.Drawing Graphics canvas and a color
 * palette, and exposes a readonly layout options object through a getter.
 */
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Drawing.Imaging;

internal sealed partial class EntryResolver
{
	private DocumentContext renderState;

	private DataStore viewportBounds;

	private DataStore clipBounds;

	private CorePropertiesEntry layoutCache;

	private ColorPalette palette;

	private ChangeTracker textMetrics;

	internal ImageLoader RenderTarget;

	internal System.Drawing.Graphics Canvas;

	private BrushCache brushCache;

	/// <summary>
	/// Readonly, so this field can be assigned only in a constructor or initializer.
	/// </summary>
	private readonly LayoutContext renderOptions;

	private ContentTypeMap imageCache;

	/// <summary>
	/// Static, so every instance shares this one dictionary.
	/// </summary>
	private static readonly IDictionary Properties;

	internal static string DefaultLabel;

	internal LayoutContext GetRenderOptions()
	{
		return this.renderOptions;
	}
}
