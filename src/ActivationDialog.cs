/*
 * Collects a four-part activation key, posts it with the player's uid to a key validation
 * endpoint, and unlocks premium when the server answers exactly "1". Start wires each input
 * field's change event and hides the dialog. Typing uppercases each part and moves focus to the
 * next field once four characters are entered. ValidateKey runs the request as a coroutine. On
 * success it sets premium, closes this dialog and shows a message; a rejected key shows validText
 * for five seconds, and a network failure is only logged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;


public class ActivationDialog : Dialog
{
    public static ActivationDialog instance;
    public GameObject validText;
    public TMP_InputField[] inputFields;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start() {
        // Each listener passes its own field, so OnInputFieldChanged knows which of the four parts
        // changed; inputFields must hold at least four entries.
        inputFields[0].onValueChanged.AddListener(delegate (string value) { OnInputFieldChanged(value, inputFields[0]); });
        inputFields[1].onValueChanged.AddListener(delegate (string value) { OnInputFieldChanged(value, inputFields[1]); });
        inputFields[2].onValueChanged.AddListener(delegate (string value) { OnInputFieldChanged(value, inputFields[2]); });
        inputFields[3].onValueChanged.AddListener(delegate (string value) { OnInputFieldChanged(value, inputFields[3]); });
        validText.SetActive(false);
        gameObject.SetActive(false);
    }

    public void GetActivationKey() {
        Tracker.instance.Track("get_activation_key");
        Application.OpenURL("https://www.studio.example/dominoes");
    }

    public void ValidateKey() {
        StartCoroutine(DoValidateKey());
    }

    IEnumerator DoValidateKey() {
        // Parts are joined with hyphens, e.g. "ABCD", "EFGH", "IJKL", "MNOP" become
        // "ABCD-EFGH-IJKL-MNOP"; empty parts still contribute their hyphens.
        string inputKey = inputFields[0].text + "-" + inputFields[1].text + "-" + inputFields[2].text + "-" + inputFields[3].text;
        WWWForm form = new WWWForm();
        form.AddField("json", "{\"key\" : \"" + inputKey + "\", \"uid\" : \"" + PlayerManager.uid + "\"}");

        using (UnityWebRequest www = UnityWebRequest.Post(Utility.telriviaPath + "/purchase/validateKey", form)) {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success) {
                Debug.Log(www.error);
            }
            else {
                string reply = www.downloadHandler.text;
                Debug.Log(reply);

                // Any reply other than the exact string "1" counts as an invalid key.
                if (reply.Equals("1")) {
					Tracker.instance.Track("activation_successful");
                    Debug.Log("Valid key");
                    PlayerManager.instance.SetPremium();
                    Hide();
                    MessageDialog.instance.Show("Activation successful.");
                }
                else {
					Tracker.instance.Track("activation_unsuccessful");
                    ShowValidText();
                    Debug.Log("Not valid key");
                }
          }
        }
    }

    private void OnInputFieldChanged(string newValue, TMP_InputField inputField) {
        Debug.Log($"Input Field: {inputField.name}");
        inputField.text = newValue.ToUpper();

        for (int i = 0; i < inputFields.Length; i++) {
            // Focus advances only from the first three fields; a full fourth part keeps focus
            // where it is.
            if (inputField == inputFields[i] && newValue.Length == 4 && i != 3) inputFields[i+1].Select();
        }
    }

    private void ShowValidText() {
        validText.SetActive(true);
        StartCoroutine(HideValidText());
    }

    IEnumerator HideValidText() {
        yield return new WaitForSeconds(5);
        validText.SetActive(false);
    }
}
