using UnityEngine;
using UnityEngine.SceneManagement;

public enum LoadType
{
    StreamAsync,
    LoadingCacheStreamFadeAsync,
}

//Changes scene after a delay
public class MgrLevel : MonoBehaviour
{
    public void Load(string name, float delay, LoadType type = LoadType.StreamAsync)
    {
        //Both types load the same way here, without a loading screen or fade
        App.MgrTool.YieldMethod(delay, () => SceneManager.LoadSceneAsync(name));
    }
}
