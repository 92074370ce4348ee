/*
 * Holds a mutable set of shape state fields, with most short fields preset to -1 and the edge,
 * offset, stamp and lock fields left at zero or false.
 */
using System;
using System.Drawing;

internal class ShapeState : ICloneable
{
	internal short FirstIndex = -1;

	internal short SecondIndex = -1;

	internal short ThirdIndex = -1;

	internal Color AccentColor = Color.Black;

	internal int Thickness = 3;

	internal bool IsVisible = true;

	internal short MinRow = -1;

	internal short MinColumn = -1;

	internal short MaxRow = -1;

	internal short MaxColumn = -1;

	internal short CurrentRow = -1;

	internal short CurrentColumn = -1;

	internal short Level = -1;

	/// <summary>
	/// Starts at -2, unlike the -1 used by the neighbouring short fields.
	/// </summary>
	internal short Phase = -2;

	internal short Step = -1;

	internal short Depth = -1;

	internal short Anchor = -1;

	internal short RightEdge;

	internal short Tag = -1;

	internal uint Revision;

	internal ushort Marker;

	internal uint Stamp;

	internal bool IsLocked;

	internal int Offset;

	internal short LeftEdge;

	internal short TopEdge;

	public object Clone()
	{
		// MemberwiseClone copies each field directly; since Color and the other field types are
		// structs, the copy shares no mutable state with the original.
		return base.MemberwiseClone();
	}
}
