/// <summary>
/// A growable table of int links that form chains, filled from word-encoded chunks by Load and
/// extended by Insert. A free slot holds -1. Insert claims the next free slot, marks it -2 as the
/// chain end, and points the old end of the given chain at it; a negative start begins a new chain.
/// InsertChain returns the head of a new chain of count slots, e.g. count 3 gives a→b→c with c
/// holding -2, and count 0 or 1 gives one slot. nextFree only moves forward, so slots below it are
/// never checked again.
/// </summary>
internal class BlockIntTable : IntArrayBase {

    private int nextFree;
    private int size;


    public BlockIntTable(int size) {
        this.size = size;
    }


    public void Load(int start, IIntSource source, ChunkProvider provider) {
        int[] array = source.__n4b227777d4dd1fc61c6f884f(start);
        this.Values = new int[array.Length * provider.__n5feceb66ffc86f38d952786c(0).GetBytes().Length];
        for (int i = 0; i < array.Length; i++) {
            BinaryPayload2 chunk = provider.__n5feceb66ffc86f38d952786c(array[i]);
            this.ReadWords(chunk, chunk.GetBytes().Length);
        }
    }


    public int Insert(int start) {
        int[] chain;
        if (start < 0) {
            chain = new int[0];
        }
        else {
            chain = GetChain(start);
        }
        int slot = FindFreeSlot();
        if (chain.Length != 0) {
            Values[chain[chain.Length - 1]] = slot;
        }
        Values[slot] = -2;
        return slot;
    }


    private int FindFreeSlot() {
        while (true) {
            if (nextFree + 1 > Values.Length - 1) {
                Grow();
            }
            if (Values[nextFree] == -1) {
                return nextFree;
            }
            nextFree++;
        }
    }


    public int InsertChain(int count) {
        int num = Insert(-5);
        int result = num;
        int num2 = 1;
        while (num2 < count) {
            num = Insert(num);
            num2++;
        }
        return result;
    }
}
