using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.Networking;

public class Utility
{
    public static string telriviaPath = "https://www.studio.example";
    public static string dominoesPath = "https://dominoes.studio.example";

    /// <summary>
    /// 7 characters from 36 give 36^7 ≈ 78.4 billion ids. No collision check is made here.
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
    /// 6 characters from 36 give 36^6 ≈ 2.18 billion ids.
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

    /// <summary>
    /// Centre of the XZ bounding box, with Y fixed at dominoY. Example: x values 2 and 6 give x =
    /// 4. The ±1000 starting bounds assume positions inside that range; an empty list gives (0,
    /// dominoY, 0).
    /// </summary>
    public static Vector3 GetCenterPoint(List<GameObject> gos)
    {
        float minX = 1000f, maxX = -1000f, minZ = 1000f, maxZ = -1000f;

        foreach (GameObject go in gos)
        {
            Vector3 p = go.transform.position;
            if (p.x < minX) minX = p.x;
            if (p.x > maxX) maxX = p.x;
            if (p.z < minZ) minZ = p.z;
            if (p.z > maxZ) maxZ = p.z;
        }

        return new Vector3((minX + maxX) / 2f, DominoManager.dominoY, (minZ + maxZ) / 2f);
    }

    /// <summary>
    /// Offsets are in the same order as gos, so a later position + offset puts each object back
    /// relative to the new centre.
    /// </summary>
    public static void CalculateOffsets(List<GameObject> gos, Vector3 position, ref List<Vector3> listOffset)
    {
        listOffset.Clear();

        foreach (GameObject go in gos)
        {
            Vector3 pos = go.transform.position - position;
            listOffset.Add(pos);
        }
    }

    public static void CalculateThetaOffsets(List<GameObject> gos, Vector3 position, ref List<float> listOffset)
    {
        listOffset.Clear();

        foreach (GameObject go in gos)
        {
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
    /// Angle of pos2 around pos in the XZ plane, in degrees 0..360. 57.29578 converts radians to
    /// degrees. Example: an offset of (1, -1) gives atan(-1) = -45, then 315. Equal x gives ±90,
    /// which becomes 90 or 270. Coincident points give NaN.
    /// </summary>
    public static float Angle(Vector3 pos, Vector3 pos2)
    {
        Vector2 p = new Vector2(pos.x, pos.z);
        Vector2 v = new Vector2(pos2.x, pos2.z);

        float theta = Mathf.Atan((v.y - p.y) / (v.x - p.x));
        theta *= 57.29578f;

        if (v.x < p.x) theta += 180f;
        else if (v.y < p.y)
        {
            theta += 360f;
        }

        return theta;
    }

    /// <summary>
    /// Shallow copy: the new list holds the same elements.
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
/// XmlSerializer needs the public parameterless constructors on these XML types.
/// </summary>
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

    public void SetCID()
    {
        cid = Utility.CID();
    }
}
