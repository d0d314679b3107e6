/*
 * Wakes its rigidbody whenever a physics step finds it sleeping, so collisions keep being sensed.
 */
using UnityEngine;

/** This script can be attached to any rigidbody component to make sure
	it will never sleep.\n
	This is useful when you need to sense collisions all the time.
	There's no built-in way to set this in the editor so this adds
	a tiny AddForce call to make sure its awake. */
public class DontSleep : MonoBehaviour
{
    private Rigidbody myRigidbody;

    private void Start()
    {
        myRigidbody = rigidbody;
    }
    
    private void FixedUpdate ()
    {
        if(myRigidbody.IsSleeping())
        {
            // Adding a force, even a zero one, wakes the body.
            myRigidbody.AddForce (Vector3.zero);
        }
    }
}
