/*
 * Gives the camera a new screen-sized render texture at start, releasing any earlier one, and
 * binds that texture as the blur material's main texture.
 */
using UnityEngine;

public class BlurManagerScript : MonoBehaviour
{
    public Material blurMaterial;
    public Camera cameraA;

    void Start()
    {
        if (cameraA.targetTexture != null)
        {
            cameraA.targetTexture.Release();
        }

        cameraA.targetTexture = new RenderTexture(Screen.width, Screen.height, 24);
        blurMaterial.SetTexture("_MainTex", cameraA.targetTexture);
    }

    void Update()
    {
        
    }
}
