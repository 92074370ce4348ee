/*
 * Has a single member, MSExcel, which is 0 and so is also the default.
 */
namespace MellaRio
{
    internal enum XmlSaveType
    {
        MSExcel = 0,
    }
}
