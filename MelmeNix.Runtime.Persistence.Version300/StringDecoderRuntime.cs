// The key schedule helpers the string decoder calls. The encoded resource they would key is not in the
// sources, so only their signatures are here; the decoder fails before it reaches them.
internal static class TimestampSource
{
    internal static long GetTimestamp()
    {
        throw new System.NotSupportedException();
    }
}

internal interface ICursor<T>
{
    bool MoveNext();

    T GetCurrent();

    void Release();
}

internal interface IItemSource<T>
{
    ICursor<T> GetEnumerator();
}

namespace s
{
    internal sealed class SeedSequence : IItemSource<int>
    {
        internal SeedSequence(int length)
        {
            throw new System.NotSupportedException();
        }

        internal int Seed { get; set; }

        public ICursor<int> GetEnumerator()
        {
            throw new System.NotSupportedException();
        }
    }
}
