/*
 * Player settings parsed from a JSON reply by JsonUtility, which matches JSON keys to these field
 * names.
 */
using UnityEngine;

[System.Serializable]
public class PlayerSettings
{
    public int dominoCount;
    public string upgradeProduct;
    public int premium;

    public static PlayerSettings CreateFromJSON(string jsonString)
    {
        return JsonUtility.FromJson<PlayerSettings>(jsonString);
    }
}
