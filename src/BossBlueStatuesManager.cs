using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Chooses the background statue closest to the target for the falling statue attack, and each
/// statue is used only once.
/// </summary>
public class BossBlueStatuesManager : MonoBehaviour {

    [SerializeField] private GameObject[] firstRowStatues, secondRowStatues, thirdRowStatues; // Different rows for the statues, that change layers over time
    [SerializeField] private BossBlue bossBlue;
    private List<GameObject> currentAvailableStatuesFirst = new List<GameObject>();
    private List<GameObject> currentAvailableStatuesSecond = new List<GameObject>();
    private List<GameObject> currentAvailableStatuesThird = new List<GameObject>();
    /// <summary>
    /// Static, so the alternation continues across managers and fights.
    /// </summary>
    public static bool lastStatueAddedOneToSorting;

    private List<GameObject> temporaryList = new List<GameObject>();


    void Start() {

        // Only keeping the statues if we have reached the necessary level for this attack
        if (DataSingleton.BossFightLevel >= bossBlue.bossBlueData.loyalArmyMinLvToUse) {
            for (int i = 0; i < firstRowStatues.Length; i++) {
                currentAvailableStatuesFirst.Add(firstRowStatues[i]);
            }

            for (int i = 0; i < secondRowStatues.Length; i++) {
                currentAvailableStatuesSecond.Add(secondRowStatues[i]);
            }

            for (int i = 0; i < thirdRowStatues.Length; i++) {
                currentAvailableStatuesThird.Add(thirdRowStatues[i]);
            }
        }
        else {
            // Below the minimum level the attack can't find statues because the manager is gone.
            Destroy(gameObject);
        }
    }

    // This is the attack of the Statues falling
    public void StatueAttack() {

        GameObject statueFromBlock = ReturnRandomStatueCloseToTarget(bossBlue.bossBlueData.loyalArmyStatueMaxDistanceTarget,
            GameMaster.CurrentTargetForEnemiesList[0].position);

        if (statueFromBlock != null) {
            var statueObj = bossBlue.ActivateObjectFromPool(bossBlue.bossBlueData.loyalArmyStatueObj, statueFromBlock.transform.position, Quaternion.Euler(Vector3.zero))
                .GetComponent<SpriteRenderer>();

            // Avoiding the use of this statue for the rest of the attack
            if (currentAvailableStatuesFirst.Contains(statueFromBlock)) {
                currentAvailableStatuesFirst.Remove(statueFromBlock);
                // Setting the missing parameters 
                statueObj.gameObject.layer = 0;
                statueObj.sortingOrder = bossBlue.bossBlueData.loyalArmyFirstRowOrder;
                statueObj.color = bossBlue.bossBlueData.loyalArmyFirstLayerColor;
            }
            else if (currentAvailableStatuesSecond.Contains(statueFromBlock)) {
                currentAvailableStatuesSecond.Remove(statueFromBlock);
                // Setting the missing parameters 
                statueObj.gameObject.layer = 30;
                statueObj.sortingOrder = bossBlue.bossBlueData.loyalArmySecondRowOrder;
                statueObj.color = bossBlue.bossBlueData.loyalArmySecondLayerColor;
            }
            else if (currentAvailableStatuesThird.Contains(statueFromBlock)) {
                currentAvailableStatuesThird.Remove(statueFromBlock);
                // Setting the missing parameters 
                statueObj.gameObject.layer = 30;
                statueObj.sortingOrder = bossBlue.bossBlueData.loyalArmyThirdRowOrder;
                statueObj.color = bossBlue.bossBlueData.loyalArmyThirdLayerColor;
            }

            lastStatueAddedOneToSorting = !lastStatueAddedOneToSorting; // Allowing to stay the same every two statues
            // Every other statue gets order +1 so two statues in one row don't share the same
            // order.
            if (!lastStatueAddedOneToSorting) statueObj.sortingOrder = statueObj.sortingOrder + 1; // Adding one to the layer if we must to allow to have double the amount of statues
            // The background statue is hidden while the pooled one takes its place.
            statueFromBlock.SetActive(false);
        }
    }

    /// <summary>
    /// Searches the rows in order, falling back to a farther row only if nearer rows have nothing
    /// within range; returns null when all are out of range.
    /// </summary>
    public GameObject ReturnRandomStatueCloseToTarget(float maxDistance, Vector2 target) {
        temporaryList.Clear();

        // If the deactivated statues from the first row are less than the current target maxDistance
        for (int i = 0; i < currentAvailableStatuesFirst.Count; i++) {
            if (Mathf.Abs(currentAvailableStatuesFirst[i].transform.position.x - target.x) <= maxDistance) {
                temporaryList.Add(currentAvailableStatuesFirst[i]);
            }
        }
        
        if (temporaryList.Count <= 0) {
            for (int i = 0; i < currentAvailableStatuesSecond.Count; i++) {
                if (Mathf.Abs(currentAvailableStatuesSecond[i].transform.position.x - target.x) <= maxDistance) {
                    temporaryList.Add(currentAvailableStatuesSecond[i]);
                }
            }

            if (temporaryList.Count <= 0) {
                for (int i = 0; i < currentAvailableStatuesThird.Count; i++) {
                    if (Mathf.Abs(currentAvailableStatuesThird[i].transform.position.x - target.x) <= maxDistance) {
                        temporaryList.Add(currentAvailableStatuesThird[i]);
                    }
                }
            }
        }

        // If we have a list similar to what we want
        if(temporaryList.Count > 0) {
            // Now that the list is complete, we will return the one that is closer to the target
            GameObject aux = null;
            for(int i = 0; i < temporaryList.Count; i++) {
                // Measures against the current first target rather than the target parameter.
                if(i == 0 || Mathf.Abs(temporaryList[i].transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x) < Mathf.Abs(aux.transform.position.x - GameMaster.CurrentTargetForEnemiesList[0].position.x)) {
                    aux = temporaryList[i];
                }
            }
            return aux;
        }
        return null;
    }
}
