/*
 * List entry for one saved creation, either local or online. A click loads it through XMLUtility
 * and hides the file dialog. LoadSprite reads a local thumbnail and hides the vote button, while
 * LoadOnlineSprite downloads one and hides the delete button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;
using UnityEngine.Networking;
using UnityEngine.EventSystems;

public class UICreation : MonoBehaviour, IPointerClickHandler
{
    public string cid;
    public GameObject voteObject, deleteObject;
    public Image imageThumbnail;
    public TextMeshProUGUI textName;
    public bool isOnline;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData pd)
    {
        if (isOnline)
        {
            // Online loading runs as a coroutine, so the dialog is hidden before the creation
            // arrives.
            XMLUtility.GetOnlineCreation(cid);
        }
        else
        {
            XMLUtility.LoadCreation(cid);
        }
        FileDialog.instance.Hide();
    }

    public void Vote()
    {
        DominoManager.instance.Click();
        StartCoroutine(VoteRequest());
    }

    public void Delete()
    {
        DominoManager.instance.Click();
        XMLUtility.DeleteCreation(cid);
        // Runs after the delete, so the dialog's list is rebuilt without this creation.
        FileDialog.instance.ResetContent();
    }


    public void LoadSprite()
    {
        voteObject.SetActive(false);

        string path = Path.Combine(Application.persistentDataPath, cid, "thumbnail.png");
        // A creation without a thumbnail file keeps its image unchanged.
        if (!File.Exists(path)) return;

        var fileData = File.ReadAllBytes(path);
        // LoadImage resizes the texture to the PNG's own size, so 200x200 is only a starting size.
        Texture2D texture = new Texture2D(200, 200);
        texture.LoadImage(fileData);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
        imageThumbnail.sprite = sprite;
        // Opaque white shows the sprite in its own colors.
        imageThumbnail.color = new Color(1f, 1f, 1f, 1f);
    }

    public void LoadOnlineSprite()
    {
        deleteObject.SetActive(false);
        StartCoroutine(GetOnlineTexture());
    }

    IEnumerator GetOnlineTexture()
    {
        string url = Utility.dominoesPath + "/dominoes/" + cid + "/thumbnail.png";
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();

            // A failed download is only logged, and the thumbnail stays as it was.
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(uwr.error);
            }
            else
            {
                Texture2D texture = DownloadHandlerTexture.GetContent(uwr);

                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(texture.width / 2, texture.height / 2));
                imageThumbnail.sprite = sprite;
                imageThumbnail.color = new Color(1f, 1f, 1f, 1f);
            }

        }
    }

    IEnumerator VoteRequest()
    {
        WWWForm form = new WWWForm();
        // The vote is one JSON string in the form field json, built by concatenating uid and cid;
        // failures are only logged.
        form.AddField("json", "{\"action\" : \"castVote\", \"uid\" : \"" + PlayerManager.uid + "\", \"cid\" : \"" + cid + "\"}");

        using (UnityWebRequest www = UnityWebRequest.Post(Utility.dominoesPath, form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
        }
    }

}
