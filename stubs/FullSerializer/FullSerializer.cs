// Stand-in for the FullSerializer library: the game only names its namespace in `using`.
namespace FullSerializer
{
    public class fsSerializer { }
}
