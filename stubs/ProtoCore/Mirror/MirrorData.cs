// Stand-in for the host's ProtoCore.Mirror.MirrorData, which no registry here serves: only the
// members that src/ reads, and constructors for a caller to make one.
using System.Collections.Generic;
using System.Linq;

namespace ProtoCore.Mirror
{
    /// <summary>
    /// A computed value: either one value in Data, or a collection of elements with no Data. It is
    /// null when it holds neither.
    /// </summary>
    public class MirrorData
    {
        private readonly IEnumerable<MirrorData> elements;

        public MirrorData(object data)
        {
            Data = data;
        }

        public MirrorData(IEnumerable<MirrorData> elements)
        {
            this.elements = elements;
        }

        public object Data { get; }

        public bool IsNull => Data is null && elements is null;

        public IEnumerable<MirrorData> GetElements()
        {
            return elements ?? Enumerable.Empty<MirrorData>();
        }
    }
}
