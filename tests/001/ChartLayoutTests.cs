using System;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// The chart side's regression steps (RegressionMath, first commit: the least-squares fit that a linear trendline
	// draws, and the correlation), with their error values where a result is undefined.
	public class ChartLayoutTests
	{
		[Fact]
		public void LeastSquaresFitRecoversTheLineThroughExactPoints()
		{
			// y = 3 + 2x at x = 1..5: one coefficient, then the intercept; R² is 1.
			double[] y = { 5d, 7d, 9d, 11d, 13d };
			double[][] x = { new[] { 1d }, new[] { 2d }, new[] { 3d }, new[] { 4d }, new[] { 5d } };
			object[][] fit = RegressionMath.FitLinearModel(y, x);
			Assert.Equal(2d, (double)fit[0][0], 9);
			Assert.Equal(3d, (double)fit[0][1], 9);
			Assert.Equal(1d, (double)fit[2][0], 9);

			double[] line = RegressionMath.FitSimpleLine(new[] { 2d, 4d, 6d }, new[] { 1d, 2d, 3d }, true);
			Assert.Equal(new[] { 2d, 0d }, line);
		}

		[Fact]
		public void FlatDataGivesTheFormulaErrorValues()
		{
			// A constant series has no spread: the correlation is #DIV/0!, and a fit whose coefficients all come out
			// zero reports #NUM! in the F slot.
			Assert.Equal(FormulaErrorType.DivideByZero, RegressionMath.ComputeSampleCorrelation(new[] { 1d, 2d, 3d }, new[] { 4d, 4d, 4d }));
			Assert.Equal(1d, (double)RegressionMath.ComputeSampleCorrelation(new[] { 1d, 2d, 3d }, new[] { 2d, 4d, 6d }), 12);

			object[][] flat = RegressionMath.FitLinearModel(new[] { 4d, 4d, 4d }, new[] { new[] { 1d }, new[] { 2d }, new[] { 3d } });
			Assert.Equal(FormulaErrorType.Number, flat[3][0]);
			Assert.Equal(2d, (double)flat[3][1]);
		}
	}
}
