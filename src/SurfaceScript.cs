/*
 * Gives this surface its own copy of either the opaque or the alpha material, chosen by the parent
 * marker's materialType. The copy's alpha is set from surfaceOpacity, so the loaded resource
 * itself stays unchanged.
 */
using UnityEngine;

public class SurfaceScript : MonoBehaviour {
	
	private void Start() {
		Material mat;
		if (transform.parent.GetComponent<MarkerScript>().objectScript.materialType == 0) mat = (Material) Instantiate(Resources.Load("surfaceMaterial", typeof(Material)));
		else mat = (Material) Instantiate(Resources.Load("surfaceAlphaMaterial", typeof(Material)));
		Color col = mat.color;
		col.a = transform.parent.GetComponent<MarkerScript>().objectScript.surfaceOpacity;
		mat.color = col;
		gameObject.renderer.sharedMaterial = mat;
	}
}
