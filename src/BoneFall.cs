/*
 * When a body enters its trigger faster than 2 units per second, plays a sound, makes the bone
 * solid and dynamic, then half a second later moves it to the "Ignore" layer and re-enables it.
 */
using UnityEngine;

public class BoneFall : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.rigidbody2D != null)
		{
			if(other.rigidbody2D.velocity.magnitude > 2)
			{
				App.MgrAudio.MultPlay("bone_touch",1,1);
				collider2D.isTrigger = false;
				rigidbody2D.isKinematic = false;
				App.MgrTool.YieldMethod(0.5f,()=>{
					gameObject.layer = LayerMask.NameToLayer("Ignore");
					gameObject.SetActive(false);
					gameObject.SetActive(true);
				});
			}
		}
	}
}
