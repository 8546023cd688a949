/*
 * Raises inspector-wired UnityEvents when an object tagged PlayerTag enters or leaves this
 * object's 2D trigger collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerAScript : MonoBehaviour
{
    public UnityEvent evento;
    public UnityEvent exitEvent;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            evento.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("PlayerTag"))
        {
            exitEvent.Invoke();
        }
    }
}
