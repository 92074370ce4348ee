/*
 * Orders GridHost objects for sorting by their ᜂ value, then by ᜁ when ᜂ matches. A null x sorts
 * first, and only the same reference compares equal.
 */
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// [排序比较自定义]
/// </summary>
internal class ObjectPositionComparer : IComparer
{
	int IComparer.Compare(Object x, Object y)
	{
		//比较行列(先列后行)
		if (x == null)
			return -1;

		if (y == null)
			return 1;

		if (x == y)
			return 0;

		GridHost _X = (GridHost)x;
		GridHost _Y = (GridHost)y;

		//列比较
		if (_X.ᜂ < _Y.ᜂ)
		{
			return -1;
		}
		else if (_X.ᜂ == _Y.ᜂ)
		{
			//行比较
			if (_X.ᜁ > _Y.ᜁ)
				return 1;
			else
				return -1;
		}

		return 1;
	}
}
