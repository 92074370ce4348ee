/// <summary>
/// Forwards each whole byte array to its own ChecksumEngine and returns the engine's long value.
/// </summary>
internal class ChecksumWriter
{
    public void Update(byte[] data)
    {
        engine.aklk(data, 0, data.Length);
    }

    internal long GetChecksum()
    {
        return engine.aklj();
    }

    private ChecksumEngine engine = new ChecksumEngine();
}
