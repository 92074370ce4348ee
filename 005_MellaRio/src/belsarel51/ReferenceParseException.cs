/*
 * A serializable ApplicationException subclass whose constructors forward a message and an
 * optional inner exception to the base class.
 */
using System;


namespace belsarel51
{
    [Serializable]
    internal partial class ReferenceParseException : ApplicationException
    {
        public ReferenceParseException()
            : this("")
        {

        }

        public ReferenceParseException(string tips)
            : base(tips)
        {
        }

        public ReferenceParseException(string tips, Exception inner)
            : base(tips, inner)
        {

        }
    }
}
