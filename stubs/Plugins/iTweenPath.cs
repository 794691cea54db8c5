// Stand-in for the iTween plug-in's named path component: plain, only the members the app's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A named list of nodes; registers itself by pathName on Awake (a later one of the same name replaces it).</summary>
public class iTweenPath : MonoBehaviour
{
    static readonly Dictionary<string, iTweenPath> paths_ = new Dictionary<string, iTweenPath>();

    public string pathName = string.Empty;
    public List<Vector3> nodes = new List<Vector3>();

    void Awake()
    {
        if (pathName == null)
        {
            Debug.LogError("iTweenPath: a path without a name is not registered");
            return;
        }
        paths_[pathName] = this;
    }

    /// <summary>The nodes of the path registered under name, or null (with a logged error) if there is none.</summary>
    public static Vector3[] GetPath(string name)
    {
        iTweenPath path;
        if (name != null && paths_.TryGetValue(name, out path))
            return path.nodes.ToArray();
        Debug.LogError("iTweenPath: no path named " + name);
        return null;
    }
}
