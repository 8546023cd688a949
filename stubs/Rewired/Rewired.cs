// Stand-in for Rewired (input library): src/ only imports the namespace and uses nothing from it.
// A namespace is only visible to another assembly through a type, hence the one internal class.
namespace Rewired
{
    internal static class Imported { }
}
