// Stand-in for the host's DynamoUnits.Location, which no registry here serves: src/ only compares types with it.
namespace DynamoUnits
{
    public class Location
    {
    }
}
