/*
 * Passes a StringDecoder.cx name, FDTVersion and the caller's policy to the NamedTypeBinding
 * constructor.
 */
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;

internal sealed class FdtVersionMapping : NamedTypeBinding
{
    public FdtVersionMapping(TypeBindingPolicy policy)
        : base(StringDecoder.cx(-2036764938), typeof(FDTVersion), policy)
    {
    }
}
