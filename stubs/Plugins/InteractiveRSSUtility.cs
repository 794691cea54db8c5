// Stand-in for the Interactive RSS utility plug-in: plain, only the members the app's scripts call; fetches with WWW, parses with CodeHollow.FeedReader.
using System;
using System.Collections;
using System.Collections.Generic;
using CodeHollow.FeedReader;
using UnityEngine;

public class InteractiveRSSUtility : MonoBehaviour
{
    /// <summary>
    /// Fetches the feed at url and calls onDone with one dictionary ("title", "link") per item, at
    /// most maxItems of them (0: all), or onError with the reason it failed.
    /// </summary>
    public void getRSSUpdates(string url, int maxItems, Action<List<Dictionary<string, string>>> onDone, Action<string> onError)
    {
        StartCoroutine(fetchFeed(url, maxItems, onDone, onError));
    }

    IEnumerator fetchFeed(string url, int maxItems, Action<List<Dictionary<string, string>>> onDone, Action<string> onError)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            if (onError != null)
                onError(www.error);
            yield break;
        }

        List<Dictionary<string, string>> posts;
        try
        {
            posts = parseFeed(www.text, maxItems);
        }
        catch (Exception e)
        {
            if (onError != null)
                onError(e.Message);
            yield break;
        }

        if (onDone != null)
            onDone(posts);
    }

    static List<Dictionary<string, string>> parseFeed(string text, int maxItems)
    {
        Feed feed = FeedReader.ReadFromString(text);
        if (feed == null)
            throw new FormatException("the feed could not be read");

        List<Dictionary<string, string>> posts = new List<Dictionary<string, string>>();
        if (feed.Items == null)
            return posts;
        foreach (FeedItem item in feed.Items)
        {
            if (maxItems > 0 && posts.Count >= maxItems)
                break;
            Dictionary<string, string> post = new Dictionary<string, string>();
            post["title"] = item.Title ?? string.Empty;
            post["link"] = item.Link ?? string.Empty;
            posts.Add(post);
        }
        return posts;
    }
}
