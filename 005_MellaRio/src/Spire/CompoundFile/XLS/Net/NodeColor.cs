namespace Spire.CompoundFile.XLS.Net
{
	/// <summary>
	/// Colors of rb-tree nodes
	/// </summary>	
	internal enum NodeColor

	{
		/// <summary>
		/// Red is zero, so default(NodeColor) is Red.
		/// </summary>
		Red = 0,

		Black = 1
	}
}
