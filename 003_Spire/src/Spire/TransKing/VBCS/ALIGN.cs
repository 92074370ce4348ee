/*
 * Three alignments, with LEFT as zero, RIGHT one and CENTER two.
 */
namespace Spire.TransKing.VBCS
{
    public enum ALIGN
    {
        LEFT,
        RIGHT,
        CENTER
    }
}
