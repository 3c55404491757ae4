/*
 * Clicking frees the fruit from its HingeJoint2D so it can fall. Entering a Water-tagged trigger
 * plays a splash.
 */
using UnityEngine;

public class Fruit : MonoBehaviour {

	void OnClick()
	{
		// 解除关节
		GetComponent<HingeJoint2D>().enabled = false;
		App.MgrAudio.MultPlay("take_it");
	}


	void OnTriggerEnter2D(Collider2D other) {

		if (other.transform.tag == "Water")
		{
			App.MgrAudio.MultPlay("water_down").time = 0.5f;
		}
    }
}
