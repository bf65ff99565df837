/*
 * Touch debugging overlay plus static helpers that report whether the mouse or any touch is over
 * UI. Each frame it shows how many touches are active and how many are over UI. It also moves one
 * knob per finger to that finger's screen position and tints the knob red when it is over UI.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.InputSystem;
using UnityEngine.InputSystem.EnhancedTouch;
using UnityEngine.EventSystems;

using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;
using TouchPhase = UnityEngine.InputSystem.TouchPhase;

public class TouchScript : MonoBehaviour {
	public TextMeshProUGUI touchText, uiText;
	public KnobScript[] knobScripts;
	public Image[] knobImages;

	// Start is called before the first frame update
	void Start() {
		Application.targetFrameRate = 60;
	}

	private void OnEnable() {
		// Touch.activeTouches needs enhanced touch support, so support is enabled and disabled
		// together with this component.
		EnhancedTouchSupport.Enable();
	}

	private void OnDisable() {
		EnhancedTouchSupport.Disable();
	}

	// Update is called once per frame
	void Update() {
		touchText.text = string.Format("{0}", Touch.activeTouches.Count);
		uiText.text = string.Format("{0}", IsOverUICount());

		foreach (Touch touch in Touch.activeTouches) {
			Vector2 point = touch.screenPosition;

			// Indexed by finger index, so knobScripts and knobImages need an entry for every
			// finger that can be down.
			knobScripts[touch.finger.index].rt.transform.position = point;
			knobScripts[touch.finger.index].text.text = string.Format("{0}", touch.finger.index);
			knobImages[touch.finger.index].color = IsOverUI(touch) ? new Color(1f, 0f, 0f, 1f) : new Color(1f, 1f, 1f, 1f);
		}
	}

	public static bool IsOverUI() {
		if (EventSystem.current == null)
			return false;

		// Check mouse
		if (Mouse.current != null && EventSystem.current.IsPointerOverGameObject())
			return true;

		// Check touch
		foreach (Touch touch in Touch.activeTouches) {
			if (EventSystem.current.IsPointerOverGameObject(touch.touchId))
				return true;
		}

		return false;
	}

	public static bool IsOverUI(Touch t) {
		if (EventSystem.current == null)
			return false;

		else if (EventSystem.current.IsPointerOverGameObject(t.touchId))
			return true;
		return false;
	}

	public static int IsOverUICount() {
		if (EventSystem.current == null)
			return 0;

		// A mouse over UI returns 1 at once without counting touches, so the result is 0, 1 or the
		// number of touches over UI.
		int count = 0;

		// Check mouse
		if (Mouse.current != null && EventSystem.current.IsPointerOverGameObject())
			return 1;

		// Check touch
		foreach (Touch touch in Touch.activeTouches) {
			if (EventSystem.current.IsPointerOverGameObject(touch.touchId))
				count++;
		}

		return count;
	}

}
