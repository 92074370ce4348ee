/*
 * Holds the data for one animation motion path: its target, whether the path is closed, its point
 * array and the kind of points it uses. Point arrays passed to the constructor or to SetPoints are
 * cloned, so later changes to the caller's array do not reach the stored path. GetPoints returns
 * the stored array itself, not a copy.
 */
using System.Drawing;
using Drawing = Spire.Presentation.Drawing;

internal struct MotionPathData
{
	internal MotionPathTarget PathTarget;
	internal bool IsClosed;
	internal PointF[] PathPoints;
	internal Drawing.Animation.MotionPathPointsType PointsType;

	[System.Runtime.CompilerServices.SpecialName]
	public PointF[] GetPoints()
	{
		return this.PathPoints;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPoints(PointF[] points)
	{
		// Points must not be null here, while the constructor accepts null.
		this.PathPoints = (PointF[])points.Clone();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public MotionPathTarget GetTarget()
	{
		return this.PathTarget;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTarget(MotionPathTarget target)
	{
		this.PathTarget = target;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetClosed()
	{
		return this.IsClosed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetClosed(bool closed)
	{
		this.IsClosed = closed;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Drawing.Animation.MotionPathPointsType GetPointsType()
	{
		return this.PointsType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPointsType(Drawing.Animation.MotionPathPointsType pointsType)
	{
		this.PointsType = pointsType;
	}

	internal MotionPathData(MotionPathTarget target, PointF[] points, Drawing.Animation.MotionPathPointsType pointsType, bool closed)
	{
		this.IsClosed = closed;
		this.PathTarget = target;
		this.PointsType = pointsType;
		// PathPoints stays null when no points are given.
		this.PathPoints = null;

		if (points != null)
			this.PathPoints = (PointF[])points.Clone();
	}
}
