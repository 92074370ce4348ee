/*
 * Groups a directory entry with its property block and stream block, which the constructor stores
 * and the three getters return unchanged; nothing here reassigns them later.
 */
using Spire.CompoundFile.XLS.Native;

internal class DirectoryEntryBundle
{
    private PropertyBlock propertyBlock;

    private StreamBlock streamBlock;

    private DATADIR directoryEntry;

    public PropertyBlock GetPropertyBlock()
    {
        return this.propertyBlock;
    }

    public StreamBlock GetStreamBlock()
    {
        return this.streamBlock;
    }

    public DATADIR GetDirectoryEntry()
    {
        return this.directoryEntry;
    }

    /// <summary>
    /// The constructor stores each argument as given without checking for null.
    /// </summary>
    public DirectoryEntryBundle(DATADIR directoryEntry, PropertyBlock propertyBlock, StreamBlock streamBlock)
    {
        this.propertyBlock = propertyBlock;
        this.streamBlock = streamBlock;
        this.directoryEntry = directoryEntry;
    }
}
