namespace MellaRio.Core
{
	/// <summary>
	/// IGeomPathShape.
	/// </summary>
	public interface IGeomPathShape : IShape, IPrstGeomShape, IExcelApplication
	{
		#region Methods
		#region Public
		/// <summary>
		/// Adds new path information.
		/// </summary>
		IGeomPathInfo AddPath();
		#endregion
		#endregion

		#region Properties
		#region Public
		/// <summary>
		/// Gets path information by index.
		/// </summary>
		IGeomPathInfo this[int index] { get; }
		#endregion
		#endregion
	}
}
