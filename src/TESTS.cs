/*
 * Each frame places this object two units above the first target in
 * GameMaster.CurrentTargetForEnemiesList, which therefore needs at least one entry.
 */
using UnityEngine;
using cakeslice;
using DG.Tweening;

public class TESTS : MonoBehaviour
{
    private Vector2 vec;

    private void Update()
    {
        vec.Set(GameMaster.CurrentTargetForEnemiesList[0].position.x, GameMaster.CurrentTargetForEnemiesList[0].position.y + 2);
        transform.position = vec;
    }
}
