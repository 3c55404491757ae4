/*
 * Sets each shared material's shader to whatever Shader.Find returns for that shader's current
 * name, reading every name before assigning any.
 */
using UnityEngine;

public class ApplyCustomShader : MonoBehaviour {


	Material[] m_Materials;
	string[] m_Shaders;

	void Start ()
	{
		m_Materials = renderer.sharedMaterials;
		m_Shaders = new string[m_Materials.Length];

		for (int i = 0; i < m_Materials.Length; i++) {

			m_Shaders[i] = m_Materials[i].shader.name;
		}

		for (int i = 0; i < m_Materials.Length; i++) {

			m_Materials [i].shader = Shader.Find (m_Shaders [i]);
		}
	}
}
