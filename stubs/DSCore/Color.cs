// Stand-in for the host's DSCore.Color, which no registry here serves: src/ only compares types with it.
namespace DSCore
{
    public class Color
    {
    }
}
