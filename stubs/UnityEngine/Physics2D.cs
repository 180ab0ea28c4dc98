// Stand-in for the game engine's 2D physics: a Rigidbody2D integrates forces into velocity and
// velocity into position each fixed step; there is no gravity and no collision detection, so the
// host makes a contact by sending OnCollisionEnter2D with a Collision2D to both parts.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float mass = 1;
		public Vector2 velocity;

		public void AddForce(Vector2 force) { velocity += force / mass * Time.fixedDeltaTime; }

		public void AddForceAtPosition(Vector2 force, Vector2 position) { AddForce(force); }
	}

	public class FixedJoint2D : Behaviour { }

	public class HingeJoint2D : Behaviour { }

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public GameObject gameObject { get; private set; }
		public ContactPoint2D[] contacts { get; private set; }

		/// <summary>Host: a contact with the other part at a point.</summary>
		public Collision2D(GameObject other, Vector2 point)
		{
			gameObject = other;
			contacts = new[] { new ContactPoint2D { point = point } };
		}
	}
}
