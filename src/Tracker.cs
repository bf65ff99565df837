/*
 * Sends analytics events as fire-and-forget GET requests whose path carries the app name, player
 * uid, a fixed platform and the event tag; the response is never read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;

public class Tracker : MonoBehaviour {
    public static Tracker instance;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start() {
    }

    public void Track(string tag) {
		string platform = "Windows";
		StartCoroutine(Track("dominoes_sandbox", PlayerManager.uid, platform, tag));
    }

	/// <summary>
	/// The using declaration disposes the request when the coroutine finishes after the send.
	/// </summary>
	IEnumerator Track(string app, string uid, string platform, string tag) {
		using UnityWebRequest www = UnityWebRequest.Get($"{Utility.trackerPath}/rekcart/{app}/{uid}/{platform}/{tag}");
		yield return www.SendWebRequest();
	}

}
