/*
 * Orders RelationInfo items ascending by the value ValueConverter.aksg computes from each zjw;
 * arguments of any other type make the cast throw.
 */
using System.Collections;

internal class SizeComparer : IComparer {
    int IComparer.Compare(object A_0, object A_1) {
        RelationInfo first = (RelationInfo)A_0;
        RelationInfo second = (RelationInfo)A_1;
        int firstSize = ValueConverter.aksg(first.zjw);
        int secondSize = ValueConverter.aksg(second.zjw);
        if (firstSize > secondSize) {
            return 1;
        }
        if (firstSize < secondSize) {
            return -1;
        }
        return 0;
    }
}
