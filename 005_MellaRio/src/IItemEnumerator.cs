/// <summary>
/// IUnknown-based COM enumerator: Next fills a RecordBuffer and reports how many items came back,
/// while Skip, Reset and Clone manage position.
/// </summary>
[System.Runtime.InteropServices.Guid("00000139-0000-0000-c000-000000000046")]
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.CLSCompliant(false)]
internal interface IItemEnumerator
{
    void Next(int count, ref RecordBuffer items, out int fetched);

    void Skip(uint count);

    void Reset();

    void Clone(out IItemEnumerator enumerator);
}
