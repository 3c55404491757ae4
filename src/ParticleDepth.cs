/*
 * Copies the sibling SpriteRenderer's sorting layer and order to the particle renderer once at
 * start, so the particles sort like that sprite. Later changes are not copied.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(SpriteRenderer))]
[AddComponentMenu("Norvalia/ParticleDepth")]
public class ParticleDepth : MonoBehaviour {

	void Start ()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer> ();

		particleSystem.renderer.sortingLayerID = spriteRenderer.sortingLayerID;
		particleSystem.renderer.sortingOrder   = spriteRenderer.sortingOrder;
	}
}
