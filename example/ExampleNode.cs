using Dynamo.Graph.Nodes;

namespace GenerativeDesign.AssemblyInspector.Example
{
    /// <summary>
    /// The node of the inspected function, with no computed value yet.
    /// </summary>
    public class ExampleNode : NodeModel
    {
    }
}
