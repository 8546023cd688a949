using UnityEngine;

/// <summary>
/// Places a control hint above the player; an inspector flag picks whether it is the run hint or
/// the move hint, and Awake hides whichever does not apply to the saved progress.
/// </summary>
public class InbetweenInputScript : MonoBehaviour
{
    [SerializeField] private Vector2 offsetsFromPlayer;
    [SerializeField] private bool moveInput;
    [SerializeField] private bool runInput;
    private void Awake()
    {
        // Run hint shows only with five or more defeated kamis, the first kami's save key present
        // and no "skippedInbetween" key; the move hint hides once that first kami key exists.
        if((runInput && (DataSingleton.defeatedKamiList.Count < 5 || GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("skippedInbetween") || GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("DEFEATED_FIRST_KAMI_2") == false)) ||
            (moveInput && GameMaster.gameMasterStaticRef.GameData.persistentGameDataDictionary.ContainsKey("DEFEATED_FIRST_KAMI_2")))
        {
            this.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        //we adjust the position of this scripts' transform to assure it's above the player, accordingly to the chosen offsets in inspector and the player position.
        var playerPos = FindObjectOfType<Player>().transform.position;
        // Z is forced to 0 rather than copied from the player, so only x and y follow the player.
        var transformAdjustedPos = new Vector3(playerPos.x + offsetsFromPlayer.x, playerPos.y + offsetsFromPlayer.y, 0);

        transform.position = transformAdjustedPos;
    }
}
