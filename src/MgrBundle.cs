/*
 * Loads one asset from a bundle file under streaming assets, waits one frame, passes the asset to
 * the callback if there is one, then may unload the bundle while keeping the loaded objects.
 */
using UnityEngine;
using System.Collections;

//Loads assets from the AssetBundles under StreamingAssets
public class MgrBundle : MonoBehaviour
{
    public IEnumerator IE_LoadAsset(string bundle, string asset, System.Action<Object> handle, bool unload)
    {
        AssetBundle ab = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/" + bundle);
        Object obj = ab.LoadAsset(asset);
        yield return null;
        if (handle != null)
            handle(obj);
        if (unload)
            ab.Unload(false);
    }
}
