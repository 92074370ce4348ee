using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core
{
	/// <summary>
	/// Interface for elements, which can have geometry path.
	/// </summary>
	public interface IGeomPath
	{
		#region Properties
		#region Public
		/// <summary>
		/// Gets collection of <see cref="ShapeSegmentPath"/> objects.
		/// </summary>
		CollectionExtended<ShapeSegmentPath> SegmentPaths { get; }
		#endregion
		#endregion
	}
}
