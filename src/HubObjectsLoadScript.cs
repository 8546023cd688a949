/*
 * Toggles its own GameObject's active state once for each entry in relatedInfinityKnotArray that
 * equals the given section index.
 */
using UnityEngine;

public class HubObjectsLoadScript : MonoBehaviour
{
    [SerializeField] private int[] relatedInfinityKnotArray;

    public void ChangeObjectState(int integer)
    {
        for (int i = 0; i < relatedInfinityKnotArray.Length; i++)
        {
            if (relatedInfinityKnotArray[i] == integer)
            {
                // Duplicate matching entries toggle twice and cancel out.
                gameObject.SetActive(!gameObject.activeSelf);
            }
        }
    }
}
