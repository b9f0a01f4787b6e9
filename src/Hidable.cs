using UnityEngine;

/// <summary>
/// Fades an object to targetTransparency while ClearSight's ray keeps hitting it, then restores it
/// after transitionSpeed seconds.
/// </summary>
public class Hidable : MonoBehaviour {
	public float targetTransparency=0.3f; //how transparent it should be.
	public float transitionSpeed=0.5f; //how fast it should transit from opaque to transparent
	float lastTimeInRange;
	Color OldColor;
	Color NewColor;
	Renderer thisRenderer;
	bool inRange;

	void Start () {
	//if this is an empty game object, if there's no renderer and no material
	if (GetComponent<Renderer>()==null){
	Destroy(GetComponent<Hidable>());
	return;}
	thisRenderer=GetComponent<Renderer>();
	// material.color reads _Color. Without that property there is nothing to fade, so the
	// component removes itself.
	if (!thisRenderer.material.HasProperty("_Color")) 
		{
	Destroy(GetComponent<Hidable>());
	return;
		}
	
	OldColor=thisRenderer.material.color;
	NewColor=new Color(OldColor.r,OldColor.g,OldColor.b,targetTransparency);
	
	// Stays disabled until ClearSight enables it. BeTransparent does not set enabled itself.
	enabled=false;
	}
	
	public void BeTransparent(){
	ChangeMode(true,thisRenderer.material);
	thisRenderer.material.color=NewColor;
	inRange=true;
	lastTimeInRange=Time.time;
	}

	public void ChangeMode(bool transparent, Material material)
	{
		 if(!transparent){ //if we are changing to opaque
	  		// _Mode was Opaque
	  		 material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
	  		 material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
 			material.SetInt("_ZWrite", 1);
 			material.DisableKeyword("_ALPHATEST_ON");
 			material.DisableKeyword("_ALPHABLEND_ON");
 			material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
 			// A value of -1 goes back to the shader's default queue. 3000 makes the object draw
 			// after opaque geometry.
 			material.renderQueue = -1;
		  }
		  else if (transparent)  // if we are changing to be transparent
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


	// Update is called once per frame
	void Update () {
		if (!inRange){//if we are not in range (found in ray from clear sight script)
		// With transitionSpeed 0.5, the object reverts at least half a second after the last hit.
		if(Time.time<lastTimeInRange+transitionSpeed){return;} //enforces minimum transparent time
			print("Changing "+gameObject.name+"'s color back to normal");
			ChangeMode(false,thisRenderer.material);
			enabled=false;
		}
		// Cleared every frame, so only fresh BeTransparent calls keep the object in range.
		inRange=false;
	}
}
