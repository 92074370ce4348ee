/*
 * The members are declared out of numeric order, and none is 0, so default(ExcelSaveAsAccessMode)
 * has no name.
 */
namespace MellaRio
{
    internal enum ExcelSaveAsAccessMode
    {
        Exclusive = 3,
        NoChange = 1,
        Shared = 2
        
    }
}
