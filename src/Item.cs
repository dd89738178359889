/// <summary>
/// One carried item; scripts that need a key, fuse or tool look for its itemId.
/// </summary>
[System.Serializable]
public class Item
{
    public int itemId;
}
