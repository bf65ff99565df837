/*
 * Static holder for the current creation's metadata: SaveInfo builds it from a name and the
 * current place, LoadInfo replaces it, and GetName falls back when unset.
 */
using UnityEngine;

public class CreationManager
{

    public static XMLInfo info;

    public static bool isOnline;

    public static void SaveInfo(string name, bool isShared)
    {
        info = new XMLInfo();
        info.name = name;
        info.place = DominoManager.place;
        info.isShared = isShared;
        info.SetCID();
    }

    public static void LoadInfo(XMLInfo x)
    {
        info = x;
    }

    public static string GetName()
    {
        return info != null ? info.name: "New creation";
    }
}
