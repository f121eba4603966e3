// Stand-in for the host's DesignScript.Builtin.Dictionary, which no registry here serves: src/ only compares types with it.
namespace DesignScript.Builtin
{
    public class Dictionary
    {
    }
}
