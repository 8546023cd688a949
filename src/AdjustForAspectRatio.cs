using UnityEngine;

/// <summary>
/// Keeps this object at the same fraction of the camera's visible half width that it had under a
/// 16:9 view, so it spreads or squeezes horizontally with the aspect ratio.
/// </summary>
public class AdjustForAspectRatio : MonoBehaviour

{
    private Vector3 referencePosition;
    private float referenceHalfWidth;

    [SerializeField] private Camera targetCamera;

    [Tooltip("Horizontal world position offset of the camera relative to the default menu position.")]
    [SerializeField] private float cameraHorizontalOffset;

    private void Awake()
    {
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }

        referencePosition = transform.position;

        // Calculate reference half width using 16:9 aspect ratio
        float referenceAspectRatio = 16f / 9f;
        // Captured once in Awake, so later changes to orthographicSize do not update the
        // reference.
        referenceHalfWidth = targetCamera.orthographicSize * referenceAspectRatio;
    }

    private void OnEnable()
    {
        // Runs only on enable, so a resize while the object is active is not picked up until it is
        // re-enabled.
        AdjustPosition();
    }

    private void AdjustPosition()
    {
        // Calculate the current half width of the camera view accounting for rect
        float currentAspectRatio = (targetCamera.aspect * targetCamera.rect.width) / targetCamera.rect.height;
        float currentHalfWidth = targetCamera.orthographicSize * currentAspectRatio;

        // Calculate the normalized position relative to the reference
        float horizontalOffsetFromCenter = referencePosition.x - cameraHorizontalOffset;
        float normalizedPosition = horizontalOffsetFromCenter / referenceHalfWidth;

        // Calculate the new horizontal position
        Vector3 newPosition = referencePosition;
        // With orthographicSize 5 the reference half width is 8.89. An object at x 4 with offset 0
        // sits at 0.45 of it. At 4:3 the half width is 6.67, so x becomes 3.0.
        newPosition.x = cameraHorizontalOffset + (normalizedPosition * currentHalfWidth);

        transform.position = newPosition;
    }
}
