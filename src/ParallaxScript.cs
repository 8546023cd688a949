using UnityEngine;

// ReSharper disable once RedundantUsingDirective
using Debug = System.Diagnostics.Debug;

// ReSharper disable once CheckNamespace
public class ParallaxScript : MonoBehaviour
{
    private float length;
    private float startPositionX;
    private float height;
    private float startPositionY;
    public GameObject cam;
    public float parallaxEffectX;
    public float parallaxEffectY;
    Vector3 parallaxLayerVector;
    
    /// <summary>
    /// Start values are captured once, so moving the layer afterwards by other means is overwritten
    /// every frame.
    /// </summary>
    private void Start()
    {
        // Getting the initial position.
        startPositionX = transform.position.x;
        startPositionY = transform.position.y;
        
        // Getting the lengths and widths.
        length = GetComponent<SpriteRenderer> ().bounds.size.x;
        // The sprite size is read but never used by the position update.
        height = GetComponent<SpriteRenderer> ().bounds.size.y;
    }
    
    private void Update()
    {
        /// Calculating parallax distances.
        float distanceX = (cam.transform.position.x * parallaxEffectX);
        float distanceY = (cam.transform.position.y * parallaxEffectY);
        
        /// Setting the vector.
        parallaxLayerVector.Set(startPositionX + distanceX, startPositionY + distanceY, transform.position.z);
        
        /// Updating position.
        transform.position = parallaxLayerVector;
    }
}
