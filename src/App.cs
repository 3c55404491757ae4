using UnityEngine;

//The first scene's start object: kept across scenes, it holds every manager
public class App : MonoBehaviour
{
    public static MgrScene MgrScene;
    public static MgrConfig MgrConfig;
    public static MgrData MgrData;
    public static MgrAudio MgrAudio;
    public static MgrTool MgrTool;
    public static MgrLevel MgrLevel;
    public static MgrPrefab MgrPrefab;
    public static MgrResource MgrResource;
    public static MgrBundle MgrBundle;
    public static MgrUnlock MgrUnlock;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        //MgrData and MgrUnlock stay on this named object: Android sends its callbacks to it by name
        MgrConfig = Get<MgrConfig>();
        MgrData = Get<MgrData>();
        MgrAudio = Get<MgrAudio>();
        MgrTool = Get<MgrTool>();
        MgrLevel = Get<MgrLevel>();
        MgrPrefab = Get<MgrPrefab>();
        MgrResource = Get<MgrResource>();
        MgrBundle = Get<MgrBundle>();
        MgrUnlock = Get<MgrUnlock>();
    }

    //Takes the one the scene set here (MgrConfig with its settings), else adds one
    T Get<T>() where T : Component
    {
        T mgr = GetComponent<T>();
        return mgr != null ? mgr : gameObject.AddComponent<T>();
    }
}
