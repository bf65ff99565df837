/// <summary>
/// Serializable shapes for a JSON list of creations, each with a cid and a name.
/// </summary>
[System.Serializable]
public class Creation
{
    public string cid;
    public string name;
}

[System.Serializable]
public class Creations
{
    public Creation[] creations;
}
