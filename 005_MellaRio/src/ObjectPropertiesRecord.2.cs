/*
 * Drawing shape of the object-properties kind whose accessors read and write entries in the host
 * shape's property table by numeric key, casting between stored ints and enums. Getters pass 0 as
 * the second GetValue argument for the two PrintKind keys and 1 for the others. Setters always
 * write at LevelCode.Default. Several accessor pairs have different getter and setter names for
 * one key.
 */
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;

internal class ObjectPropertiesRecord : DrawingShapeBase
{
	#region Constructors
	/// <summary>
	/// Uses ShapeKind3.None; the other constructor lets the caller choose the shape kind.
	/// </summary>
	internal ObjectPropertiesRecord(DrawingEnvironment A_0)
		: base(A_0, RecordKind2.ObjectProperties, ShapeKind3.None, A_0)
	{
	}

	internal ObjectPropertiesRecord(DrawingEnvironment A_0, ShapeKind3 A_1)
		: base(A_0, RecordKind2.ObjectProperties, A_1, A_0)
	{
	}
	#endregion

	#region class properties


	internal PrintKind AnchorType()
	{
		return (PrintKind)GetHost().GetPropertyTable().GetValue(0x1D0, 0);
	}

	internal void AnchorType(PrintKind A_0)
	{
		GetHost().GetPropertyTable().SetValue(0x1D0, LevelCode.Default, (int)A_0);
	}

	internal ChartPartFlag Style()
	{
		return (ChartPartFlag)GetHost().GetPropertyTable().GetValue(0x1D2, 1);
	}

	internal void Style(ChartPartFlag A_0)
	{
		GetHost().GetPropertyTable().SetValue(0x1D2, LevelCode.Default, (int)A_0);
	}

	/// <summary>
	/// Reads key 0x1D3, the same key Fill2 writes.
	/// </summary>
	internal FillFlag Fill3()
	{
		return (FillFlag)GetHost().GetPropertyTable().GetValue(0x1D3, 1);
	}

	internal void Fill2(FillFlag A_0)
	{
		GetHost().GetPropertyTable().SetValue(0x1D3, LevelCode.Default, (int)A_0);
	}

	internal PrintKind AnchorMode()
	{
		return (PrintKind)GetHost().GetPropertyTable().GetValue(0x1D1, 0);
	}

	internal void AnchorMode(PrintKind A_0)
	{
		GetHost().GetPropertyTable().SetValue(0x1D1, LevelCode.Default, (int)A_0);
	}

	internal ChartPartFlag Weight()
	{
		return (ChartPartFlag)GetHost().GetPropertyTable().GetValue(0x1D4, 1);
	}

	internal void Weight(ChartPartFlag A_0)
	{
		GetHost().GetPropertyTable().SetValue(0x1D4, LevelCode.Default, (int)A_0);
	}

	internal FillFlag Border()
	{
		return (FillFlag)GetHost().GetPropertyTable().GetValue(0x1D5, 1);
	}

	internal void Border(FillFlag A_0)
	{
		GetHost().GetPropertyTable().SetValue(0x1D5, LevelCode.Default, (int)A_0);
	}

	#endregion

	#region Copy
	/// <summary>
	/// Only the base shape state is copied, since every property here lives in the host's property
	/// table.
	/// </summary>
	internal void CopyFrom(ObjectPropertiesRecord A_0, CopyContext A_1)
	{
		base.CopyFrom(A_0, A_1);
	}
	#endregion
}
