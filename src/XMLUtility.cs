/*
 * Shared helpers and the storage of creations, locally and online. Utility provides server base
 * paths, random ids, and center, offset and angle math for lists of GameObjects. XMLUtility reads
 * and writes XMLCreations, XMLCreation and XMLInfo with XmlSerializer. Saving writes a cid folder
 * and, for shared creations, triggers XMLOnline's upload; loading from disk or from downloaded
 * text ends in one Load that rebuilds the scene.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.Networking;

public class Utility
{
    public static string telriviaPath = "https://www.studio.example";
    public static string dominoesPath = "https://dominoes.studio.example";
    public static string trackerPath = "https://track.studio.example";

    /// <summary>
    /// Draws seven characters from the 36-character alphabet. Random.Range with ints excludes its
    /// upper bound, so each index from 0 to 35 can be drawn.
    /// </summary>
    public static string CID()
    {
        string cid = "";
        string range = "abcdefghijklmnopqrstuvwxyz0123456789";
        for (int i = 0; i < 7; i++)
        {
            int rand = Random.Range(0, range.Length);
            cid += range.Substring(rand, 1);
        }
        return cid;
    }

    /// <summary>
    /// Same scheme as CID, with six characters.
    /// </summary>
    public static string UID()
    {
        string uid = "";
        string range = "abcdefghijklmnopqrstuvwxyz0123456789";
        for (int i = 0; i < 6; i++)
        {
            int rand = Random.Range(0, range.Length);
            uid += range.Substring(rand, 1);
        }
        return uid;
    }

    public static Vector3 GetCenterPoint(List<GameObject> gos)
    {
        // For an empty list the extremes cancel, and the result is (0, dominoY, 0).
        float minX = 1000f, maxX = -1000f, minZ = 1000f, maxZ = -1000f;

        foreach (GameObject go in gos)
        {
            Vector3 p = go.transform.position;
            if (p.x < minX) minX = p.x;
            if (p.x > maxX) maxX = p.x;
            if (p.z < minZ) minZ = p.z;
            if (p.z > maxZ) maxZ = p.z;
        }

        // Returns the center of the XZ bounding box at domino height. For example, x from 1 to 5
        // and z from -2 to 2 give (3, dominoY, 0).
        return new Vector3((minX + maxX) / 2f, DominoManager.dominoY, (minZ + maxZ) / 2f);
    }

    public static void CalculateOffsets(List<GameObject> gos, Vector3 position, ref List<Vector3> listOffset)
    {
        listOffset.Clear();

        foreach (GameObject go in gos)
        {
            // Each offset is taken from position, so position plus the offset gives the object's
            // place back. listOffset is cleared and refilled in list order.
            Vector3 pos = go.transform.position - position;
            listOffset.Add(pos);
        }
    }

    public static void CalculateThetaOffsets(List<GameObject> gos, Vector3 position, ref List<float> listOffset)
    {
        listOffset.Clear();

        foreach (GameObject go in gos)
        {
            // Stores the angle from position to each object in degrees, in list order.
            float theta = Angle(position, go.transform.position);
            listOffset.Add(theta);
        }
    }

    public static void SetKinematic(List<GameObject> gos, bool val)
    {
        foreach (GameObject go in gos)
        {
            go.GetComponent<DominoScript>().rb.isKinematic = val;
        }
    }

    public static void SaveState(List<GameObject> gos)
    {
        foreach (GameObject go in gos)
        {
            go.GetComponent<DominoScript>().SaveState();
        }
    }

    /// <summary>
    /// Angle of pos2 as seen from pos in the XZ plane, in degrees from 0 up to 360, measured from
    /// +X toward +Z.
    /// </summary>
    public static float Angle(Vector3 pos, Vector3 pos2)
    {
        Vector2 p = new Vector2(pos.x, pos.z);
        Vector2 v = new Vector2(pos2.x, pos2.z);

        float theta = Mathf.Atan((v.y - p.y) / (v.x - p.x));
        // 57.29578 is 180/π and converts radians to degrees.
        theta *= 57.29578f;

        // Atan alone covers -90 to 90. Points to the left add 180, and points lower right add 360.
        // For example, dx=-1, dz=1 gives -45+180=135, and dx=1, dz=-1 gives -45+360=315.
        if (v.x < p.x) theta += 180f;
        else if (v.y < p.y)
        {
            theta += 360f;
        }

        return theta;
    }

    /// <summary>
    /// Returns a new list with the same elements in the same order, so adding to or removing from
    /// one list leaves the other unchanged.
    /// </summary>
    public static List<T> GetCopy<T>(List<T> list)
    {
        List<T> l = new List<T>();
        foreach (T t in list)
        {
            l.Add(t);
        }
        return l;
    }
}

/// <summary>
/// Creations on disk under persistentDataPath: creations.xml lists their infos, and each cid
/// folder holds info.xml, creation.xml and thumbnail.png.
/// </summary>
public class XMLUtility
{
    public static T Deserialize<T>(string filename)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        // FileMode.Open throws if the file does not exist.
        using (FileStream stream = new FileStream(filename, FileMode.Open))
        {
            return (T)serializer.Deserialize(stream);
        }
    }

    static void Serialize<T>(T t, string filename)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        // FileMode.Create replaces any existing file.
        using (FileStream stream = new FileStream(filename, FileMode.Create))
        {
            serializer.Serialize(stream, t);
        }
    }

    /// <summary>
    /// Writes the active dominoes' saved states; a shared creation is uploaded as well.
    /// </summary>
    public static void SaveCreation()
    {
        XMLInfo info = CreationManager.info;
        string folder = Path.Combine(Application.persistentDataPath, info.cid);
        Directory.CreateDirectory(folder);

        XMLCreation creation = new XMLCreation();
        // creation.info and info are the same object, so the dominoCount and place set below land
        // in both XML files.
        creation.info = info;
        creation.dominoes = new List<DominoState>();
        foreach (GameObject d in DominoManager.GetDominoes())
        {
            creation.dominoes.Add(d.GetComponent<DominoScript>().GetState());
        }
        info.dominoCount = creation.dominoes.Count;
        info.place = DominoManager.place;

        Serialize(info, Path.Combine(folder, "info.xml"));
        Serialize(creation, Path.Combine(folder, "creation.xml"));
        // The thumbnail is the current screen, captured at save time.
        File.WriteAllBytes(Path.Combine(folder, "thumbnail.png"), ScreenCapture.CaptureScreenshotAsTexture().EncodeToPNG());

        if (info.isShared)
        {
            // The upload comes last because it reads the three files just written.
            Object.FindAnyObjectByType<XMLOnline>().UploadCreation(info.cid);
        }
    }

    public static void SaveCreations()
    {
        string filename = Path.Combine(Application.persistentDataPath, "creations.xml");
        // A missing index starts empty, and a null list after reading is replaced as well.
        XMLCreations xmlCreations = File.Exists(filename) ? Deserialize<XMLCreations>(filename) : new XMLCreations();
        if (xmlCreations.creations == null) xmlCreations.creations = new List<XMLInfo>();

        // There is no check for an existing entry with the same cid, so each call appends one.
        xmlCreations.creations.Add(CreationManager.info);
        Serialize(xmlCreations, filename);
    }

    public static void LoadCreation(string cid)
    {
        Load(Deserialize<XMLCreation>(Path.Combine(Application.persistentDataPath, cid, "creation.xml")), false);
    }

    public static void GetOnlineCreation(string cid)
    {
        Object.FindAnyObjectByType<XMLOnline>().LoadCreationXML(cid);
    }

    public static void LoadOnlineCreation(string xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(XMLCreation));
        using (StringReader reader = new StringReader(xml))
        {
            Load((XMLCreation)serializer.Deserialize(reader), true);
        }
    }

    /// <summary>
    /// Places 1 and 2 are the full version's: a trial player gets the upgrade dialog instead, as
    /// PlacesDialog does.
    /// </summary>
    static void Load(XMLCreation creation, bool isOnline)
    {
        if (creation.info.place != 0 && !PlayerManager.instance.IsPremium())
        {
            UpgradeDialog.instance.Show(2);
            return;
        }
        // The old dominoes are removed and the place is switched before the new ones are spawned.
        DominoManager.instance.DeleteAllDominoes();
        DominoManager.instance.SwitchPlaces(creation.info.place);

        Transform parent = GameObject.Find("Dominoes").transform;
        foreach (DominoState state in creation.dominoes)
        {
            // Each domino is spawned from the prefab DominoManager currently names, at its saved
            // position and rotation, under the Dominoes object.
            GameObject go = Object.Instantiate(Resources.Load<GameObject>(DominoManager.GetPrefabName()), state.position, Quaternion.Euler(state.eulerAngles));
            go.transform.parent = parent;
            DominoScript domino = go.GetComponent<DominoScript>();
            domino.Init();
            domino.SetColor(state.color);
            // Saving at once makes the loaded layout the state that UIManager.Reset returns to.
            domino.SaveState();
        }

        CreationManager.LoadInfo(creation.info);
        CreationManager.isOnline = isOnline;
        DominoManager.instance.RefreshInfo(isOnline);
    }

    public static void DeleteCreation(string cid)
    {
        string filename = Path.Combine(Application.persistentDataPath, "creations.xml");
        XMLCreations xmlCreations = Deserialize<XMLCreations>(filename);
        // RemoveAll drops every entry with this cid, duplicates included; a missing creations.xml
        // makes Deserialize throw.
        xmlCreations.creations.RemoveAll(x => x.cid == cid);
        Serialize(xmlCreations, filename);

        string folder = Path.Combine(Application.persistentDataPath, cid);
        // The folder is deleted together with all its files.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }
}

public class XMLCreations
{
    public List<XMLInfo> creations;

    public XMLCreations()
    {
    }
}


public class XMLCreation
{
    public XMLInfo info;
    /// <summary>
    /// Saved state of each domino, in the order DominoManager.GetDominoes returned them.
    /// </summary>
    public List<DominoState> dominoes;

    public XMLCreation()
    {
    }
}

public class XMLInfo
{
    public string name;
    public string cid;
    public int place;
    public int dominoCount;
    public bool isShared;

    /// <summary>
    /// Assigns a fresh seven-character id from Utility.CID.
    /// </summary>
    public void SetCID()
    {
        cid = Utility.CID();
    }
}
