/*
 * Tags a constructor, method or property with one on/off flag, allowed once per member and
 * inheritable.
 */
#pragma warning disable 1591
using System ;

[AttributeUsage ( AttributeTargets . Constructor | AttributeTargets . Method | AttributeTargets . Property , AllowMultiple = false , Inherited = true )]
internal partial class ToggleAttribute : Attribute
{
/// <summary>
/// Set only by the constructor argument.
/// </summary>
public readonly bool Enabled ;
public ToggleAttribute ( bool enabled )

{
Enabled = enabled ;

}
}
