/*
 * Holds a surface material name, defaulting to WOOD, exposed through the Material property.
 */
using UnityEngine;

public class SurfaceMaterial : MonoBehaviour
{
	// Public Variable
	public string m_SurfaceMaterial = "WOOD";
	public string Material 
	{ 
		get { return m_SurfaceMaterial; }
		set { m_SurfaceMaterial = value; }
	}
}
