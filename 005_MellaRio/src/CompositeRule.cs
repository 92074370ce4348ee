/// <summary>
/// Combines two SelectorBase rules into a single test. Both evaluation overloads ask primaryRule
/// and, depending on currentState, the secondary rule as well, joining the two answers with
/// short-circuit OR, short-circuit AND, or XOR. SetSecondaryRule keeps currentState in step with
/// the secondary rule, and the last override builds a text form from both rules and the state.
/// </summary>
internal class CompositeRule : SelectorBase
{
    internal RuleState currentState;

    internal SelectorBase primaryRule;

    private SelectorBase secondaryRule;

    [System.Runtime.CompilerServices.SpecialName]
    internal SelectorBase GetSecondaryRule()
    {
        return secondaryRule;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSecondaryRule(SelectorBase value)
    {
        // The rule is stored first and the state adjusted after: null resets to None, and a rule
        // set while the state is None defaults to And. An existing Or or Xor is kept when the rule
        // is replaced.
        secondaryRule = value;
        if (value == null)
        {
            currentState = RuleState.None;
        }
        else if (currentState == RuleState.None)
        {
            currentState = RuleState.And;
        }
    }

    /// <summary>
    /// In the Or and And cases the secondary rule runs only when the primary result doesn't settle
    /// the answer. For example, with Or and primary true it is skipped. Xor always runs both.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c(Argument argument)
    {
        System.Boolean result;
        switch (currentState)
        {
            case RuleState.Or:
                result = primaryRule.__n5feceb66ffc86f38d952786c(argument) || GetSecondaryRule().__n5feceb66ffc86f38d952786c(argument);
                break;

            case RuleState.And:
                result = primaryRule.__n5feceb66ffc86f38d952786c(argument) && GetSecondaryRule().__n5feceb66ffc86f38d952786c(argument);
                break;

            case RuleState.Xor:
                result = primaryRule.__n5feceb66ffc86f38d952786c(argument) ^ GetSecondaryRule().__n5feceb66ffc86f38d952786c(argument);
                break;

            // With None, or any unlisted state, only primaryRule decides and no secondary rule is
            // needed.
            default:
                result = primaryRule.__n5feceb66ffc86f38d952786c(argument);
                break;
        }

        return result;
    }

    /// <summary>
    /// Unlike the Argument overload, this one has no fallback: None or any unlisted state throws
    /// ArgumentException instead of using primaryRule alone.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c(string text)
    {
        switch (currentState)
        {
            case RuleState.Or:
                return primaryRule.__n5feceb66ffc86f38d952786c(text) || GetSecondaryRule().__n5feceb66ffc86f38d952786c(text);

            case RuleState.And:
                return primaryRule.__n5feceb66ffc86f38d952786c(text) && GetSecondaryRule().__n5feceb66ffc86f38d952786c(text);

            case RuleState.Xor:
                return primaryRule.__n5feceb66ffc86f38d952786c(text) ^ GetSecondaryRule().__n5feceb66ffc86f38d952786c(text);
        }

        throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\0\0\0\0\0\0\0j\0\0\0h\0\0\0tyvй@®@Ì@~@~@c", 18));
    }

    /// <summary>
    /// A null rule is replaced by a fixed placeholder string, so the text can be built when either
    /// rule is missing.
    /// </summary>
    public override string __n5feceb66ffc86f38d952786c()
    {
        return (new System.Text.StringBuilder()).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)).Append(primaryRule != null ? primaryRule.ToString() : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("î\0Ü\0Ô\0Ô\0", 4)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0¤\0¤\0òÖÄÈÿñúê\0Ü\0Ð\0", 4)).Append(currentState.ToString()).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0È\0È\0", 4)).Append(GetSecondaryRule() != null ? GetSecondaryRule().ToString() : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("î\0Ü\0Ô\0Ô\0", 4)).Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0¤\0¤\0", 4)).ToString();
    }
}
