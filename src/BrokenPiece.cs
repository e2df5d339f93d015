/*
 * Each frame, destroys this object once Utilities.CheckOutOfScreen reports its position.
 */
using UnityEngine;

public class BrokenPiece : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		if (Utilities.CheckOutOfScreen (transform.position)) {
			Destroy (gameObject);
		}
	}
}
