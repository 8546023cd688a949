/*
 * Declares only serialized inspector fields: objects to activate or deactivate, sprites to
 * disable, and sprites paired with a replacement material.
 */
using UnityEngine;

public class PerformanceManager : MonoBehaviour
{
    [SerializeField] private GameObject[] objsToActivateIfPerformance;
    [SerializeField] private GameObject[] objsToDeactivateIfPerformance;
    [SerializeField] private SpriteRenderer[] spritesToDisableIfPerformance;
    [SerializeField] private SpriteRenderer[] materialsToReplaceIfPerformance;
    [SerializeField] private Material replacementMaterial;
}
