/// <summary>
/// Saved "npcTanukiState" values; fixing every lantern is TanukiScript's post_achievement state.
/// </summary>
public enum NpcTanukiState
{
    fixedLanterns = (int)TanukiScript.TanukiState.post_achievement
}
