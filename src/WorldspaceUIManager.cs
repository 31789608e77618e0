/*
 * Creates and tracks world-space UI widgets from a prefab list. CreateInstance picks the first
 * prefab of the requested type. If the prefab caps its instance count and the cap is reached, the
 * oldest instance of that type is closed first. The new instance is then spawned under the manager
 * and recorded. CloseInstance destroys only instances it tracks.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldspaceUIManager : Singleton<WorldspaceUIManager>
{
    public WorldspaceUI[] uiPrefabs;
    private List<WorldspaceUI> listOfUIElements;

    private void Awake()
    {
        listOfUIElements = new List<WorldspaceUI>();
    }

    public T CreateInstance<T>() where T : WorldspaceUI
    {
        T prefab = GetPrefab<T>();

        // With maxNumberOfInstances 1 and one label already open, opening another closes the
        // first.
        if (prefab.maxNumberOfInstances > 0)
        {
            if (GetNumberOfInstances<T>() >= prefab.maxNumberOfInstances)
            {
                DeleteFirst<T>();
            }
        }

        T newUIElement = Instantiate(prefab, transform);
        // Only instances recorded here can be counted, or closed through CloseInstance.
        listOfUIElements.Add(newUIElement);

        //Fix for sprite mask rendering
        newUIElement.GetComponent<Canvas>().worldCamera = Singleton<CameraBehavior>.Instance.camera;

        return newUIElement;
    }

    public void CloseInstance(WorldspaceUI instance)
    {
        // Closing an untracked or already closed instance does nothing.
        if (listOfUIElements.Contains(instance))
        {
            listOfUIElements.Remove(instance);
            Destroy(instance.gameObject);
        }
    }

    public int GetNumberOfInstances<T>() where T : WorldspaceUI
    {
        int count = 0;

        foreach (WorldspaceUI entry in listOfUIElements)
        {
            // The `is` check counts subclasses of T too.
            if (entry is T)
            {
                count++;
            }
        }
        return count;
    }

    private void DeleteFirst<T>()
    {
        for (int i = 0; i < listOfUIElements.Count; i++)
        {
            // The list is in creation order, so the oldest match is the one closed.
            if (listOfUIElements[i] is T)
            {
                CloseInstance(listOfUIElements[i]);
                return;
            }
        }

        Debug.LogErrorFormat(this, "Did not find any instances of type {0}", typeof(T));
    }

    private T GetPrefab<T>() where T : WorldspaceUI
    {
        // The first prefab in array order that casts to T wins, so the order in uiPrefabs matters
        // when types are related.
        foreach (WorldspaceUI prefab in uiPrefabs)
        {
            T entry = prefab as T;

            if (entry != null)
            {
                return entry;
            }
        }
        // A type with no prefab throws rather than returning null.
        throw new MissingReferenceException("No Prefab of type " + typeof(T) + " found!");
    }
}
