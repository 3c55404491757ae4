/*
 * Keeps a stone from rotating until the dino hits it, then plays a hit sound and disables the
 * component. Start stops it colliding with each _Ignores collider. A Water-tagged trigger plays a
 * splash.
 */
using UnityEngine;

public class RollStone : MonoBehaviour {

	public Collider2D[] _Ignores;

	void Start()
	{
		rigidbody2D.fixedAngle = true;

		rigidbody2D.isKinematic = false;

		foreach (var item in _Ignores) {

			Physics2D.IgnoreCollision(item, collider2D);
		}

	}


	void OnCollisionEnter2D(Collision2D other) {

		if (other.transform.tag == "Dino")
		{
			rigidbody2D.fixedAngle = false;

			App.MgrAudio.Play ("stone_hit", false, 1f);

			enabled = false;
		}
    }


	void OnTriggerEnter2D (Collider2D other)
	{
		if (other.transform.tag == "Water")
		{
			App.MgrAudio.Play ("stone_into_water", false, 1f);
		}
	}
}
