using UnityEngine;

/// <summary>
/// A fragment of a burst: pushed off on its own, it flies and drops under gravity, then is hidden
/// after its lifetime.
/// </summary>
public class ObjectBounceDrop : MonoBehaviour
{
	public float gravity = 20f;
	public float lifetime = 1.5f;

	Vector3 velocity;
	float timeLeft;

	/// <summary>
	/// Leaves its holder (which hides) and flies off with the force as its velocity.
	/// </summary>
	public void Bounce(Vector3 force)
	{
		transform.parent = null;
		velocity = force;
		timeLeft = lifetime;
	}

	void Update()
	{
		velocity.y -= gravity * Time.deltaTime;
		transform.position += velocity * Time.deltaTime;
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
			gameObject.SetActive(false);
	}
}
