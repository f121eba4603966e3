// Stand-in for the host's Autodesk.DesignScript.Geometry.DesignScriptEntity, which no registry here serves: src/ only compares types with it.
namespace Autodesk.DesignScript.Geometry
{
    public class DesignScriptEntity
    {
    }
}
