/*
 * Spins this object's Rigidbody2D with frame-scaled torque every physics step.
 */
using UnityEngine;

public class Torque : MonoBehaviour
{
    public Rigidbody2D rb;
    public float torque = 50f;

	void Start ()
	{
		rb = GetComponent<Rigidbody2D>();
	}

	void FixedUpdate ()
	{
		rb.AddTorque(torque * Time.deltaTime);
	}
}
