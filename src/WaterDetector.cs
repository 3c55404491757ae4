using UnityEngine;

/// <summary>
/// Attached to each edge trigger; turns bodies entering or leaving into splashes at this trigger's
/// x position.
/// </summary>
public class WaterDetector : MonoBehaviour
{
	#region Private Fields
	
	private Water _Water;
	private Transform _Transform;

	#endregion
	
	#region Unity Callbacks
	
	void Start ()
	{
		_Transform = transform;
		_Water = transform.parent.GetComponent<Water> ();
	}
	
	#endregion
	
	#region Assigment
	
	void OnTriggerEnter2D(Collider2D Hit)
	{
		// Check whether or not the object that made the splash is ignoring water
		if( Hit.rigidbody2D != null )
		{
			if( Hit.gameObject.layer == LayerMask.NameToLayer( "Water Ignore" ) )
				return;

			// Splash
			_Water.Splash (_Transform.localPosition.x, Hit.rigidbody2D.velocity * Hit.rigidbody2D.mass * 0.001f);
		}
	}

	void OnTriggerExit2D(Collider2D Hit)
	{
		// Check whether or not the object that made the splash is ignoring water
		if( Hit.rigidbody2D != null )
		{
			if( Hit.gameObject.layer == LayerMask.NameToLayer( "Water Ignore" ) )
				return;

			// Splash
			_Water.Splash (_Transform.localPosition.x, Hit.rigidbody2D.velocity * Hit.rigidbody2D.mass * 0.001f);
		}
	}
	
	#endregion
}
