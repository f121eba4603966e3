// Stand-in for the host's Dynamo.Graph.Nodes.NodeModel, which no registry here serves: only the
// member that src/ reads.
using ProtoCore.Mirror;

namespace Dynamo.Graph.Nodes
{
    /// <summary>
    /// A node of the host's graph, holding the value it computed last.
    /// </summary>
    public abstract class NodeModel
    {
        public MirrorData CachedValue { get; set; }
    }
}
