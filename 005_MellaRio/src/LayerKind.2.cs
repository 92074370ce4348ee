internal enum LayerKind
{
    /// <summary>
    /// Four layer kinds, numbered 0 through 3.
    /// </summary>
    Layer0 = 0,
    Layer1 = 1,
    Layer2 = 2,
    Layer3 = 3
}
