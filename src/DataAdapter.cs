using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds a window's widgets by name among the descendants of the object it is on, active or not,
/// then among the objects wired to it in the inspector.
/// </summary>
public class DataAdapter : MonoBehaviour
{
    /// <summary>
    /// Objects outside this one that its window uses (e.g. a popup that must show while the window
    /// is hidden).
    /// </summary>
    public List<GameObject> links = new List<GameObject>();

    /// <summary>
    /// The descendant with that name at any depth, the shallowest first, else the linked object of
    /// that name; null (and an error in the log) when there is none.
    /// </summary>
    public GameObject FindGameObject(string name)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(transform);
        while (queue.Count > 0)
        {
            Transform parent = queue.Dequeue();
            foreach (Transform child in parent)
            {
                if (child.name == name)
                    return child.gameObject;

                queue.Enqueue(child);
            }
        }
        foreach (GameObject link in links)
        {
            if (link != null && link.name == name)
                return link;
        }

        Debug.LogErrorFormat("DataAdapter({0}): no object named {1}.", this.name, name);
        return null;
    }

    /// <summary>
    /// The T on the descendant with that name; null when the object or the component is missing.
    /// </summary>
    public T FindComponent<T>(string name) where T : Component
    {
        GameObject obj = FindGameObject(name);
        if (obj == null)
            return null;

        T component = obj.GetComponent<T>();
        if (component == null)
            Debug.LogErrorFormat("DataAdapter({0}): {1} has no {2}.", this.name, name, typeof(T).Name);
        return component;
    }
}
