/*
 * Turns the object to face the main camera every frame.
 */
using UnityEngine;

public class FxBillboard : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
    void Update()
    {
        transform.LookAt(Camera.main.transform.position);
        // A Slerp factor of 0 keeps the rotation that LookAt just set.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(Camera.main.transform.position - transform.position), 0);
    }
}
