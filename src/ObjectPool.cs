/*
 * Recycles GameObjects in lists keyed by tag: SetGameObject deactivates an object and files it
 * under its current tag. GetGameObject returns the first stored object for that key, or
 * instantiates the Resources prefab of that name when none is stored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;
    Dictionary<string, List<GameObject>> pool;

    void Awake()
    {
        instance = this;
        pool = new Dictionary<string, List<GameObject>>();
    }

    public void SetGameObject(GameObject current)
    {
        current.SetActive(false);

        if (pool.ContainsKey(current.tag))
            pool[current.tag].Add(current);
        else
            pool[current.tag] = new List<GameObject> { current };
    }

    public GameObject GetGameObject(string objName, Transform parent = null)
    {
        GameObject obj;
        if (pool.ContainsKey(objName) && pool[objName].Count > 0)
        {
            obj = pool[objName][0];
            pool[objName].RemoveAt(0);
        }
        else
            obj = Instantiate(Resources.Load<GameObject>("Prefabs/" + objName));

        obj.SetActive(true);
        // A null parent leaves the object at the scene root.
        obj.transform.SetParent(parent);
        return obj;
    }
}
