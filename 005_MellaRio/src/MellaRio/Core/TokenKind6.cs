namespace MellaRio.Core
{
    public enum TokenKind6
    {
        Reference,
        Value,
        Array
    }
}
