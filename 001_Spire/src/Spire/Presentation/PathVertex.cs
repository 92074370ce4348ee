/*
 * Graph vertex for path processing: it stores one coordinate as doubles, as a Point2D and as a
 * single-precision PointF, all fixed at construction. It also carries traversal data (a neighbor
 * array and a visited flag) and its own VertexLinks and VertexState objects, reached through
 * accessors.
 */
using System.Drawing;

namespace Spire.Presentation
{
	internal sealed class PathVertex
	{
		private double x;

		private double y;

		private Spire.Presentation.VertexLinks links;

		/// <summary>
		/// Float copy of the coordinate; precision beyond single precision is lost.
		/// </summary>
		private System.Drawing.PointF pointF;

		private Spire.Presentation.Point2D point;

		/// <summary>
		/// Null until SetNeighbors is called.
		/// </summary>
		private Spire.Presentation.PathVertex[] neighbors;

		private bool visited;

		private Spire.Presentation.VertexState state;

		public double X()
		{
			return this.x;
		}

		public double Y()
		{
			return this.y;
		}

		public Spire.Presentation.Point2D Point()
		{
			return this.point;
		}

		public System.Drawing.PointF PointF()
		{
			return this.pointF;
		}

		public Spire.Presentation.VertexLinks Links()
		{
			return this.links;
		}

		public Spire.Presentation.VertexState State()
		{
			return this.state;
		}

		public PathVertex(double A_0, double A_1)
		{
			this.x = A_0;
			this.y = A_1;
			this.point = new Spire.Presentation.Point2D(A_0, A_1);
			this.pointF = new System.Drawing.PointF((float)A_0, (float)A_1);
			this.links = new Spire.Presentation.VertexLinks();
			this.neighbors = null;
			this.visited = false;
			this.state = new Spire.Presentation.VertexState();
		}

		/// <summary>
		/// Copies only the coordinate; the new vertex gets its own links and state, no neighbors
		/// and an unvisited flag.
		/// </summary>
		public PathVertex(Spire.Presentation.PathVertex A_0) : this(A_0.X(), A_0.Y())
		{
		}

		/// <summary>
		/// Two vertices count as near when X and Y each differ within a tolerance of about 1e-5
		/// (the single-precision value of 1e-5). The check is made per axis, not by distance.
		/// </summary>
		public bool IsNear(Spire.Presentation.PathVertex A_0)
		{
			double num =this.X() - A_0.X();
			return Spire.Presentation.Tolerance.IsZero(num, 9.99999974737875E-06) && Spire.Presentation.Tolerance.IsZero(this.Y() - A_0.Y(), 9.99999974737875E-06);
		}

		internal Spire.Presentation.PathVertex[] Neighbors()
		{
			return this.neighbors;
		}

		internal void SetNeighbors(Spire.Presentation.PathVertex[] A_0)
		{
			this.neighbors = A_0;
		}

		internal bool IsVisited()
		{
			return this.visited;
		}

		internal void SetVisited(bool A_0)
		{
			this.visited = A_0;
		}
	}
}
