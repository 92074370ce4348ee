/*
 * Constructor-only partial of RecordReader2 that forwards both arguments to ExtendedFormat's
 * constructor.
 */
using System;


internal partial class RecordReader2 : ExtendedFormat
{
	#region Constructors

	internal RecordReader2(ObjectHandle colBuild, Object sheet)
		: base(colBuild, sheet)
	{
	}

	#endregion
}
