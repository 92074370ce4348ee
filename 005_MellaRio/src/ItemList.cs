/*
 * Pairs a ConnectionState3 kind with an untyped ArrayList of items, exposed through internal
 * accessors.
 */
using System.Collections;
partial class ItemList
{
    private ConnectionState3 kind;
    /// <summary>
    /// The constructor never creates this list, so get_Items returns null until set_Items is
    /// called.
    /// </summary>
    private ArrayList items;
    public ItemList(){}
    [System.Runtime.CompilerServices.SpecialName]internal ConnectionState3 get_Kind(){return kind;}
    [System.Runtime.CompilerServices.SpecialName]internal void set_Kind(ConnectionState3 value){kind = value;}
    [System.Runtime.CompilerServices.SpecialName]internal ArrayList get_Items(){return items;}
    [System.Runtime.CompilerServices.SpecialName]internal void set_Items(ArrayList value){items = value;}
}
