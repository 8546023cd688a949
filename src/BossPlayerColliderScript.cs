/*
 * Exposes a Collider2D, defaulting to its own, and an IgnoreCollision flag for
 * ICharacterCollision.
 */
using UnityEngine;

public class BossPlayerColliderScript : MonoBehaviour, ICharacterCollision
{
	[SerializeField]
	public Collider2D bossPlayerCollider;

	public bool IgnoreCollision { get; set; }

	void Awake()
	{
		if (bossPlayerCollider == null)
			bossPlayerCollider = GetComponent<Collider2D>();
	}
}
