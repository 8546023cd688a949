// Stand-in for the cakeslice outline effect: src/ only imports the namespace and uses nothing from
// it. A namespace is only visible to another assembly through a type, hence the one internal class.
namespace cakeslice
{
    internal static class Imported { }
}
