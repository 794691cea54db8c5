/*
 * Named audio theme; instances come only from themeFromName, since the constructor is private and
 * its placeholder name is overwritten there.
 */
using UnityEngine;


public class AudioTheme
{
    private string themeName_;

    AudioTheme()
    {
        themeName_ = "defaultThemeName";
    }

    public string themeName
    {
        get { return themeName_; }
        set { themeName_ = value; }
    }
    
    public static AudioTheme themeFromName(string name) {
        AudioTheme t = new AudioTheme();
        t.themeName = name;
        return t;
    }
}
