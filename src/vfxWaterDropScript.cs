using UnityEngine;

/// <summary>
/// DestroyThis() destroys this gameObject.
/// The parameters of the animation controller are set to a random value at awake to create variety in the water drop animations.
/// </summary>
public class vfxWaterDropScript : MonoBehaviour
{
    private void Awake()
    {
        // The upper bound of the int Random.Range is exclusive, so "modifier" is 0, 1 or 2.
        GetComponent<Animator>().SetInteger("modifier", Random.Range(0, 3));
    }

    public void DestroyThis()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
