/// <summary>
/// Named by a `using static` in BossPurpleHubState; nothing is taken from it.
/// </summary>
public static class ColliderDistance2DNameSpace
{
}
