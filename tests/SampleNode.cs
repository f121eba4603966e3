/*
 * Gives the tests a concrete node whose cached value they set.
 */
using Dynamo.Graph.Nodes;

namespace GenerativeDesign.AssemblyInspector.Tests
{
    public class SampleNode : NodeModel
    {
    }
}
