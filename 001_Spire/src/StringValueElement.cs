/// <summary>
/// Element holding one string value through a plain get/set property.
/// </summary>
internal class StringValueElement : ElementBase
{
    private string value;

    public string Value
    {
        get
        {
            return value;
        }
        set
        {
            this.value = value;
        }
    }
}
