/// <summary>
/// Pairs an Expression2, passed to the base with optional operands or operand arrays, with two
/// bytes fixed at construction; GetFirstValue returns the first and __n5feceb66ffc86f38d952786c the
/// second, each as an int from 0 to 255, and IsActive always reports false.
/// </summary>
internal class BytePairNode : PairBase {
	public BytePairNode(Expression2 expression, byte firstValue, byte secondValue) : base(expression) {
		ajqc = firstValue;
		ajqd = secondValue;
	}

	public BytePairNode(Expression2 expression, Expression2 left, Expression2 right, byte firstValue, byte secondValue) : base(expression, left, right) {
		ajqc = firstValue;
		ajqd = secondValue;
	}

	public BytePairNode(Expression2 expression, Expression2[] leftItems, Expression2[] rightItems, byte firstValue, byte secondValue) : base(expression, leftItems, rightItems) {
		ajqc = firstValue;
		ajqd = secondValue;
	}

	public override int __n5feceb66ffc86f38d952786c() {
		return ajqd & 0xFF;
	}

	public override int GetFirstValue() {
		return ajqc & 0xFF;
	}

	public override bool IsActive() {
		return false;
	}
}
