using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Formatter;

namespace MellaRio.Core
{
	/// <summary>
	/// Interface for geometry path of shape.
	/// </summary>
	public interface IGeomPathInfo
	{
		#region Properties
		#region Public
		/// <summary>
		/// Gets or sets a value indicating whether border should be drawn for shape.
		/// </summary>
		bool ShowStroke { get; set;}
		/// <summary>
		/// Gets or sets value indicating whether shape can have extrusion.
		/// </summary>
		bool ExtrusionOk { get; set;}
		/// <summary>
		/// Gets height of shape.
		/// </summary>
		long Height { get; }
		/// <summary>
		/// Gets width of shape.
		/// </summary>
		long Width { get; }
		/// <summary>
		/// Gets or sets shape's fill mode.
		/// </summary>
		PathFillMode FillMode { get; set;}
		/// <summary>
		/// Gets a number of path informations.
		/// </summary>
		int MsoLstCount { get; }
		/// <summary>
		/// Gets path information with a specific index.
		/// </summary>
		MsoPathInfo this[int index] { get; }
		#endregion
		#endregion

		#region Methods
		#region Public
		/// <summary>
		/// Adds new path information.
		/// </summary>
		MsoPathInfo AddMso(MsoPathType type);
		#endregion
		#endregion
	}
}
