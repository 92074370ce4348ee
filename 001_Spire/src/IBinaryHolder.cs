/// <summary>
/// Declares a single method, GetValue, which returns an xb instance.
/// </summary>
internal interface IBinaryHolder
{
    xb GetValue();
}
