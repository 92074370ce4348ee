/// <summary>
/// Selection contract that reports its EvalMode, and inserts, tests, removes, finds and moves
/// ranges, each within an EvaluationContext.
/// </summary>
internal interface ISelectionModel
{
    // Methods
    EvalMode GetSelectionMode();
    void Insert(EvaluationContext context);
    bool Contains(EvaluationContext context);
    bool Remove(EvaluationContext context);
    void Move(IGridRange range, EvaluationContext context, bool flag);
    IGridRange Find(EvaluationContext context);
    IGridRange FindParent(EvaluationContext context);
}
