/// <summary>
/// Objects that report an integer id through GetId.
/// </summary>
internal interface ICountable
{
    int GetId();
}
