/*
 * Network side of creations. It downloads a creation's XML from the dominoes server and hands it
 * to XMLUtility.LoadOnlineCreation, and it uploads a saved creation as a multipart form. Both run
 * as coroutines on this component, so its GameObject must be active; XMLUtility reaches it through
 * FindAnyObjectByType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;

public class XMLOnline : MonoBehaviour
{
    public void LoadCreationXML(string cid)
    {
        string path = Utility.dominoesPath + "/dominoes/" + cid + "/creation.xml";
        StartCoroutine(Load(path));
    }

    IEnumerator Load(string path)
    {
        using UnityWebRequest www = UnityWebRequest.Get(path);
        yield return www.SendWebRequest();

        // On failure nothing is loaded, and the current scene stays as it is.
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            XMLUtility.LoadOnlineCreation(www.downloadHandler.text);
        }
    }

    public void UploadCreation(string cid)
    {
        StartCoroutine(Upload(cid));
    }

    IEnumerator Upload(string cid)
    {
        print("Uploading creation: " + cid);

        // Reads the files SaveCreation writes; if any is missing, File.ReadAllBytes throws before
        // any request is made.
        byte[] infoBytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, cid, "info.xml"));
        byte[] creationBytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, cid, "creation.xml"));
        byte[] thumbnailBytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, cid, "thumbnail.png"));

        List<IMultipartFormSection> form = new List<IMultipartFormSection>();
        form.Add(new MultipartFormDataSection("uid", PlayerManager.uid));
        form.Add(new MultipartFormDataSection("cid", cid));
        // Name and place come from the in-memory CreationManager.info and DominoManager, not from
        // info.xml.
        form.Add(new MultipartFormDataSection("name", CreationManager.info.name));
        form.Add(new MultipartFormDataSection("place", DominoManager.place.ToString()));

        form.Add(new MultipartFormFileSection("info", infoBytes, "info.xml", "text/xml"));
        form.Add(new MultipartFormFileSection("creation", creationBytes, "creation.xml", "text/xml"));
        form.Add(new MultipartFormFileSection("thumbnail", thumbnailBytes, "thumbnail.png", "image/png"));


        using UnityWebRequest www = UnityWebRequest.Post(Utility.dominoesPath + "/creations", form);

        yield return www.SendWebRequest();

        // Upload errors are only logged.
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Form upload complete!");
        }
    }
}
