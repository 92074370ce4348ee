/*
 * Disposable handle exposing an active flag, a settable state and a read-only source.
 */
using System;

internal interface IReaderHandle : IDisposable
{
    bool IsActive();
    void SetActive(bool A_0);
    ReaderState2 State();
    void SetState(ReaderState2 A_0);
    ReaderSource Source();
}
