/*
 * Flies the camera from keyboard keys, on-screen direction buttons, pointer drags and the scroll
 * wheel, smoothing the result. Each frame Update applies input to a target CameraState, whose
 * Translate clamps it to a box sized by DominoManager.place. A second, interpolating state eases
 * toward that target and is the only one written to the transform. OnEnable seeds both states from
 * the transform, so the pose the camera has when enabled becomes the starting point.
 */
using UnityEngine;
using UnityEngine.InputSystem;


public class CameraController : MonoBehaviour {

	/// <summary>
	/// Static, so one flag pauses every instance: while false, Update returns before reading any
	/// input or easing the camera.
	/// </summary>
	public static bool active = true;

	class CameraState
	{
		public float yaw;
		public float pitch;
		public float roll;
		public float x;
		public float y;
		public float z;

		public void SetFromTransform(Transform t)
		{
			// Euler x reads 0 to 360, so an upward tilt becomes negative before the ±90 bounds.
			pitch = t.eulerAngles.x > 180f ? t.eulerAngles.x - 360f : t.eulerAngles.x;
			yaw = t.eulerAngles.y;
			roll = t.eulerAngles.z;
			x = t.position.x;
			y = t.position.y;
			z = t.position.z;
		}

		public void Translate(Vector3 translation)
		{
			// The step is rotated by the full orientation, pitch included, so moving forward while
			// looking down also lowers the camera until the y limits stop it.
			Vector3 rotatedTranslation = Quaternion.Euler(pitch, yaw, roll) * translation;

			x += rotatedTranslation.x;
			y += rotatedTranslation.y;
			z += rotatedTranslation.z;
			CheckBoundaries();

		}

		/// <summary>
		/// Both tables are indexed by DominoManager.place, so it must stay within 0 to 2; for place
		/// 1 the camera keeps x and z within ±9.95 and y between 0.05 and 6.15.
		/// </summary>
		private readonly float[] boundaryXZ = new float[3]{ 4.95f, 9.95f, 14.95f };
		private readonly float[] boundaryY = new float[3] {4.5f, 6.15f, 10f};

		/// <summary>
		/// Pitch added by mouse look is clamped here as well, which works because Update calls
		/// Translate every frame after changing the angles.
		/// </summary>
		private void CheckBoundaries() {
			x = x < -boundaryXZ[DominoManager.place] ? -boundaryXZ[DominoManager.place] : x;
			x = x > boundaryXZ[DominoManager.place] ? boundaryXZ[DominoManager.place] : x;
			z = z < -boundaryXZ[DominoManager.place] ? -boundaryXZ[DominoManager.place] : z;
			z = z > boundaryXZ[DominoManager.place] ? boundaryXZ[DominoManager.place] : z;
			y = y < 0.05f ? 0.05f : y;
			y = y > boundaryY[DominoManager.place] ? boundaryY[DominoManager.place] : y;
            pitch = pitch > 90f ? 90f : pitch;
			pitch = pitch < -90f ? -90f : pitch;
			
		}

		/// <summary>
		/// Angles are lerped as plain numbers, so a target yaw that has grown past 360 is followed
		/// continuously instead of wrapping back.
		/// </summary>
		public void LerpTowards(CameraState target, float positionLerpPct, float rotationLerpPct)
		{
			yaw = Mathf.Lerp(yaw, target.yaw, rotationLerpPct);
			pitch = Mathf.Lerp(pitch, target.pitch, rotationLerpPct);
			roll = Mathf.Lerp(roll, target.roll, rotationLerpPct);

			x = Mathf.Lerp(x, target.x, positionLerpPct);
			y = Mathf.Lerp(y, target.y, positionLerpPct);
			z = Mathf.Lerp(z, target.z, positionLerpPct);
		}

		public void UpdateTransform(Transform t)
		{
			t.eulerAngles = new Vector3(pitch, yaw, roll);
			t.position = new Vector3(x, y, z);
		}
	}

	CameraState m_TargetCameraState = new CameraState();
	CameraState m_InterpolatingCameraState = new CameraState();

	/// <summary>
	/// Translation is scaled by 2 to the power of boost, so the default 3.5 multiplies speed by
	/// about 11.3; scrolling changes boost with no limit.
	/// </summary>
	[Header("Movement Settings")]
	[Tooltip("Exponential boost factor on translation, controllable by mouse wheel.")]
	public float boost = 3.5f;

    [Tooltip("Time it takes to interpolate camera position 99% of the way to the target."), Range(0.001f, 1f)]
	public float positionLerpTime = 0.2f;

	[Header("Rotation Settings")]
	[Tooltip("X = Change in mouse position.\nY = Multiplicative factor for camera rotation.")]
	public AnimationCurve mouseSensitivityCurve = new AnimationCurve(
		new Keyframe(0f, 0.5f, 0f, 5f),
		new Keyframe(1f, 2.5f, 0f, 0f));

    [Tooltip("Time it takes to interpolate camera rotation 99% of the way to the target."), Range(0.001f, 1f)]
	public float rotationLerpTime = 0.01f;

    [Tooltip("Whether or not to invert our Y axis for mouse input to rotation.")]
	public bool invertY = false;

    /// <summary>
    /// Flags raised by SetDirection from on-screen buttons: 0 forward, 1 right, 2 back, 3 left, 4
    /// up, 5 down, as read in GetInputTranslationDirection.
    /// </summary>
    private bool[] uiDirection = new bool[6];

	private Vector2 prevPosition;

	void OnEnable()
	{
		m_TargetCameraState.SetFromTransform(transform);
		m_InterpolatingCameraState.SetFromTransform(transform);
	}

    void Start() {
	}


    private Vector3 GetInputTranslationDirection()
	{
		var keyboard = Keyboard.current;

		Vector3 direction = new Vector3();
		// && binds tighter than ||, so a raised UI flag moves the camera even when no keyboard
		// exists; opposite inputs cancel, so W with S adds nothing.
		if (keyboard != null && keyboard.wKey.isPressed || uiDirection[0])
		{
			direction += Vector3.forward;
		}
		if (keyboard != null && keyboard.sKey.isPressed || uiDirection[2])
		{
			direction += Vector3.back;
		}
		if (keyboard != null && keyboard.aKey.isPressed || uiDirection[3])
		{
			direction += Vector3.left;
		}
		if (keyboard != null && keyboard.dKey.isPressed || uiDirection[1])
		{
			direction += Vector3.right;
		}
		if (keyboard != null && keyboard.qKey.isPressed || uiDirection[5])
		{
			direction += Vector3.down;
		}
		if (keyboard != null && keyboard.eKey.isPressed || uiDirection[4])
		{
			direction += Vector3.up;
		}
		return direction;
	}

	public void SetDirection(int n) {
		uiDirection[n] = true;
    }

	public void UnsetDirection(int n) {
        uiDirection[n] = false;
    }

    void Update()
	{
        if (!active) {
			return;
		}

        if (InputManager.instance.IsEscapePressed()) {
			Application.Quit();
		}
		if (InputManager.instance.IsRightMouseButtonDown())
		{
			Cursor.lockState = CursorLockMode.Locked;
		}
		if (InputManager.instance.IsRightMouseButtonUp())
		{
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
		}

        if (InputManager.instance.IsCameraRotationAllowed())
		{
			// Example: a 10-pixel drag on a 1000-pixel-high screen at sensitivity 1 gives 0.5 from
			// GetInputLookRotation, then a 0.02 s frame times 5 gives 0.05 before the curve.
			Vector2 mouseMovement = GetInputLookRotation() * Time.deltaTime * ( 50 / 10f );

			if (invertY)
				mouseMovement.y = -mouseMovement.y;

			var mouseSensitivityFactor = mouseSensitivityCurve.Evaluate(mouseMovement.magnitude);

			m_TargetCameraState.yaw += mouseMovement.x * mouseSensitivityFactor;
			m_TargetCameraState.pitch += mouseMovement.y * mouseSensitivityFactor;
		}

		var translation = GetInputTranslationDirection() * Time.deltaTime * SettingsDialog.instance.cameraSpeed;

		// Speed up movement while boost is held
		if (InputManager.instance.IsBoostPressed())
		{
			translation *= 5.0f;
		}

		// Modify movement by a boost factor (defined in Inspector and modified in play mode through the mouse scroll wheel)
		boost += GetBoostFactor();
		translation *= Mathf.Pow(2.0f, boost);

		m_TargetCameraState.Translate(translation);

		// Framerate-independent interpolation
		// Calculate the lerp amount, such that we get 99% of the way to our target in the specified time
		var positionLerpPct = 1f - Mathf.Exp((Mathf.Log(1f - 0.99f) / positionLerpTime) * Time.deltaTime);
		var rotationLerpPct = 1f - Mathf.Exp((Mathf.Log(1f - 0.99f) / rotationLerpTime) * Time.deltaTime);
		m_InterpolatingCameraState.LerpTowards(m_TargetCameraState, positionLerpPct, rotationLerpPct);

		m_InterpolatingCameraState.UpdateTransform(transform);
	}

    /// <summary>
    /// Returns 0 without a mouse; each unit of vertical scroll adds 0.2 to boost, so five units
    /// double movement speed.
    /// </summary>
    private float GetBoostFactor(){
		var mouse = Mouse.current;
        if (mouse == null)
            return 0f;

		return mouse.scroll.ReadValue().y * 0.2f;
	}

	private Vector2 GetInputLookRotation(){
		Vector2 vec = new Vector2();
		if (Pointer.current != null ) {
			vec = Pointer.current.delta.ReadValue() / Screen.height * SettingsDialog.instance.cameraSensitivity;
        }
		return vec * 50;
    }
}
