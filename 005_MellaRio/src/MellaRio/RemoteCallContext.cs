/*
 * Subclass of NameRangeCollection whose constructor only forwards factory and owner to the base.
 */
namespace MellaRio
{
    internal class RemoteCallContext : NameRangeCollection
    {
        internal RemoteCallContext(ExcelObjectFactory factory, object owner)
            : base(factory, owner)
        {


        }
    }

}
