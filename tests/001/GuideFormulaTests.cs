using System.Collections;
using Xunit;

namespace Enterprise.Tests.Part1
{
	// AnimationEffectTables.ComputeLayout is the step that adds a guide formula to a preset geometry: operands that are
	// all plain values fold to a value, the identities of prod/sumangle give an operand back, and a formula that is
	// already in the list is referred to again instead of being added twice.
	public class GuideFormulaTests
	{
		private const long Guide0 = AnimationEffectTables.NegativeBase - AnimationEffectTables.Bias - 1L;

		[Fact]
		public void Guide_formulas_fold_constants_and_are_shared()
		{
			ArrayList formulas = new ArrayList();
			Assert.Equal(6L, AnimationEffectTables.ComputeLayout(formulas, EffectKind.prod, 3, 4, 2));
			Assert.Equal(7L, AnimationEffectTables.ComputeLayout(formulas, EffectKind.ifelse, 1, 7, 9));
			Assert.Empty(formulas);

			Assert.Equal(Guide0, AnimationEffectTables.ComputeLayout(formulas, EffectKind.sumangle, Guide0, 5, 5));
			Assert.Equal(0L, AnimationEffectTables.ComputeLayout(formulas, EffectKind.prod, Guide0, 0, 7));
			Assert.Empty(formulas);

			long first = AnimationEffectTables.ComputeLayout(formulas, EffectKind.prod, Guide0, 2, 3);
			Assert.Equal(Guide0, first);
			Assert.Single(formulas);
			Assert.Equal(first, AnimationEffectTables.ComputeLayout(formulas, EffectKind.prod, Guide0, 2, 3));
			Assert.Single(formulas);
			Assert.Equal(Guide0 - 1, AnimationEffectTables.ComputeLayout(formulas, EffectKind.prod, Guide0, 3, 2));
			Assert.Equal(2, formulas.Count);
		}
	}
}
