/*
 * Persists island unlock flags in PlayerPrefs, where a key's presence means unlocked and setting
 * false deletes the key.
 */
using UnityEngine;

public class IslandUnLock 
{
    public bool this[int id]
    {
        get
        {
            return PlayerPrefs.HasKey("IslandUnLock" + id);
        }
        set
        {
            if (value)
                PlayerPrefs.SetString("IslandUnLock" + id, "true");
            else
                PlayerPrefs.DeleteKey("IslandUnLock" + id);
        }
    }
}
