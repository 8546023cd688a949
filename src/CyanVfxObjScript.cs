/*
 * Enables only the child whose index equals the shared static state, and disables every child when
 * the object is disabled.
 */
using UnityEngine;

public class CyanVfxObjScript : MonoBehaviour
{
    public static int cyanVfxState;
    [SerializeField] GameObject[] vfxObjs;

    void OnEnable()
    {
        // A state outside the array's range activates nothing.
        for(int i = 0; i < vfxObjs.Length; i++)
        {
            if(i == cyanVfxState)
            {
                vfxObjs[i].SetActive(true);
            }
        }
    }
    void OnDisable()
    {
        for (int i = 0; i < vfxObjs.Length; i++)
        {
            vfxObjs[i].SetActive(false);
        }
    }
}
