/// <summary>
/// Copies the arrays a record or model object holds when it is cloned, so that the copy owns its own
/// data; a null array stays null. The clone methods name the copy Copy, CopyArray, CopyBytes,
/// CloneArray, CloneOrNull, Clone, and ezz, snz, slv, qth, rai: each is the same copy.
/// </summary>
internal static class ArrayCopier
{
    internal static T[] Copy<T>(T[] source) { return source == null ? null : (T[])source.Clone(); }
    internal static T[] CopyArray<T>(T[] source) { return Copy(source); }
    internal static T[] CopyBytes<T>(T[] source) { return Copy(source); }
    internal static T[] CloneArray<T>(T[] source) { return Copy(source); }
    internal static T[] CloneOrNull<T>(T[] source) { return Copy(source); }
    internal static T[] Clone<T>(T[] source) { return Copy(source); }
    internal static T[] ezz<T>(T[] source) { return Copy(source); }
    internal static T[] snz<T>(T[] source) { return Copy(source); }
    internal static T[] slv<T>(T[] source) { return Copy(source); }
    internal static T[] qth<T>(T[] source) { return Copy(source); }
    internal static T[] rai<T>(T[] source) { return Copy(source); }
}
