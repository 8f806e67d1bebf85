/*
 * Gives the attached Rigidbody2D one upward push on Start, optionally with random sideways force
 * and spin.
 */
using UnityEngine;

public class AddForceOnStart : MonoBehaviour {

    [SerializeField]
    private float startForce = 600f;
    [SerializeField]
    private bool randomizeDirection = false;
	
	private Rigidbody2D cachedRb2d;
	
	void Awake() {
		cachedRb2d = GetComponent<Rigidbody2D>();
	}

	void Start () {
        if (randomizeDirection)
        {
            // With startForce 600, x falls in -200..200 and y is 601; torque falls in -60..60.
            cachedRb2d.AddForce(new Vector2(Random.Range(-startForce / 3, startForce / 3), 1) + Vector2.up * startForce);
            cachedRb2d.AddTorque(Random.Range(-startForce / 10, startForce / 10), ForceMode2D.Force);
        }
        else cachedRb2d.AddForce(Vector2.up * startForce);
        
	}
	
	// Update is called once per frame
	void Update () {
	}
}
