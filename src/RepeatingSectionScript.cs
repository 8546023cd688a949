/*
 * Shifts this section along X by twice repetitionDistance, to the left or right, keeping its y and
 * z.
 */
using UnityEngine;

public class RepeatingSectionScript : MonoBehaviour {

    [SerializeField] private float repetitionDistance;
    private float firstXpos;

    private void Awake() {
        firstXpos = transform.position.x;
    }

    public void MoveSectionLeft() {
        // For example, with a repetitionDistance of 10, a section at x 5 moves to x -15.
        Vector3 newPos = new Vector3(transform.position.x - repetitionDistance * 2, transform.position.y, transform.position.z);
        transform.position = newPos;
    }

    public void MoveSectionRight() {
        Vector3 newPos = new Vector3(transform.position.x + repetitionDistance * 2, transform.position.y, transform.position.z);
        transform.position = newPos;
    }
}
