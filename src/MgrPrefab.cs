/*
 * Instantiates prefabs from Resources or an asset bundle and destroys objects with an asset unload
 * and GC pass. Creation parents the new object while keeping its prefab position as local
 * position, then hands it to the caller's callback. The Resources path returns the object
 * synchronously, while the bundle path finishes later inside a coroutine. Two helpers build the
 * number-lock and unlock views under the scene's UIRoot and pass them a success callback.
 */
using UnityEngine;

public enum PrefabFrom
{
    Resources,
    AssetBundle,
}

//预设的实例化和销毁
public class MgrPrefab : MonoBehaviour
{
    public MgrPrefab () {

    }
    /// <summary>
    /// The handle runs after parenting, so callers always receive an already parented object.
    /// </summary>
    public void Create (GameObject parent, string name, System.Action<GameObject> handle, PrefabFrom from = PrefabFrom.Resources) {
        if (from == PrefabFrom.Resources) {
            GameObject obj = Instantiate (App.MgrResource.Load (name, ResourceRoot.PrefabRoot)) as GameObject;

            if (parent != null) {
                // The prefab's world position becomes its local offset, for example a prefab at
                // (0,1,0) sits one unit above the parent's origin.
                Vector3 pos = obj.transform.position;
                obj.transform.parent = parent.transform;
                obj.transform.localPosition = pos;
            }

            if (handle != null)
                handle.Invoke (obj);
            
        } else {
            //指向AB包中包加载
            StartCoroutine(App.MgrBundle.IE_LoadAsset(name, name, (Object ob)=>{
                // Runs whenever the bundle load completes, so the handle may fire frames after
                // Create has returned.
                GameObject obj = Instantiate (ob) as GameObject;

                if (parent != null) {
                    Vector3 pos = obj.transform.position;
                    obj.transform.parent = parent.transform;
                    obj.transform.localPosition = pos;
                }

                if (handle != null)
                    handle.Invoke (obj);
                
            },true));
        }
    }
    //为了避免卡顿，过度类直接删除不延迟
    public void UnloadImmediate(GameObject go,float delay = 0){
        // Only an exact zero takes the immediate path, and any other delay is handed to
        // App.MgrTool.YieldMethod.
        if(delay == 0){
            DestroyImmediate(go);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }else{
            App.MgrTool.YieldMethod(delay,()=>{
                DestroyImmediate(go);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            });
        }
    }

    //被延迟删除的顺滑销毁
    public void Unload(GameObject go, float delay = 0){
        if(delay == 0){
            // Destroy takes effect at the end of the frame, unlike DestroyImmediate in
            // UnloadImmediate.
            Destroy(go);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }else{
            App.MgrTool.YieldMethod(delay,()=>{
                Destroy(go);
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            });
        }
    }

    public GameObject CreateNumLockView (System.Action successfulHandle) {
        // Requires a UIRoot in the scene, and AddChild places the view under that root.
        Object obj = Resources.Load ("Lock/NumLockView", typeof(GameObject));
        GameObject _UIRootObj = FindObjectOfType<UIRoot> ().gameObject;
        GameObject _LockView = NGUITools.AddChild (_UIRootObj, obj as GameObject);

        // The view keeps the callback and calls it itself on success.
        _LockView.GetComponent<NumLockView> ().Init(successfulHandle);
        return _LockView;
    }

    public GameObject CreateUnlockView (System.Action successfulHandle) {
        Object obj = Resources.Load ("Lock/UnlockView", typeof(GameObject));
        GameObject _UIRootObj = FindObjectOfType<UIRoot> ().gameObject;
        GameObject _UnlockView = NGUITools.AddChild (_UIRootObj, obj as GameObject);

        _UnlockView.GetComponent<UnlockView> ().Init(successfulHandle);
        return _UnlockView;
    }
}
