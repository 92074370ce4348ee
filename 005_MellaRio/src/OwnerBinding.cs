/// <summary>
/// Keeps an owner element and whether Apply has run. IsApplicableTo ignores its context and returns
/// only that flag, so SetOwner alone never makes the binding applicable.
/// </summary>
internal class OwnerBinding
{
    private ArrayElement owner;

    private bool applied;

    public bool IsApplicableTo(EvaluationContext2 context)
    {
        return applied;
    }

    public ArrayElement GetOwner()
    {
        return owner;
    }

    internal void SetOwner(ArrayElement element)
    {
        owner = element;
    }

    public void Apply(EvaluationContext2 context, ArrayElement element)
    {
        applied = true;
        owner = element;
    }
}
