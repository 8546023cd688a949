/*
 * Switches a group of lights between two preset intensity layouts, left towers and castle bridge.
 * Each switch can be instant or gradual, using the matching call on each
 * ChangeLightIntensityScript.
 */
using UnityEngine;

public class TowersBridgeLightManager : MonoBehaviour
{
    /// <summary>
    /// Entry i of each intensity array belongs to lightArray[i]. Both arrays must be at least as
    /// long as lightArray, or the loops throw IndexOutOfRangeException.
    /// </summary>
    [SerializeField] private ChangeLightIntensityScript[] lightArray;
    [SerializeField] private float[] leftTowersLightIntensityArray;
    [SerializeField] private float[] castleBridgeLightIntensityArray;
    public void InstantChangeLightsToLeftTowers()
    {
        for(int i = 0; i < lightArray.Length; i++)
        {
            lightArray[i].InstantChangeLightIntensityTo(leftTowersLightIntensityArray[i]);
        }
    }

    public void InstantChangeLightsToCastleBridge()
    {
        for (int i = 0; i < lightArray.Length; i++)
        {
            lightArray[i].InstantChangeLightIntensityTo(castleBridgeLightIntensityArray[i]);
        }
    }

    public void GradualChangeLightsToLeftTowers()
    {
        for (int i = 0; i < lightArray.Length; i++)
        {
            lightArray[i].ChangeLightIntensityTo(leftTowersLightIntensityArray[i]);
        }
    }

    public void GradualChangeLightsToCastleBridge()
    {
        for (int i = 0; i < lightArray.Length; i++)
        {
            lightArray[i].ChangeLightIntensityTo(castleBridgeLightIntensityArray[i]);
        }
    }
}
