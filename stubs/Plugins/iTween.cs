// Stand-in for the iTween tweening plug-in: plain, only the members the app's scripts call; every tween applies at once.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
    public enum LoopType { none, loop, pingPong }

    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, spring }

    /// <summary>Builds a Hashtable from key, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
            Debug.LogError("iTween.Hash: odd number of arguments, the last one is ignored");
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    /// <summary>Sets the alpha of the target's material color to "alpha".</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        if (target == null)
        {
            Debug.LogError("iTween.FadeTo: no target");
            return;
        }
        if (args.Contains("alpha") && target.renderer != null && target.renderer.material != null)
        {
            Material material = target.renderer.material;
            Color color = material.color;
            color.a = Convert.ToSingle(args["alpha"]);
            material.color = color;
        }
        complete(target, args);
    }

    /// <summary>Puts the target at the last node of "path" (a Vector3[]).</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        if (target == null)
        {
            Debug.LogError("iTween.MoveTo: no target");
            return;
        }
        Vector3[] path = args["path"] as Vector3[];
        if (path == null || path.Length == 0)
        {
            Debug.LogError("iTween.MoveTo: no path to move along");
            return;
        }
        target.transform.position = path[path.Length - 1];
        complete(target, args);
    }

    /// <summary>Sets the target's local scale to "scale" (a Vector3).</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        if (target == null)
        {
            Debug.LogError("iTween.ScaleTo: no target");
            return;
        }
        if (args["scale"] is Vector3)
            target.transform.localScale = (Vector3)args["scale"];
        complete(target, args);
    }

    /// <summary>Sends "oncomplete" (with "oncompleteparams", if given) to "oncompletetarget", by default the target.</summary>
    static void complete(GameObject target, Hashtable args)
    {
        string method = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method))
            return;
        GameObject receiver = args["oncompletetarget"] as GameObject;
        if (receiver == null)
            receiver = target;
        if (args.Contains("oncompleteparams"))
            receiver.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        else
            receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }
}
