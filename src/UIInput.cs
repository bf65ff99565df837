/*
 * Step counter for one tool parameter. It is persisted in PlayerPrefs under key and registered
 * with ToolsPanel, which shows it only while its tool is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIInput : MonoBehaviour
{
    public string key;
    public int value;
    public int minValue, maxValue;
    public TextMeshProUGUI inputText;

    void Start()
    {
        // Only the first input per key is registered.
        if (!ToolsPanel.instance.parameterInputs.ContainsKey(key)) ToolsPanel.instance.parameterInputs.Add(key, this);
        // The stored value, or 2 if none is stored, is not clamped here; only Up and Down keep it
        // within minValue to maxValue.
        value = PlayerPrefs.GetInt(key, 2);
        UpdateText();
        gameObject.SetActive(false);
    }

    public void Up()
    {
        value++;
        value = value > maxValue ? maxValue : value;
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        UpdateText();
    }
    public void Down()
    {
        value--;
        value = value < minValue ? minValue : value;
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
        UpdateText();
    }

    void UpdateText()
    {
        inputText.text = string.Format("{0}", value);
    }

    public int GetValue()
    {
        return value;
    }
}
