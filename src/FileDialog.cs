/*
 * Lists saved creations from a local XML file and shared creations fetched from a server, in two
 * tabs. Show resets state, clears both panels, opens the local tab, loads local entries and starts
 * the server request. The request only stores the raw reply. Parsing and building the online list
 * happen when the user opens the online tab, which shows twelve entries per page with previous and
 * next buttons dimmed at the ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

using UnityEngine.Networking;

public class FileDialog : Dialog
{
    public static FileDialog instance;
    public GameObject scrollView, scrollView2;
    public GameObject myContentPanel, onlineContentPanel;
    public GameObject pagePanel;
    public Image[] openImages;
    public Image[] pageImages;

    /// <summary>
    /// Parsed online list, cached until the next Init so paging doesn't reparse jsonCreations.
    /// </summary>
    Creations onlineCreations;
    /// <summary>
    /// Raw reply from the last successful request; Init doesn't clear it, so an earlier reply stays
    /// in use until a new one arrives.
    /// </summary>
    string jsonCreations;
    int page;
    /// <summary>
    /// Zero-based index of the last page, not a page count.
    /// </summary>
    int totalPages;

    void Awake() {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        gameObject.SetActive(false);
    }

    public override void Show() {
        base.Show();
        Init();
    }

    public void Init() {
        onlineCreations = null;
        page = 0;
        ClearContent(myContentPanel);
        ClearContent(onlineContentPanel);
        // Runs before the request completes, so the online panel starts empty and is filled only
        // when tab 1 is selected after the reply arrives.
        SelectCreations(0);
        LoadCreations();
        StartCoroutine(RequestCreations());
    }

    public void SelectCreations(int n) {
        DominoManager.instance.Click();

        UIManager.instance.SetImages(openImages,n);

        // Tab 0 is the local list; any other value shows the online list and the page controls.
        if (n == 0) {
            scrollView.SetActive(true);
            scrollView2.SetActive(false);
            pagePanel.SetActive(false);
        }
        else {
            scrollView.SetActive(false);
            scrollView2.SetActive(true);
            pagePanel.SetActive(true);
            ClearContent(onlineContentPanel);
            LoadOnlineCreations();
            RefreshPageButtons();
        }
    }

    public void ResetContent() {
        ClearContent(myContentPanel);
        LoadCreations();
    }

    public void LoadCreations() {
        print("Loading creations.");
        string filename = Path.Combine(Application.persistentDataPath, "creations.xml");

        if (!File.Exists(filename)) {
            return;
        }
        
        XMLCreations xmlCreations = XMLUtility.Deserialize<XMLCreations>(filename);
        // Entries are listed in reverse of their order in the file.
        xmlCreations.creations.Reverse();

        foreach (XMLInfo xmlInfo in xmlCreations.creations) {
            print("Loading creation: " + xmlInfo.cid);
            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UICreation"), myContentPanel.transform);
            UICreation uiCreation = go.GetComponent<UICreation>();
            uiCreation.cid = xmlInfo.cid;
            uiCreation.textName.text = xmlInfo.name;
            uiCreation.LoadSprite();
        }
    }

    public void LoadOnlineCreations() {
        // With no reply yet, or after a failed request, the online panel stays empty and
        // totalPages keeps its previous value.
        if (jsonCreations == null || jsonCreations.Length == 0) {
            return;
        }

        if (onlineCreations == null) {
            onlineCreations = JsonUtility.FromJson<Creations>(jsonCreations);
        }

        if (onlineCreations.creations == null || onlineCreations.creations.Length == 0) {
            return;
        }

        // E.g. 25 creations give (25 - 1) / 12 = 2, so pages 0, 1 and 2; 12 creations give 0, a
        // single page.
        totalPages = (onlineCreations.creations.Length - 1) / 12;
        int start = page * 12;
        int end = start + 12;

        for (int i = start; i < end && i < onlineCreations.creations.Length; i++) {
            Creation creation = onlineCreations.creations[i];
            GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/UICreation"), onlineContentPanel.transform);
            UICreation uiCreation = go.GetComponent<UICreation>();
            uiCreation.isOnline = true;
            uiCreation.cid = creation.cid;
            uiCreation.textName.text = creation.name;
            uiCreation.LoadOnlineSprite();
        }
    }

    IEnumerator RequestCreations() {
        WWWForm form = new WWWForm();
        form.AddField("json", "{\"action\" : \"getCreations\"}");

        using (UnityWebRequest www = UnityWebRequest.Post(Utility.dominoesPath, form)) {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success) {
                Debug.Log(www.error);
            }
            else {
                // JsonUtility can't parse a top-level JSON array, so the reply is wrapped in an
                // object whose creations field matches Creations.
                string json = "{\"creations\" : " + www.downloadHandler.text + "}";
                jsonCreations = json;
            }
        }
    }

    public void Page(int n) {
        DominoManager.instance.Click();
        int oldPage = page;

        // 0 means previous page and any other value means next; the page stays within 0 to
        // totalPages.
        if (n == 0) {
            if (page >= 1) page--;
        }
        else if (page < totalPages) {
            page++;
        }

        if (page != oldPage) {
            ClearContent(onlineContentPanel);
            LoadOnlineCreations();
        }

        RefreshPageButtons();
    }

    private void RefreshPageButtons() {
        // Unavailable directions are dimmed to 20% alpha rather than disabled.
        if (page == 0) {
            pageImages[0].color = new Color(1f, 1f, 1f, 0.2f);
        }
        else {
            pageImages[0].color = new Color(1f, 1f, 1f, 1f);
        }

        if (page < totalPages) {
            pageImages[1].color = new Color(1f, 1f, 1f, 1f);
        }
        else {
            pageImages[1].color = new Color(1f, 1f, 1f, 0.2f);
        }
    }

    public void ClearContent(GameObject panel) {
        // Destroy is deferred to the end of the frame, so children can be destroyed while
        // iterating the transform.
        foreach (Transform child in panel.transform) {
            Destroy(child.gameObject);
        }
    }
}
