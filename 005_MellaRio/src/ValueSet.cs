/// <summary>
/// Holds four integers and two flags set once at construction, returning each through its own
/// accessor; the readonly fields keep a ValueSet unchanged after it is built.
/// </summary>
internal class ValueSet
{
    private readonly int third;
    
    private readonly int fourth;
    
    private readonly int first;
    
    private readonly int second;
    
    private readonly bool firstFlag;
    
    private readonly bool secondFlag;
    
    /// <summary>
    /// Arguments map by position to the matching field, regardless of field declaration order: new
    /// ValueSet(1, 2, 3, 4, true, false) gives Third() 3 and SecondFlag() false.
    /// </summary>
    internal ValueSet(int firstValue, int secondValue, int thirdValue, int fourthValue, bool firstFlagValue, bool secondFlagValue)
    {
        first = firstValue;
        second = secondValue;
        third = thirdValue;
        fourth = fourthValue;
        firstFlag = firstFlagValue;
        secondFlag = secondFlagValue;
    }
    
    public int First()
    {
        return first;
    }
    
    public int Second()
    {
        return second;
    }
    
    public int Third()
    {
        return third;
    }
    
    public int Fourth()
    {
        return fourth;
    }
    
    public bool FirstFlag()
    {
        return firstFlag;
    }
    
    public bool SecondFlag()
    {
        return secondFlag;
    }
}
