using UnityEngine;

/// <summary>
/// Empty component with no behaviour of its own.
/// </summary>
public class YellowRadiateHitboxScript1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
