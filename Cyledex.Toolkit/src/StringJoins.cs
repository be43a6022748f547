// The hidden-string decoder under the other names the code calls it by, joined to ResourceStrings2.GetString.
global using StringTable = ResourceStrings2;

internal static partial class ResourceStrings2
{
    internal static string DecodeString(int id) => GetString(id);

    [System.Flags]
    private enum DecodeFlags
    {
        Initialized = 1,
    }
}

/// <summary>
/// The seed sequence the hidden-string reader steps through. Part of the decoder, so it is not written:
/// a run that gets this far stops here, as at any hidden string.
/// </summary>
internal static class SequenceIterators
{
    internal sealed class TransformSequenceIterator : IEnumerableSource<int>
    {
        internal int Input;

        internal TransformSequenceIterator(int state)
        {
        }

        public INodeEnumerator<int> GetEnumerator() => throw new System.NotSupportedException();

        public INodeEnumerator2 GetProperties() => GetEnumerator();
    }
}
