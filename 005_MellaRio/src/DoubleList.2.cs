/*
 * Keeps doubles in a backing array with a separate count, so the array can be longer than Count.
 * Add grows the array when it is full, RemoveRange closes a gap, and ToArray copies only the used
 * part.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// List of double values.
/// </summary>
/// <exclude/>
internal partial class DoubleList {
	double[] _data;
	int _autoIncreaseSize;
	int _count;
	public DoubleList(int size, int _iAutoIncreaseSize) {
		_data = new double [size];
		_autoIncreaseSize = _iAutoIncreaseSize;
	}
	public int Count {
		get { return _count; }
	}
	public void Add(double _dValue) {
		if (_count == _data.Length) {
			// A full array grows by the fixed step, or doubles when the step is below 1: with 4
			// items and step 0 it grows to 8.
			int iIncrease = _autoIncreaseSize < 1 ? _count : _autoIncreaseSize;
			int iSize = _count + iIncrease;
			double[] arrData = new double [iSize];
			Array.Copy(_data, 0, arrData, 0, _count);
			_data = arrData;
		}
		_data[_count++] = _dValue;
	}
	public double this[int index] {
		get { return _data[index]; }
	}
	/// <summary>
	/// Removes the indexes from _iTo up to but not including _iFrom by shifting the tail down: with
	/// 10 items, (2, 5) leaves 7.
	/// </summary>
	public void RemoveRange(int _iTo, int _iFrom) {
		if (_count > _iFrom)
			Array.Copy(_data, _iFrom, _data, _iTo, _count - _iFrom);
		_count -= _iFrom - _iTo;
	}
	public double[] ToArray() {
		double[] arrData = new double [_count];
		Array.Copy(_data, 0, arrData, 0, _count);
		return arrData;
	}
	public double[] Items {
		get { return _data; }
	}
}
