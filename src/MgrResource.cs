using UnityEngine;

public enum ResourceRoot
{
    PrefabRoot,
}

//Loads from the Resources folder of the given root
public class MgrResource : MonoBehaviour
{
    public Object Load(string name, ResourceRoot root)
    {
        //PrefabRoot is the only root
        return Resources.Load("Prefab/" + name);
    }
}
