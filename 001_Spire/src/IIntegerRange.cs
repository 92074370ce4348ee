/// <summary>
/// Four int getters; only the third and fourth values also have setters.
/// </summary>
internal interface IIntegerRange
{
    int GetFirst();
    int GetSecond();
    int GetThird();
    void SetThird(int value);
    int GetFourth();
    void SetFourth(int value);
}
