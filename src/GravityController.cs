/*
 * Steers the direction of Physics.gravity while keeping its magnitude, using one of three inputs.
 * The on-screen joystick is used when that camera mode is chosen, the low-passed accelerometer on
 * mobile or while touches exist, and the mouse otherwise. Awake and Reset point gravity straight
 * down, and nothing changes while the ball is dead.
 */
using UnityEngine;

/*
This script replaces the Physics global gravity ability. It changes Physics.gravity when the user tilts the device they're on.
Attach to the player object whose gravity you want to control.
*/

public class GravityController : MonoBehaviour
{
	public float maxTilt = 40f;
	public float rotationSpeed = 2f;
	public const float accelerationLowPassFactor = 0.25f;
	public float lowPassFactor = 0.2f;
	float lowPassHorizontal = 0;
	float lowPassVertical = 0;
	Vector3 lowpassAcceleration;

	bool xNegative;
	bool yNegative;
	
	static GravityController m_current;
	public static GravityController Current {
		get { return m_current; }
	}

	private Joystick joystickScript;
	public bool ballReleased = false;

	private Transform mainCameraTransform;

	private Vector3 toSet;
	private Quaternion rotQuat;
	private Vector3 fwd;
	private float radMaxTilt;

	void Awake() {
		m_current = this;
		Physics.gravity = Physics.gravity.magnitude * Vector3.down;
	}

	void Start() {
		// Accelerometer y and z are swapped so the device's z maps onto world y.
		lowpassAcceleration = new Vector3(Input.acceleration.x, Input.acceleration.z, Input.acceleration.y);
		joystickScript = GameObject.Find("Single Joystick").GetComponent<Joystick>();
		Game.Singleton.FixedCameraRotation = Game.Singleton.CurrentPlayer.cameraMode != MainCamera.Mode.VirtualJoystickControl;
		
		joystickScript.SetJoystickControl(Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl);
		GameObject.Find("Single Joystick").GetComponent<GUITexture>().enabled = (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl);
		mainCameraTransform = Camera.main.transform;
	}

	void Update() {
		if (!Game.Singleton.GetBall().alive)
			return;
		
		if (Game.Singleton.CurrentPlayer.cameraMode == MainCamera.Mode.VirtualJoystickControl) {
			float joystickMaxTilt = Mathf.Deg2Rad * maxTilt;
			
			lowPassHorizontal = Mathf.Lerp(lowPassHorizontal, joystickScript.position.x, lowPassFactor);
			lowPassVertical = Mathf.Lerp(lowPassVertical, joystickScript.position.y, lowPassFactor);
			
			// With maxTilt 40 and the stick fully right, x is sin(-0.70), about -0.64. The negated
			// vector becomes the target gravity direction.
			Vector3 directionVector = new Vector3 (Mathf.Sin (-joystickMaxTilt * lowPassHorizontal), 1.0f, Mathf.Sin (-joystickMaxTilt * lowPassVertical));
			
			// With a maxMagnitudeDelta of 0, gravity turns toward the target by at most the scaled
			// angle per frame and keeps its length.
			Physics.gravity = Vector3.RotateTowards(Physics.gravity, -directionVector, Game.Singleton.CurrentPlayer.joystickSensitivity * rotationSpeed * Time.deltaTime, 0f);
		} else {
			if (Game.IsOnMobilePlatform() || Input.touchCount != 0) {
				// Each frame moves a quarter of the way toward the new reading, which smooths out
				// jitter.
				lowpassAcceleration = Vector3.Lerp(lowpassAcceleration, new Vector3(Input.acceleration.x, Input.acceleration.z, Input.acceleration.y), accelerationLowPassFactor);
				
				toSet = lowpassAcceleration;
				toSet = mainCameraTransform.TransformDirection(toSet);
				
				// The camera-space reading is rotated about the camera's right axis by 90 degrees
				// plus the player's calibration angle.
				rotQuat = Quaternion.AngleAxis(90 + Game.Singleton.CurrentPlayer.calibrationAngle, mainCameraTransform.right);
				toSet = Matrix4x4.TRS(Vector3.zero, rotQuat, Vector3.one).MultiplyVector(toSet);
				
				fwd = mainCameraTransform.up;
				fwd.y = 0;
				fwd = fwd.normalized;
				// Subtracting twice the projection onto the flattened camera up reflects the
				// vector along that horizontal direction.
				toSet = toSet - 2 * (Vector3.Project(toSet, fwd));
				
				toSet.x *= Game.Singleton.controllerSensitivity;
				toSet.z *= Game.Singleton.controllerSensitivity;
				
				if (Mathf.Abs(Game.Singleton.CurrentPlayer.calibrationAngle) > 135)
					toSet.x = -toSet.x;
				
				radMaxTilt = Mathf.Deg2Rad * maxTilt;
				
				// Each axis is clamped to maxTilt from vertical. At 40 degrees an over-tilted axis
				// becomes sin 40, about 0.64, and y becomes -cos 40, about -0.77.
				if (Mathf.Asin (toSet.normalized.x) > radMaxTilt) {
					toSet.x = Mathf.Sin(radMaxTilt);
					toSet.y = -Mathf.Cos(radMaxTilt);
				}
				if (Mathf.Asin (toSet.normalized.z) > radMaxTilt) {
					toSet.z = Mathf.Sin(radMaxTilt);
					toSet.y = -Mathf.Cos(radMaxTilt);
				}
				if (Mathf.Asin (toSet.normalized.x) < -radMaxTilt) {
					toSet.x = -Mathf.Sin(radMaxTilt);
					toSet.y = -Mathf.Cos(radMaxTilt);
				}
				if (Mathf.Asin (toSet.normalized.z) < -radMaxTilt) {
					toSet.z = -Mathf.Sin(radMaxTilt);
					toSet.y = -Mathf.Cos(radMaxTilt);
				}
				// Forcing y negative keeps gravity pointing downward whatever way the device is
				// held.
				toSet.y = -Mathf.Abs(toSet.y);
				
				Physics.gravity = toSet.normalized * Physics.gravity.magnitude;
			} else {
				float sideTilt = Input.GetAxis("Mouse X") * rotationSpeed * Time.deltaTime;
				float verticalTilt = -Input.GetAxis("Mouse Y") * rotationSpeed * Time.deltaTime;
				float maxTiltRad = Mathf.Deg2Rad * maxTilt;
				
				if (sideTilt > 0) {
					Vector3 dragVector = Vector3.RotateTowards (Physics.gravity, mainCameraTransform.right, sideTilt, 0.0f);
					// A mouse step is kept only while the new direction stays within sin(maxTilt)
					// on that axis; otherwise gravity is unchanged this frame.
					if (dragVector.normalized.x < Mathf.Sin (maxTiltRad))
						Physics.gravity = dragVector.normalized * Physics.gravity.magnitude;
				}
				else {
					Vector3 dragVector = Vector3.RotateTowards (Physics.gravity, -mainCameraTransform.right, -sideTilt, 0.0f);
					if (dragVector.normalized.x > -Mathf.Sin (maxTiltRad))
						Physics.gravity = dragVector.normalized * Physics.gravity.magnitude;
				}
				
				// The camera's up vector, flattened onto the ground plane, is the forward axis for
				// vertical mouse movement.
				Vector3 mouseForward = mainCameraTransform.up;
				mouseForward.y = 0;
				mouseForward = mouseForward.normalized;
				
				if (verticalTilt > 0) {
					Vector3 dragVector = Vector3.RotateTowards (Physics.gravity, -mouseForward, verticalTilt, 0.0f);
					if (dragVector.normalized.z > -Mathf.Sin (maxTiltRad))
						Physics.gravity = dragVector.normalized * Physics.gravity.magnitude;
				}
				else {
					Vector3 dragVector = Vector3.RotateTowards (Physics.gravity, mouseForward, -verticalTilt, 0.0f);
					if (dragVector.normalized.z < Mathf.Sin (maxTiltRad))
						Physics.gravity = dragVector.normalized * Physics.gravity.magnitude;
				}
			}
		}
	}



    void OnDestroy() {
        // Clearing Current stops other scripts from reaching a destroyed controller.
        m_current = null;
    }

	public void Reset() {
		Physics.gravity = Physics.gravity.magnitude * Vector3.down;
	}
}
