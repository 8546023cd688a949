using UnityEngine;

/// <summary>
/// The old lady's doors: OldLadyScript opens them once the fan is returned and shuts them when she
/// gets angry.
/// </summary>
public class LadyDoorsScript : MonoBehaviour
{
    [SerializeField] private GameObject doorsOpenObj;
    [SerializeField] private GameObject doorsShutObj;

    public void SetDoorsOpen()
    {
        doorsOpenObj.SetActive(true);
        doorsShutObj.SetActive(false);
    }

    public void SetDoorsShut()
    {
        doorsOpenObj.SetActive(false);
        doorsShutObj.SetActive(true);
    }
}
