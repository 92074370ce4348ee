/*
 * Wraps a one-byte record as a boolean, where a nonzero first byte means true.
 */
using Spire.Presentation.Drawing;

internal class NullableFlag : BinaryRecord2
{
    public NullableFlag(object owner, int type, int version, int instance, byte[] data)
        : base(owner, type, version, instance, data)
    {
        this.__n5feceb66ffc86f38d952786c(StorageMode.None);
    }

    /// <summary>
    /// Builds a one-byte payload: 1 for true, 0 for false.
    /// </summary>
    public NullableFlag(bool value)
    {
        this.__n5feceb66ffc86f38d952786c(new byte[1]);
        this.qon()[0] = (byte)(value ? 1 : 0);
        this.__n5feceb66ffc86f38d952786c(StorageMode.None);
    }

    protected override void LoadFlag()
    {
        this.flag = new bool?(this.qon()[0] != 0);
    }

    private bool? flag;

    /// <summary>
    /// Decodes on first read and caches the result in flag, so later reads skip the payload.
    /// </summary>
    public bool Flag
    {
        get
        {
            if (!this.flag.HasValue)
            {
                this.LoadFlag();
            }
            return this.flag.Value;
        }

    }
}
