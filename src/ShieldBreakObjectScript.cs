using UnityEngine;

public class ShieldBreakObjectScript : MonoBehaviour
{
    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Destroys the whole GameObject this script sits on.
    /// </summary>
    public void penes()
    {
        Destroy(gameObject);
    }
}
