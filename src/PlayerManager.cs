using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;
    public PlayerSettings settings;
    public static string uid = "";

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        uid = PlayerPrefs.GetString("uid", "");
        if (uid.Equals(""))
        {
            CreatePlayer();
        }

        SplashDialog.instance.SetUID(uid);

        settings = new PlayerSettings();
        settings.premium = PlayerPrefs.GetInt("premium", 0);
        settings.dominoCount = 500;
        settings.upgradeProduct = "com.telrivia.dominoessandbox.activate3";
        SplashDialog.instance.ShowPanel();

        StartCoroutine(GetSettings());
    }

    void CreatePlayer()
    {
        uid = Utility.UID();
        StartCoroutine(CreatePlayerRequest());
    }

    IEnumerator CreatePlayerRequest()
    {
        string system = "Editor";
#if UNITY_IPHONE
        system = "iOS";
#elif UNITY_ANDROID
        system = "Android";
#elif UNITY_WEBGL || UNITY_WSA || UNITY_STANDALONE_WIN
        system = "Windows";
#elif UNITY_EDITOR    
        system = "Editor";
#endif        
        WWWForm form = new WWWForm();
        form.AddField("json", "{\"action\" : \"createPlayer\", \"uid\" : \"" + uid + "\", \"system\" : \"" + system + "\"}");

        using (UnityWebRequest www = UnityWebRequest.Post(Utility.dominoesPath, form))
        {
            yield return www.SendWebRequest(); //wait until we get a response from the server

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("Error: " + www.error);
            }
            else if (www.downloadHandler.text.Trim().Equals("0"))
            {
                print("Player created.");

                SplashDialog.instance.SetUID(uid);
                PlayerPrefs.SetString("uid", uid);
                PlayerPrefs.Save();

            }
        }
    }

    IEnumerator GetSettings ()
    {
        WWWForm form = new WWWForm();
        form.AddField("json", "{\"action\" : \"getPlayer\", \"uid\" : \"" + uid + "\"}");

        using (UnityWebRequest www = UnityWebRequest.Post (Utility.dominoesPath, form))
        {
            yield return www.SendWebRequest(); //wait until we get a response from the server

            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("Error: " + www.error);
            }
            else
            {
                Debug.Log("Response: " + www.downloadHandler.text);
                settings = PlayerSettings.CreateFromJSON(www.downloadHandler.text);
                if (settings.premium == 0)
                {
                    settings.premium = PlayerPrefs.GetInt("premium", 0);
                }
                else if (PlayerPrefs.GetInt("premium", 0) == 0)
                {
                    PlayerPrefs.SetInt("premium", 1);
                    PlayerPrefs.Save();
                }

                DominoManager.maxDominoes = settings.dominoCount;

                SplashDialog.instance.ShowPanel();
            }
        }
    }

    IEnumerator Load ()
    {
        UnityWebRequest www = UnityWebRequest.Get(Utility.telriviaPath + "/purchase/test");
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            print(www.downloadHandler.text);
        }
    }

    public void SetPremium ()
    {
        settings.premium = 1;
        PlayerPrefs.SetInt("premium", 1);
        PlayerPrefs.Save();
    }

    public bool IsPremium ()
    {
        return (settings.premium == 1);
    }
}
