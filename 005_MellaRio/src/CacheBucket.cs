/*
 * Plain data holder: fill, border, owner, read-only flag, item list, pivot field type.
 */
using System.Collections;

internal class CacheBucket {

    private FillSettings fill;

    internal object owner;

    private CellBorder3 border;

    internal bool isReadOnly;

    private ArrayList items;

    private PivotFieldType fieldType;
}
