using UnityEngine;

/// <summary>
/// 终点 龙蛋
/// </summary>
public class Destination : MonoBehaviour
{
	/// <summary>
	/// The egg has no logic of its own.
	/// </summary>
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}
}
