/*
 * Drives the transition into a kami fight. LoadKamiFight stores the kami index, starts the
 * player's walk-in cinematic and enables this object, whose OnEnable fills the gem display with
 * defeated kami. ChangeScene loads the scene at that index in kamiSceneNameArray and sets
 * loadingScene. Update then fires the animator trigger once the load reports 0.9 progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class KamiFightLoader : MonoBehaviour
{
    [SerializeField]
    private Sprite[] kamiGemSpriteArray;
    [SerializeField]
    private GameObject[] gemObjsArray;

    [SerializeField]
    private int[] playerWalkCutsceneDirections;

    private int currentKamiIndex;

    [SerializeField]
    private float walkDuration = 1f;

    public static string[] kamiSceneNameArray = new string[] {"Kami - Red", "Kami - Cyan", "Kami - Orange", "Kami - Purple", "Kami - Jade", "Kami - Blue", "Kami - Yellow", "Kami - Pink", "Kami - Brown", "Kami - Green", "Pseudo Kami - Taira" };

    [SerializeField]
    private GameMaster gameMaster;

    [SerializeField]
    private Animator anim;

    private bool loadingScene;
    private void OnEnable()
    {
        // Shows one gem per defeated kami, capped at the number of gem sprites. Gem i takes the
        // sprite at the enum value of the i-th defeated kami, so gemObjsArray must be at least
        // that long.
        for (int i = 0; i < Mathf.Clamp(DataSingleton.defeatedKamiList.Count, 0, kamiGemSpriteArray.Length); i++)
        {
            gemObjsArray[i].GetComponentInChildren<Image>().sprite = kamiGemSpriteArray[(int)DataSingleton.defeatedKamiList[i]];
            gemObjsArray[i].SetActive(true);
        }
        // Clears any trigger left from an earlier run, so the closing animation waits for the new
        // load.
        anim.ResetTrigger("trigger");
        loadingScene = false;
    }

    public void LoadKamiFight(int kamiIndex)
    {
        if (FindObjectOfType<OwlBoyFollowScript>() != null)
        {
            FindObjectOfType<OwlBoyFollowScript>().OwlCancel();
        }

        currentKamiIndex = kamiIndex;
        // Index 6 (Kami - Yellow in kamiSceneNameArray) walks with direction -1 when its arena is
        // on the right side and 1 otherwise. Every other index reads its direction from
        // playerWalkCutsceneDirections.
        if (kamiIndex == 6)
        {
            int dir;
            if (DataSingleton.YellowArenaRightSide)
            {
                dir = -1;
            }
            else
            {
                dir = 1;
            }
            FindObjectOfType<Player>().StartPlayerEnterArenaCinematic(dir, walkDuration, false);
        }
        else
        {
            FindObjectOfType<Player>().StartPlayerEnterArenaCinematic(playerWalkCutsceneDirections[currentKamiIndex], walkDuration, false);
        }

        gameObject.SetActive(true);
        AudioSingletonScript.Instance.FadeAllEventInstancesOnList();
    }
    private void Update()
    {
        if (loadingScene)
        {
            // An async scene load reports 0.9 once loading is done and only activation remains, so
            // this check fires once per load and then clears loadingScene.
            if (GameMaster.gameMasterStaticRef.sceneLoadOperation != null && GameMaster.gameMasterStaticRef.sceneLoadOperation.progress >= 0.9f)
            {
                anim.SetTrigger("trigger");
                loadingScene = false;
            }
        }
    }
    public void AllowSceneTransition()
    {
        GameMaster.allowSceneTransition = true;
    }
    private void ChangeScene()
    {
        gameMaster.LoadSceneByName(kamiSceneNameArray[currentKamiIndex], false);
        loadingScene = true;
    }
}
