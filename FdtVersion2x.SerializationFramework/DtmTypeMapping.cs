/*
 * Passes a StringDecoder.cx name, DTMType and the caller's policy to the NamedTypeBinding
 * constructor.
 */
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;

internal sealed class DtmTypeMapping : NamedTypeBinding
{
    public DtmTypeMapping(TypeBindingPolicy policy)
        : base(StringDecoder.cx(-2036764740), typeof(DTMType), policy)
    {
    }
}
