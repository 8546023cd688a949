/*
 * Gives each fireball sprite a random horizontal offset of its distortion texture at start, so
 * copies in a level do not distort in step.
 */
using UnityEngine;

public class LevelFireBallScript : MonoBehaviour
{
    [SerializeField] private float minDistortionTextureOffsetX = -1, maxDistortionTextureOffsetX = 1;
    private SpriteRenderer material;

    private void Awake()
    {
        material = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        Vector2 textureOffset = new Vector2(Random.Range(minDistortionTextureOffsetX, maxDistortionTextureOffsetX), 0);
        material.material.SetTextureOffset("_DistortTex", textureOffset);
    }
}
