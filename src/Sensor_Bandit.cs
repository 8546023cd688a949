/*
 * Counts trigger contacts and reports contact while the count is positive. Disable starts a timer,
 * counted down each frame, that forces State to false until it runs out.
 */
using UnityEngine;

public class Sensor_Bandit : MonoBehaviour {

    private int m_ColCount = 0;

    private float m_DisableTimer;

    void OnEnable() {
    	m_ColCount = 0;
    }

    public bool State() {
        if (m_DisableTimer > 0)
            return false;
        return m_ColCount > 0;
    }

    void OnTriggerEnter2D(Collider2D other) {
    	m_ColCount++;
    }

    void OnTriggerExit2D(Collider2D other) {
        m_ColCount--;
    }

    void Update() {
        m_DisableTimer -= Time.deltaTime;
    }

    public void Disable(float duration) {
        m_DisableTimer = duration;
    }
}
