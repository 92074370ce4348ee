/// <summary>
/// Pairs a text with a mutable occurrence count; the one-argument constructor starts the count at
/// one.
/// </summary>
class CountedText
{
    public int Occurrences;
    public string Text;
    public CountedText(string text):
        this(text,1)
    {
       
    }
    public CountedText(string text,int occurrences)
    {
        Text = text;
        Occurrences = occurrences;
    }
}
