/*
 * A callback delegate that is handed one integer named pct.
 */
namespace Spire.TransKing.VBCS
{
    public delegate void SetProgress(int pct);
}
