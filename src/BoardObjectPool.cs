/*
 * Keeps a stack of deactivated prefab instances parented under this object, fills it in Start,
 * hands instances out through GetObject and takes them back through ReturnObject. Each instance is
 * tagged with a PooledObject that points to the pool that created it, and ReturnObject uses that
 * tag to decide whether to recycle the object or destroy it. Before reuse, a returned object is
 * reset: its color is restored, its child text is hidden and its highlight or coin children are
 * removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardObjectPool : MonoBehaviour
{
    public int amountOfPoolFirst = 100;
    public GameObject prefab;
    /// <summary>
    /// Last in, first out, so the most recently returned instance is handed out first.
    /// </summary>
    private Stack<GameObject> inactiveInstances = new Stack<GameObject>();

    public Color defautlColor;

    void Start()
    {
        for (int i = 0; i < amountOfPoolFirst; i++)
        {
            GameObject spawned = Instantiate(prefab);
            spawned.AddComponent<PooledObject>().pool = this;
            spawned.transform.SetParent(transform);
            spawned.SetActive(false);
            inactiveInstances.Push(spawned);
        }
    }

    public GameObject GetObject()
    {
        GameObject spawnedObject;

        if (inactiveInstances.Count > 0)
        {
            spawnedObject = inactiveInstances.Pop();
        }
        else
        {
            spawnedObject = Instantiate(prefab);
            spawnedObject.AddComponent<PooledObject>().pool = this;
        }
        // Detached to the scene root, so callers must set their own parent.
        spawnedObject.transform.SetParent(null);
        spawnedObject.SetActive(true);

        return spawnedObject;
    }

    public void ReturnObject(GameObject toReturn)
    {
        PooledObject pooledObject = toReturn.GetComponent<PooledObject>();

        if (pooledObject != null && pooledObject.pool == this)
        {
            Image img = toReturn.GetComponent<Image>();
            img.color = defautlColor;
            Text text = toReturn.GetComponentInChildren<Text>();
            // Returned objects need an Image and a child Text, or these lines throw.
            text.enabled = false;

            // highlight
            Transform highlight = toReturn.transform.Find("highlight");
            if (highlight != null)
            {
                // Detached first because Destroy only takes effect at the end of the frame, so
                // Find would otherwise still see it. Only the first child with each name is
                // removed.
                highlight.SetParent(null);
                Destroy(highlight.gameObject);
            }
            Transform coin = toReturn.transform.Find("coin");
            if (coin != null)
            {
                coin.SetParent(null);
                Destroy(coin.gameObject);
            }
            toReturn.transform.SetParent(transform);
            toReturn.SetActive(false);
            inactiveInstances.Push(toReturn);
        }
        else
        {
            Debug.LogWarning(toReturn.name + " was returned to a pool it wasn't spawned from! Destroying.");
            Destroy(toReturn);
        }
    }
}
