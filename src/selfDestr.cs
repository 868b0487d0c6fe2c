/*
 * Destroys its parent object once this object falls below a height of -10.
 */
using UnityEngine;

public class selfDestr : MonoBehaviour {
	
	
	
	void Update () {
		if(this.transform.position.y < -10){
			Destroy (this.transform.parent.gameObject);}
		
		
	}
}
