/*
 * Puts the particle renderer on a named sorting layer and order at start, so particles sort among
 * 2D sprites.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WaterParticleDepth : MonoBehaviour
{
	#region Public Fields
	
	public int m_OrderInLayer = 0;
	public string m_SortingLayer = "New Layer 1";
	
	#endregion
	
	#region Unity Callbacks
	
	void Start()
	{
		particleSystem.renderer.sortingLayerName = m_SortingLayer;
		particleSystem.renderer.sortingOrder = m_OrderInLayer;
	}
	
	#endregion
}
