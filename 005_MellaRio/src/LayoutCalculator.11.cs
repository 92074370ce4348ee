using System;
using System.Drawing;
using System.Collections;

internal partial class LayoutCalculator
{
	/// <summary>
	/// Checks whether the first series of two lists belong to compatible kinds
	/// and the axes of the data do not both block the combination.
	/// </summary>
	/// <param name="data">The chart data.</param>
	/// <param name="startLines">The <see cref="IList"/> with start lines.</param>
	/// <param name="endLines">The <see cref="IList"/> with end lines.</param>
	/// <returns>Whether the ranges match or not.</returns>
	private static bool AreRangesEqual(ChartData2 data, IList startLines, IList endLines)
	{
		if (startLines.Count == 0 || endLines.Count==0)
			return false;
		AxisScale _firstGroupType = data.afnj();
		AxisScale _secondGroupType = data.afnk();

		ChartSeries2 _startElement = (ChartSeries2)startLines[0];
		ChartSeries2 _endElement = (ChartSeries2)endLines[0];

		TokenKind3 _startKind = _startElement.__n4a44dc15364204a80fe80e90();
		TokenKind3 _endKind = _endElement.__n4a44dc15364204a80fe80e90();

		bool _matches;
		if (_startKind == TokenKind3.Line
			|| _startKind == TokenKind3.LineStacked
			|| _startKind == TokenKind3.LinePercentStacked
			|| _startKind == TokenKind3.LineMarkers)
		{
			_matches = _endKind == TokenKind3.Line
				|| _endKind == TokenKind3.LineStacked
				|| _endKind == TokenKind3.LinePercentStacked
				|| _endKind == TokenKind3.LineMarkers;
		}
		else if (_startKind == TokenKind3.Bar
			|| _startKind == TokenKind3.BarStacked
			|| _startKind == TokenKind3.BarPercentStacked)
		{
			_matches = _endKind == TokenKind3.Bar
				|| _endKind == TokenKind3.BarStacked
				|| _endKind == TokenKind3.BarPercentStacked;
		}
		else if (_startKind == TokenKind3.Scatter)
		{
			_matches = _endKind == TokenKind3.Scatter;
		}
		else
		{
			return false;
		}

		if (!_matches)
			return false;

		return !_firstGroupType.__n19581e27de7ced00ff1ce50b()
			|| !_secondGroupType.__n19581e27de7ced00ff1ce50b();
	}

	/// <summary>
	/// Selects the first group type that is set, falling back to the first one.
	/// </summary>
	/// <param name="data">The chart data.</param>
	/// <returns>The selected <see cref="AxisScale"/>.</returns>
	private static AxisScale SelectBoundary(ChartData2 data)
	{
		AxisScale _firstGroupType = data.afnj();
		AxisScale _secondGroupType = data.afnk();

		if (_firstGroupType.__n19581e27de7ced00ff1ce50b())
			return _firstGroupType;

		if (_secondGroupType.__n19581e27de7ced00ff1ce50b())
			return _secondGroupType;

		return _firstGroupType;
	}

	/// <summary>
	/// Selects the group type opposite to <see cref="SelectBoundary"/>.
	/// </summary>
	/// <param name="data">The chart data.</param>
	/// <returns>The selected <see cref="AxisScale"/>.</returns>
	private static AxisScale SelectAlternateBoundary(ChartData2 data)
	{
		AxisScale _firstGroupType = data.afnj();
		AxisScale _secondGroupType = data.afnk();

		if (_firstGroupType.__n19581e27de7ced00ff1ce50b())
			return _secondGroupType;

		if (!_secondGroupType.__n19581e27de7ced00ff1ce50b())
			return _secondGroupType;

		return _firstGroupType;
	}

	/// <summary>
	/// Merges the bounds of two lists of lines.
	/// </summary>
	/// <param name="startLines"> The start elements. </param>
	/// <param name="endLines"> The end elements. </param>
	/// <param name="min">The min value.</param>
	/// <param name="max">The max value.</param>
	/// <param name="scale">The scale.</param>
	/// <returns>Whether all items of both lists match.</returns>
	internal static bool TryGetCombinedBounds(ArrayList startLines, ArrayList endLines, out double min, out double max, AxisScale scale)
	{
		double _minStart, _maxStart, _min, _max;

		ComputeBounds(startLines, out _minStart, out _maxStart, scale);
		ComputeBounds(endLines, out _min, out _max, scale);

		min = _minStart < _min ? _minStart : _min;
		max = _max > _maxStart ? _max : _maxStart;

		if(!scale.__n670671cd97404156226e5079())
		{
			min = scale.__ne7f6c011776e8db7cd330b54() ?
				MathUtil2.awkm(scale.__nf5ca38f748a1d6eaf726b8a4()) : scale.__nf5ca38f748a1d6eaf726b8a4();
		}

		if(!scale.__n59e19706d51d39f66711c265())
		{
			max = scale.__ne7f6c011776e8db7cd330b54() ?
				MathUtil2.awkm(scale.__nb17ef6d19c7a5b1ee83b907c()) : scale.__nb17ef6d19c7a5b1ee83b907c();
		}

		return AllItemsMatch(startLines) && AllItemsMatch(endLines);
	}

	/// <summary>
	/// Gets min/max values on <see cref="ArrayList"/> with lines.
	/// </summary>
	/// <param name="lines">The lines of groups.</param>
	/// <param name="min">The min value.</param>
	/// <param name="max">The max value.</param>
	/// <param name="scale">The scale.</param>
	internal static void ComputeBounds(ArrayList lines, out double min, out double max, AxisScale scale)
	{
		double _min, _max;
		ArrayList _minmaxs = LayoutCalculator.GroupIntoRuns(lines);

		min = 0.0;
		max = 0.0;

		for(int i = 0; i < _minmaxs.Count; ++i)
		{
			LayoutCalculator.GetBounds((ArrayList) _minmaxs[i], out _min, out _max, scale);

			if(i == 0)
			{
				min = _min;
				max = _max;
			}
			else
			{
				if(_min < min)
				{
					min = _min;
				}

				if(_max > max)
				{
					max = _max;
				}
			}
		}
	}

	/// <summary>
	/// Copies scale settings from another scale.
	/// </summary>
	/// <param name="target">The target scale.</param>
	/// <param name="source">The source scale.</param>
	private static void CopyFormat(AxisScale target, AxisScale source)
	{
		target.odt = source.odt;
		target.__n4e07408562bedb8b60ce05c1(source.__nb17ef6d19c7a5b1ee83b907c());
		target.__nef2d127de37b942baad06145(source.__nf5ca38f748a1d6eaf726b8a4());
		target.oep(source.__ne629fa6598d732768f7c726b());
		target.oei(source.__n8527a891e224136950ff32ca());
		target.oei(source.__n9400f1b21cb527d7fa3d3eab());
		target.oem(source.__n4ec9599fc203d176a301536c());
	}

	/// <summary>
	/// Stores values
	/// </summary>
	/// <param name="scale">The scale.</param>
	private static void SyncCachedSize(AxisScale scale)
	{
		scale.odg = scale.odt;
		scale.odh = scale.__nb17ef6d19c7a5b1ee83b907c();
		scale.odi = scale.__nf5ca38f748a1d6eaf726b8a4();
		scale.odj = scale.__n8527a891e224136950ff32ca();
		scale.odk = scale.__n4ec9599fc203d176a301536c();
	}

	/// <summary>
	/// Checks whether every line matches.
	/// </summary>
	/// <param name="lines">The lines.</param>
	/// <returns>Whether all lines match.</returns>
	private static bool AllItemsMatch(IList lines)
	{
		bool _result = true;

		foreach(ChartSeries2 _element in lines)
		{
			if(_element.mce())
			{
				continue;
			}
			_result = false;
			break;
		}

		return _result;
	}

	/// <summary>
	/// Checks whether every line matches the alternate condition.
	/// </summary>
	/// <param name="lines">The lines.</param>
	/// <returns>Whether all lines match.</returns>
	private static bool AllItemsMatchAlt(IList lines)
	{
		bool _result = true;

		foreach(ChartSeries2 _element in lines)
		{
			if(_element.mcd())
			{
				continue;
			}

			_result = false;
			break;
		}

		return _result;
	}

	/// <summary>
	/// Computes the range and the units of the scale and fills the list of values.
	/// </summary>
	/// <param name="context">The render context.</param>
	/// <param name="scale">The scale.</param>
	/// <param name="maxValue">The max value.</param>
	/// <param name="minValue">The min value.</param>
	/// <param name="isStacked">The is stacked.</param>
	/// <param name="values">The values.</param>
	/// <param name="kind">The kind.</param>
	/// <param name="area">The area.</param>
	/// <param name="isHorizontal">The is horizontal.</param>
	/// <param name="series">The series.</param>
	internal static void ApplyLayout(RenderContext3 context, AxisScale scale, double maxValue, double minValue, bool isStacked, ArrayList values, TokenKind3 kind, Rectangle area, bool isHorizontal, ChartSeries2 series)
	{
		if(scale.__ne7f6c011776e8db7cd330b54())
		{
			LayoutCalculator.RenderCellContent(context, scale, maxValue, minValue, values, kind, area, isHorizontal, series);
			return;
		}

		double _sourceMax = maxValue;
		double _sourceMin = minValue;
		ChartData2 _parentPlotType = scale.oen();
		bool _hasColorCategory = IsKeywordToken(kind);

		if(maxValue == minValue && maxValue == 0.0)
		{
			double _height = 1.2;
			if(IsOperatorToken(kind) || _hasColorCategory || scale.oen().afno() || IsSeparatorToken(kind) || !isStacked)
			{
				_height = 1.0;
			}

			scale.__n4e07408562bedb8b60ce05c1(_height);
			maxValue = _height;
			_sourceMax = _height;
			scale.__nef2d127de37b942baad06145(0.0);

			if(_hasColorCategory && scale.__n785f3ec7eb32f30b90cd0fcf().__nd4735e3a265e16eee03f5971() == "")
			{
				scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
				scale.__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c(false);
			}
		}
		else if(maxValue <= minValue)
		{
			if(!scale.__n59e19706d51d39f66711c265() && scale.__n670671cd97404156226e5079())
			{
				scale.__nef2d127de37b942baad06145(maxValue - 1.0);
				minValue = scale.__nf5ca38f748a1d6eaf726b8a4();
			}
			else if(scale.__n59e19706d51d39f66711c265() && !scale.__n670671cd97404156226e5079())
			{
				scale.__n4e07408562bedb8b60ce05c1(minValue + 1.0);
				maxValue = scale.__nb17ef6d19c7a5b1ee83b907c();
			}
		}

		bool _isMaxAuto = scale.__n59e19706d51d39f66711c265();
		bool _isMinAuto = scale.__n670671cd97404156226e5079();
		double _majorUnit = 0.0;
		int _barWidthCoef = 1;

		if(_hasColorCategory)
		{
			if(maxValue == 100.0 && scale.__n59e19706d51d39f66711c265())
			{
				scale.__n4e07408562bedb8b60ce05c1(100.0);
			}

			if(minValue == -100.0 && scale.__n670671cd97404156226e5079())
			{
				scale.__nef2d127de37b942baad06145(-100.0);
			}
		}

		double _minLimitOffset = 0.0;
		double _maxLimitOffset = 0.0;

		LayoutCalculator.ComputeCellAnchor(
			ref _minLimitOffset, ref _maxLimitOffset,
			ref minValue, ref maxValue, ref _majorUnit, ref _barWidthCoef,
			scale, isHorizontal, _sourceMax, _sourceMin, _isMaxAuto, _isMinAuto, _hasColorCategory);

		if(!scale.__n624b60c58c9d8bfb6ff1886c())
		{
			if(!scale.__n35135aaa6cc23891b40cb3f3() && scale.__n8527a891e224136950ff32ca() < scale.__n4ec9599fc203d176a301536c())
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
			}

			if(_majorUnit < scale.__n4ec9599fc203d176a301536c())
			{
				_majorUnit = scale.__n4ec9599fc203d176a301536c();
			}
		}

		BuildTickSequence(scale, _barWidthCoef, _majorUnit, _maxLimitOffset, _minLimitOffset, values, _sourceMax, _sourceMin, _isMaxAuto, _isMinAuto, _hasColorCategory);
		int _textWidth = ComputeTextWidth(context, scale, isHorizontal, series, area);

		int _availableSize = 0;
		if(scale.oen().afno())
		{
			if(isHorizontal)
			{
				_availableSize = (int)scale.oen().afnn().hcg();
			}
			else
			{
				_availableSize = (int)scale.oen().afnn().hci();
			}
		}
		else
		{
			if(isHorizontal)
			{
				_availableSize = area.Width;
			}
			else
			{
				_availableSize = area.Height;
			}
		}

		bool _isSmallArea = area.Height <= 15
			|| area.Height <= _parentPlotType.afnj().__n785f3ec7eb32f30b90cd0fcf().__n5feceb66ffc86f38d952786c().Height;
		int _minCount = _isSmallArea ? 2 : 3;

		double _fraction;
		while(scale.__n35135aaa6cc23891b40cb3f3() && values.Count > _minCount && _textWidth > _availableSize && _availableSize != 0)
		{
			SplitMantissa(_majorUnit, out _majorUnit, out _fraction);
			_majorUnit *= 10.0;
			BuildTickSequence(scale, _barWidthCoef, _majorUnit, _maxLimitOffset, _minLimitOffset, values, _sourceMax, _sourceMin, _isMaxAuto, _isMinAuto, _hasColorCategory);
			_textWidth = ComputeTextWidth(context, scale, isHorizontal, series, area);
		}

		if(values.Count < 2)
		{
			return;
		}

		scale.__n4e07408562bedb8b60ce05c1((double)values[0]);
		scale.__nef2d127de37b942baad06145((double)values[values.Count - 1]);

		if(scale.__n35135aaa6cc23891b40cb3f3())
		{
			scale.oei(_majorUnit);
		}

		if(scale.__n624b60c58c9d8bfb6ff1886c())
		{
			scale.oem(scale.__n8527a891e224136950ff32ca() / 5.0);
		}
	}
}
