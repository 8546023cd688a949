// Stand-in for RoboRyanTron.Unite2017.Events (ScriptableObject game events): src/ only imports the
// namespace and uses nothing from it. A namespace is only visible to another assembly through a
// type, hence the one internal class.
namespace RoboRyanTron.Unite2017.Events
{
    internal static class Imported { }
}
