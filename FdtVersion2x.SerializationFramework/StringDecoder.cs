// The string lookup of this assembly reads an encoded resource that is not in the sources. Only the called
// signature is here; it fails as the lookup does without its resource.
internal static class StringDecoder
{
    internal static string cx(int id)
    {
        throw new System.NullReferenceException();
    }
}
