/*
 * Fades a floor's renderer to a partly transparent colour while something keeps calling
 * BeTransparent, and turns it opaque again afterwards. Start caches the original colour and a copy
 * with alpha targetTransparency, then disables the component. BeTransparent switches the material
 * to premultiplied transparency and enables Update. Update clears inRange every frame, so the
 * floor reverts once calls stop for transitionSpeed seconds.
 */
using UnityEngine;
using System.Collections;

public class FloorHidable : MonoBehaviour {
	float lastTimeInRange;
	Color OldColor;
	Color NewColor;
	Renderer thisRenderer;
	bool inRange;
	bool inTransition;
	bool opaque;
	public float targetTransparency = 0.3f; //how transparent it should be.
	public float transitionSpeed = 0.5f; //how fast it should transit from opaque to transparent

	void Start () {
	// With no Renderer there is nothing to fade, so the component removes itself.
	if (GetComponent<Renderer>()==null){
				Destroy(GetComponent<FloorHidable>());
			return;}
	thisRenderer=GetComponent<Renderer>();
	OldColor=thisRenderer.material.color;
	NewColor=new Color(OldColor.r,OldColor.g,OldColor.b,targetTransparency);
	// The component stays idle until BeTransparent enables it.
	enabled=false;
	}
	
	public void BeTransparent(){
	inRange=true;
	lastTimeInRange=Time.time;
	enabled=true;
	ChangeMode(true,thisRenderer.material);
	thisRenderer.material.color=NewColor;
	}

	public void BeOpaque(){
	inRange=false;
	print("Changing floor color back to normal");
	ChangeMode(false,thisRenderer.material);
	enabled=false;
	}

	IEnumerator turnOpaque(){
	opaque=true;
		yield return null;
	}


	public void ChangeMode(bool transparent, Material material)
	{
		 // Opaque mode writes depth and replaces what is behind the surface. A renderQueue of -1
		 // falls back to the shader's own queue. Transparent mode blends with premultiplied alpha,
		 // stops writing depth and uses queue 3000, so it draws after opaque geometry.
		 if(!transparent)
		 {
	  		// _Mode was Opaque
	  		 material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
	  		 material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
 			material.SetInt("_ZWrite", 1);
 			material.DisableKeyword("_ALPHATEST_ON");
 			material.DisableKeyword("_ALPHABLEND_ON");
 			material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
 			material.renderQueue = -1;
		  }
		  else if (transparent) 
		  {
 			// _Mode was Transparent
 			material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
 			material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
 			material.SetInt("_ZWrite", 0);
 			material.DisableKeyword("_ALPHATEST_ON");
 			material.DisableKeyword("_ALPHABLEND_ON");
 			material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
 			material.renderQueue = 3000;
  		}
	}


	void Update () {
	if (!inRange){ //if we're out of range, revert to original...
		// With a transitionSpeed of 0.5, a floor last refreshed at t=10.0 stays transparent until
		// t=10.5.
		if(Time.time<lastTimeInRange+transitionSpeed){return;}
	print("Changing floor color back to normal");
	ChangeMode(false,thisRenderer.material);
	enabled=false;
		}
		// If nothing calls BeTransparent before the next frame, inRange is still false then, and
		// the revert timer starts counting.
		inRange=false;
		}
}
