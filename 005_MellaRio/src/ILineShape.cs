/*
 * A disposable line shape with an id, text, start and end line styles, a stream and an owner.
 */
using System;

internal interface ILineShape : IDisposable
{
	ShapeStream Stream
	{
		get;
	}

	int Id
	{
		get;
		set;
	}

	string Text
	{
		get;
		set;
	}

	BorderLineStyle StartLineStyle
	{
		get;
		set;
	}

	BorderLineStyle EndLineStyle
	{
		get;
		set;
	}

	ShapeOwner Owner
	{
		get;
	}
}
