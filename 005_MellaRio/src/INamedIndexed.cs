/*
 * Named object that also has an integer index the caller can read and set.
 */
using MellaRio.Core.Interfaces;

internal interface INamedIndexed : INamedObject
{
    // Methods
    int GetIndex();
    void SetIndex(int index);
}
