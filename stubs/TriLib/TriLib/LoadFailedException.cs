// Stand-in for TriLib.LoadFailedException (TriLib model loader): a model file the loader cannot read, with why.
using System;

namespace TriLib
{
    public class LoadFailedException : Exception
    {
        public enum Reason
        {
            Unknown,
            UnsupportedFormat,
            GltfBufferCompression,
            TiffParsing,
        }

        public readonly Reason reason;

        public LoadFailedException(Reason reason, string message) : base(message)
        {
            this.reason = reason;
        }
    }
}
