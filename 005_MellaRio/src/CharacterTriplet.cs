/// <summary>
/// Groups three characters with an integer counter and a step, where the step starts at one.
/// </summary>
internal class CharacterTriplet
{
    internal char FirstChar;
    internal char SecondChar;
    internal char ThirdChar;
    internal int Counter;
    internal int Step = 1;
}
