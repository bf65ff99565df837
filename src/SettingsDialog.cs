/*
 * Edits camera speed, camera sensitivity and domino spacing with sliders. It keeps the working
 * values in public fields and writes them to PlayerPrefs only on Save.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SettingsDialog : Dialog
{
    public static SettingsDialog instance;
    public Slider sliderSpeed, sliderSensitivity, sliderDistance;
    public TextMeshProUGUI textSpeed, textSensitivity, textDistance;
    public float cameraSpeed, cameraSensitivity, dominoDistance;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
        // OnEnable runs before Start on an initially active object, so these reads get the
        // PlayerPrefs values it just loaded.
        cameraSpeed = sliderSpeed.value;
        cameraSensitivity = sliderSensitivity.value;
        dominoDistance = sliderDistance.value;
    }

	private void OnEnable() {
        // Ranges are set before the values are assigned, so a stored value is clamped into its
        // slider's range; the defaults match Reset.
        sliderSpeed.minValue = 0f;
        sliderSpeed.maxValue = 4f;
        sliderSpeed.value = PlayerPrefs.GetFloat("camera_speed", 1f);
        sliderSensitivity.minValue = 1f;
        sliderSensitivity.maxValue = 50f;
        sliderSensitivity.value = PlayerPrefs.GetFloat("camera_sensitivity", 10f);
        sliderDistance.minValue = 0.015f;
        sliderDistance.maxValue = 0.096f;
        sliderDistance.value = PlayerPrefs.GetFloat("domino_distance", 0.048f);
    }

    public void OnSpeedChanged() {
        textSpeed.text = sliderSpeed.value.ToString("0.00");
        cameraSpeed = sliderSpeed.value;
    }

    public void OnSensitivityChanged() {
        textSensitivity.text = sliderSensitivity.value.ToString("0.00");
        cameraSensitivity = sliderSensitivity.value;
    }

    public void OnDistanceChanged() {
        // Shown with four decimals because the spacing is small, e.g. 0.048 displays as "0.0480".
        textDistance.text = sliderDistance.value.ToString("0.0000");
        dominoDistance = sliderDistance.value;
    }

    public void Reset() {
        DominoManager.instance.Click();
        cameraSpeed = 1f;
        cameraSensitivity = 10f;
        dominoDistance = 0.048f;
        
        sliderSpeed.value = cameraSpeed;
        sliderSensitivity.value = cameraSensitivity;
        sliderDistance.value = dominoDistance;
    }

    public void Save() { 
        // Writes the fields, not the slider values, so only changes that went through the change
        // handlers or Reset are stored.
        PlayerPrefs.SetFloat("camera_speed", cameraSpeed);
        PlayerPrefs.SetFloat("camera_sensitivity", cameraSensitivity);
        PlayerPrefs.SetFloat("domino_distance", dominoDistance);
        Hide();
    }
}
