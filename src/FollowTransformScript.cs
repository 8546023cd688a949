/*
 * Moves this object so its X, its Y or both match a target transform or the main camera, once when
 * enabled and again every frame, leaving its own Z and any unfollowed axis as they are. A target
 * can be swapped at runtime, and can also be handed to every active FollowTransformScript under
 * this object.
 */
using UnityEngine;

public class FollowTransformScript : MonoBehaviour
{

    // Movement code: Follows target transform

    // * Fields *
    // - Serialized Fields -
    [SerializeField] Transform transformToFollow;
    [SerializeField] bool followX;
    [SerializeField] bool followY;
    /// <summary>
    /// When set, Camera.main is read and transformToFollow is ignored even if assigned.
    /// </summary>
    [SerializeField] bool followMainCameraInstead;

    /// <summary>
    /// Scratch vector filled in place, then assigned to transform.position in one step.
    /// </summary>
    Vector3 workVector;

    // * Built-in Funcs *

    private void OnEnable()
    {
        // Snaps into place as soon as the component is enabled instead of waiting for its first
        // Update.
        Follow();
    }

    void Update()
    {
        Follow();
    }

    // * This Script's Funcs *
    public void SetTransformToFollow(Transform target)
    {
        this.transformToFollow = target;
    }
    public void SetTransformToFollow(Transform target, bool alsoSetChildren)
    {
        this.transformToFollow = target;

        if (alsoSetChildren)
        {
            // The result includes this component itself, so its own target is set again, and
            // children on inactive objects are skipped.
            var components = GetComponentsInChildren<FollowTransformScript>();

            foreach (var component in components)
            {
                component.SetTransformToFollow(target);
            }
        }
    }

    private void Follow()
    {
        // With no target and no camera flag, or with both follow flags false, the position is left
        // untouched.
        if (transformToFollow != null || followMainCameraInstead)
        {
            // Copies X- and Y-position
            if (followX && followY)
            {
                if (followMainCameraInstead)
                {
                    workVector.Set(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
                    transform.position = workVector;
                }
                else
                {
                    workVector.Set(transformToFollow.position.x, transformToFollow.position.y, transform.position.z);
                    transform.position = workVector;
                }
            }
            else if (followX)
            {
                if (followMainCameraInstead)
                {
                    workVector.Set(Camera.main.transform.position.x, transform.position.y, transform.position.z);
                    transform.position = workVector;
                }
                else
                {
                    // For example, a target at (5, 2, 0) and this object at (1, 1, 3) gives (5, 1,
                    // 3).
                    workVector.Set(transformToFollow.position.x, transform.position.y, transform.position.z);
                    transform.position = workVector;
                }
            }
            else if (followY)
            {
                if (followMainCameraInstead)
                {
                    workVector.Set(transform.position.x, Camera.main.transform.position.y, transform.position.z);
                    transform.position = workVector;
                }
                else
                {
                    workVector.Set(transform.position.x, transformToFollow.position.y, transform.position.z);
                    transform.position = workVector;
                }
            }
        }
    }
    
}
