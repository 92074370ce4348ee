/// <summary>
/// Answers yes or no for a given OperatorExpression.
/// </summary>
internal interface IHandleAcceptor
{
	bool Accept(OperatorExpression expression);
}
