/*
 * Concrete wrapper that only forwards owner and value to RecordWrapperBase's constructor.
 */
using System;
using MellaRio;

namespace MellaRio.HelperClasses
{
    internal class RecordWrapper : RecordWrapperBase
    {
        internal RecordWrapper(RecordOwner owner, Object value)
            : base(owner, value)
        {
        }

    }
}
