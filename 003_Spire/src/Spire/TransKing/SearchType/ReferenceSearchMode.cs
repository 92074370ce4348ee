/*
 * Four reference search modes, valued zero to three in declaration order.
 */
using System.Runtime.CompilerServices;

namespace Spire.TransKing.SearchType
{
    internal enum ReferenceSearchMode
    {
        BaseType,
        BaseTypeDirect,
        Implements,
        Member
    }
}
