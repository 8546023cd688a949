/*
 * When the player enters, asks the first OwlBoyScript found, including inactive ones, to ascend
 * with this trigger's variation.
 */
using UnityEngine;

public class OwlBoyAscensionTrigger : MonoBehaviour
{
    [SerializeField] int variation;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            FindObjectOfType<OwlBoyScript>(true).Ascension(variation);
        }
    }
}
