// Stand-in for the EZ GUI text-format manager the app calls on a language change: plain, only the members the app's scripts call.
using UnityEngine;

public static class UISpriteTextFormatManager
{
    /// <summary>The format last passed to updatedLanguage; null until then.</summary>
    public static string currentFormat { get; private set; }

    public static void updatedLanguage(string format)
    {
        currentFormat = format;
        Debug.Log("text format: " + format);
    }
}
