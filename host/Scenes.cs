// The app's scenes, built in code as the Unity scenes held them: the splash (level 0) and the main
// scene (level 1 for phones, level 2 for tablets, which adds the courses screen's aux labels).
// Inspector fields are filled by `fill`: a child named after the field, with a component of the
// field's type.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// The index in this array is the level number. AppHost hands the array to the engine with load
    /// as the loader, then loads level 0, or level 1 when run as the web player.
    /// </summary>
    public static readonly string[] levelNames = { "splash", "main", "main-tablet" };

    static readonly string[] musicStyles = { "ambient", "classical", "nature", "serenity", "vedic" };

    /// <summary>Every language the settings screen offers.</summary>
    static readonly string[] languageNames = { "english", "deutsch", "espanol", "francais", "nederlands", "italiano", "portugues", "chinese", "russian", "korean", "japanese" };

    /// <summary>
    /// The name argument is not used, so only the level number chooses the scene. Levels 1 and 2
    /// differ only in the tablet flag, and any other number builds nothing.
    /// </summary>
    public static void load(int level, string name)
    {
        if (level == 0) buildSplash();
        else if (level == 1 || level == 2) buildMain(level == 2);
    }

    static GameObject obj(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    /// <summary>Gives every unset public GameObject, Transform or component field a child named after it.</summary>
    static void fill(Component c, params string[] skip)
    {
        // Only public instance fields are visited. Fields holding arrays match none of the three
        // branches, so callers set them by hand, as they do for pies and lotus buttons.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // A field that already holds a value is left as it is, so callers assign their own
            // objects before calling fill. Names in skip stay null, and value-type fields are
            // never null, so they are never touched.
            if (skip.Contains(f.Name) || f.GetValue(c) != null) continue;
            // Transform is itself a Component, so its branch must come before the general one;
            // otherwise AddComponent would be asked for a Transform. For example, a UISlider field
            // named opacity gets a child named opacity carrying a UISlider.
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, obj(c.gameObject, f.Name));
            else if (f.FieldType == typeof(Transform)) f.SetValue(c, obj(c.gameObject, f.Name).transform);
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(c, obj(c.gameObject, f.Name, f.FieldType).GetComponent(f.FieldType));
        }
    }

    /// <summary>The EZ GUI wiring: the message a control sends when the user changes it.</summary>
    static void wire(UISlider control, MonoBehaviour script, string method) { control.scriptWithMethodToInvoke = script; control.methodToInvoke = method; }
    /// <summary>
    /// After changing a slider or toggle, AppHost.set reads these two fields and sends
    /// methodToInvoke to scriptWithMethodToInvoke. A control that is never wired changes its value
    /// without notifying anyone.
    /// </summary>
    static void wire(UIStateToggleBtn control, MonoBehaviour script, string method) { control.scriptWithMethodToInvoke = script; control.methodToInvoke = method; }

    static void buildSplash()
    {
        var splash = obj(null, "splash");
        // The root stays inactive until Bootstrap's field is assigned, so when it is activated the
        // component already finds remoteMessaging set.
        splash.SetActive(false);
        var bootstrap = splash.AddComponent<Bootstrap>();
        bootstrap.remoteMessaging = obj(splash, "remoteMessaging", typeof(RemoteMessagingResponder));
        splash.SetActive(true);
    }

    static void buildMain(bool tablet)
    {
        var ui = obj(null, "UI");
        ui.SetActive(false);
        obj(ui, "Backdrop", typeof(GUITexture), typeof(BackdropResponder));
        var begin = obj(ui, "BeginButton", typeof(UIButton));
        obj(begin, "BeginLabel", typeof(SpriteText), typeof(BeginButtonResponder));
        obj(ui, "PauseButton", typeof(UIButton), typeof(PauseButtonResponder)).transform.position = new Vector3(0, 1, 0);
        obj(ui, "ResumeButton", typeof(UIButton), typeof(ResumeButtonResponder)).transform.position = new Vector3(0, 1, 0);
        obj(ui, "StopButton", typeof(UIButton), typeof(StopButtonResponder)).transform.position = new Vector3(0, 1, 0);
        obj(ui, "PhaseLabel", typeof(SpriteText), typeof(PhaseLabelResponder));
        obj(ui, "PhaseBar", typeof(UIProgressBar), typeof(PhaseDurationResponder));
        obj(ui, "Description", typeof(SpriteText), typeof(WorkoutDescriptionResponder));
        obj(ui, "DescriptionDuration", typeof(SpriteText), typeof(WorkoutDescriptionDurationResponder));
        obj(ui, "RemainingTime", typeof(SpriteText), typeof(WorkoutDurationResponder));
        obj(ui, "SharingIndicator", typeof(SpriteText), typeof(SharingIndicatorResponder));
        // AudioResponder sits on a plain child. Its chimes are silent clips of 2 and 3 seconds,
        // which is 88200 and 132300 samples at 44100 Hz.
        var audio = obj(ui, "Audio").AddComponent<AudioResponder>();
        audio.endOfExerciseClip = clip("chime.exercise", 2f);
        audio.endOfWorkoutClip = clip("chime.workout", 3f);
        obj(ui, "Analytics", typeof(AnalyticsResponder));
        obj(ui, "Debug", typeof(DebugResponder));
        obj(ui, "ExerciseLogger", typeof(ExerciseLoggerResponder));
        buildCues(ui);
        buildMenu(ui, tablet);
        var sessionEdit = obj(ui, "SessionEdit").AddComponent<SessionEditViewController>();
        fill(sessionEdit);
        var sessions = obj(ui, "Sessions").AddComponent<SessionsViewController>();
        // The prefab is assigned before fill so fill keeps it. It is deactivated so that
        // GameObject.Find, and therefore AppHost's send and set, skip it, as does show.
        sessions.patternItemPrefab = obj(sessions.gameObject, "patternItemPrefab", typeof(UIListItem), typeof(PatternListItemDelegate));
        sessions.patternItemPrefab.SetActive(false);
        fill(sessions);
        obj(ui, "rssObject", typeof(InteractiveRSSUtility));
        ui.SetActive(true);

        // Application is built after UI so notificationTarget can point at the finished UI root.
        // Like UI, it stays inactive until all its fields are set.
        var app = obj(null, "Application");
        app.SetActive(false);
        var controller = app.AddComponent<ApplicationController>();
        controller.notificationTarget = ui;
        // Colours are given in the order inhale, inhale retain, exhale, exhale retain, so through
        // Helper.colorForActivity the dial wedges come out blue, green, red and yellow.
        controller.skins = new[] { skin(obj(app, "defaultSkin"), new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 0, 0), new Color(1, 1, 0)) };
        controller.languages = languageNames.Select(name => language(app, name)).ToArray();
        controller.soundPacks = musicStyles.Select(style => soundPack(app, style)).ToArray();
        controller.warningPopupMessage = obj(app, "warningPopup", typeof(SpriteText));
        controller.warningPopupMessage.GetComponent<SpriteText>().Text = "warning";
        controller.warningPopupMessage.SetActive(false);
        app.SetActive(true);
    }

    static void buildCues(GameObject ui)
    {
        var cues = obj(ui, "Cues");
        var rotisserie = cues.AddComponent<VisualCueRotisserie>();
        rotisserie.animationDuration = 0.5f;
        // cue is excluded from fill and set at the end to the three cue objects, in an order that
        // puts the anatomical cue first.
        fill(rotisserie, "cue");
        // Each ordered pair of different spots gets a two-node path, six in all, with names such
        // as primaryToLeft, leftToRight or rightToPrimary. The dial and social cues are placed on
        // the left and right spots.
        var spots = new[] { ("primary", new Vector3(0, 0, 0)), ("left", new Vector3(-2, 0, 0)), ("right", new Vector3(2, 0, 0)) };
        foreach (var (from, a) in spots)
            foreach (var (to, b) in spots.Where(s => s.Item1 != from))
            {
                var path = cues.AddComponent<iTweenPath>();
                path.pathName = from + "To" + char.ToUpper(to[0]) + to.Substring(1);
                path.nodes = new System.Collections.Generic.List<Vector3> { a, b };
            }

        var anatomical = obj(cues, "Anatomical", typeof(SuperSprite));
        var indicator = anatomical.AddComponent<AnatomicalIndicatorResponder>();
        foreach (string sprite in new[] { "inhale", "exhale", "idle", "retain" }) obj(anatomical, sprite, typeof(PackedSprite));
        var options = obj(anatomical, "optionsPanel", typeof(UIPanel));
        options.GetComponent<UIPanel>().deactivateAllOnDismiss = true;
        options.SetActive(false);
        // wholeSliderGUI and opacitySlider are made before fill so that fill leaves them alone.
        // The slider is wired so that the host command set opacitySlider VALUE reaches
        // didChangeOpacity.
        indicator.wholeSliderGUI = obj(anatomical, "wholeSliderGUI");
        indicator.opacitySlider = obj(indicator.wholeSliderGUI, "opacitySlider", typeof(UISlider)).GetComponent<UISlider>();
        wire(indicator.opacitySlider, indicator, "didChangeOpacity");
        fill(indicator);
        var dial = obj(cues, "Dial", typeof(DialIndicatorResponder));
        dial.transform.position = new Vector3(-2, 0, 0);
        var social = obj(cues, "Social");
        social.AddComponent<SocialIndicatorResponder>().rotationalSpeed = 30f;
        social.transform.position = new Vector3(2, 0, 0);
        rotisserie.cue = new[] { anatomical, dial, social };
    }

    static void buildMenu(GameObject ui, bool tablet)
    {
        var menuBar = obj(ui, "MenuBar");
        fill(menuBar.AddComponent<MenuBarResponder>());
        var menuPanel = obj(menuBar, "menuPanel", typeof(UIPanel));
        // A panel that is not shown hides its whole subtree from AppHost.show, so the menu screens
        // stay out of its output until this panel is shown.
        menuPanel.GetComponent<UIPanel>().shown = false;
        var selector = obj(menuPanel, "MenuSelector").AddComponent<MenuSelectorController>();

        var courses = obj(menuPanel, "Courses", typeof(UIPanel)).AddComponent<CoursesViewController>();
        // One child carries both SpriteText and UITextField, so the text field and its entry label
        // refer to the same object.
        var nameField = obj(courses.gameObject, "customSessionNameTextField", typeof(SpriteText), typeof(UITextField));
        courses.customSessionNameTextField = nameField.GetComponent<UITextField>();
        courses.customSessionNameEntryField = nameField.GetComponent<SpriteText>();
        courses.miniPies = Enumerable.Range(1, 6).Select(i => obj(courses.gameObject, "miniPie" + i)).ToArray();
        courses.miniPieFocusRings = Enumerable.Range(1, 6).Select(i => obj(courses.gameObject, "miniPieFocusRing" + i)).ToArray();
        courses.disabledPieSkin_ = skin(obj(courses.gameObject, "disabledPieSkin"), new Color(0.5f, 0.5f, 0.5f), new Color(0.6f, 0.6f, 0.6f), new Color(0.7f, 0.7f, 0.7f), new Color(0.8f, 0.8f, 0.8f));
        // On phones the four aux label fields are skipped and stay null. On tablets fill creates
        // them like any other field.
        fill(courses, tablet ? new string[0] : new[] { "auxInhaleText", "auxInhaleRetainText", "auxExhaleText", "auxExhaleRetainText" });

        var log = obj(menuPanel, "Log", typeof(UIPanel)).AddComponent<LogViewController>();
        log.traditionalChart = obj(log.gameObject, "traditionalChart");
        log.seltadexChart = obj(log.gameObject, "seltadexChart");
        log.traditionalLotus = Enumerable.Range(0, 40).Select(i => obj(log.traditionalChart, "lotus" + i, typeof(UIButton)).GetComponent<UIButton>()).ToArray();
        log.seltadexLotus = Enumerable.Range(0, 40).Select(i => obj(log.seltadexChart, "lotus" + i, typeof(UIButton)).GetComponent<UIButton>()).ToArray();
        log.materials = Enumerable.Range(0, 5).Select(i => new Material { name = "lotusTier" + i }).ToArray();
        fill(log);

        var music = obj(menuPanel, "Music", typeof(UIPanel)).AddComponent<MusicViewController>();
        // fill must run before wire, because the volume sliders and chime toggles being wired are
        // created by fill. In the other order, wire would dereference null controls.
        fill(music);
        wire(music.foregroundVol, music, "didChangeForegroundVolume");
        wire(music.backgroundVol, music, "didChangeBackgroundVolume");
        wire(music.chimeAtEnd, music, "chimeAtEndDidChange");
        wire(music.chimeBetween, music, "chimeBetweenDidChange");

        var community = obj(menuPanel, "Community", typeof(UIPanel)).AddComponent<CommunityViewController>();
        fill(community);

        var info = obj(menuPanel, "Info", typeof(UIPanel)).AddComponent<InfoViewController>();
        // Both list prefabs are set before fill so it keeps them, and deactivated so they stay out
        // of Find and show.
        info.stringItemPrefab = obj(info.gameObject, "stringItemPrefab", typeof(UIListItem));
        info.buttonItemPrefab = obj(info.gameObject, "buttonItemPrefab", typeof(UIListButton));
        info.stringItemPrefab.SetActive(false);
        info.buttonItemPrefab.SetActive(false);
        fill(info);
        // This step needs fill to have created the seven page panels first. Each panel gets its
        // own TextScroller child, and the blog page also gets a loading sprite.
        foreach (UIPanel page in new[] { info.videoPanel, info.pranayamaPanel, info.breathingPanel, info.exercisesPanel, info.musicPanel, info.animationPanel, info.blogPanel })
            obj(page.gameObject, "TextScroller", typeof(UIScrollList));
        obj(info.blogPanel.gameObject, "loadingSprite", typeof(PackedSprite));

        // The selector's panels are the controllers' own objects. They are assigned before fill so
        // that fill does not create separate empty panels for the same fields.
        selector.coursesPanel = courses.GetComponent<UIPanel>();
        selector.logPanel = log.GetComponent<UIPanel>();
        selector.musicPanel = music.GetComponent<UIPanel>();
        selector.communityPanel = community.GetComponent<UIPanel>();
        selector.infoPanel = info.GetComponent<UIPanel>();
        fill(selector);
        foreach (UIButton tab in new[] { selector.coursesButton, selector.logButton, selector.musicButton, selector.communityButton, selector.infoButton })
            obj(tab.gameObject, "selIndicator");
    }

    static AppSkin skin(GameObject go, Color inhale, Color inhaleRetain, Color exhale, Color exhaleRetain)
    {
        var skin = go.AddComponent<AppSkin>();
        skin.skinName = go.name;
        skin.backdrop = new Texture2D(4, 4);
        skin.beginButton = new Texture2D(4, 4);
        skin.phaseTextFont = new Font();
        skin.phaseTextColor = Color.white;
        skin.dialInhaleColor = inhale;
        skin.dialInhaleRetainColor = inhaleRetain;
        skin.dialExhaleColor = exhale;
        skin.dialExhaleRetainColor = exhaleRetain;
        return skin;
    }

    /// <summary>English texts are the field names (level names capitalised); other languages prefix them.</summary>
    static LanguagePack language(GameObject parent, string name)
    {
        var pack = obj(parent, name).AddComponent<LanguagePack>();
        foreach (FieldInfo f in typeof(LanguagePack).GetFields().Where(x => x.FieldType == typeof(string)))
        {
            // A field whose name starts with info_ gets twelve numbered words. For example, a
            // field info_x becomes info_x1 info_x2 and so on up to info_x12.
            string text = f.Name.StartsWith("info_") ? string.Join(" ", Enumerable.Range(1, 12).Select(i => f.Name + i)) : f.Name;
            // Other languages put the first two letters of their name and an underscore in front,
            // so deutsch turns a text into de_ followed by that text.
            f.SetValue(pack, name == "english" ? text : name.Substring(0, 2) + "_" + text);
        }
        if (name == "english")
        {
            pack.beginner = "Beginner";
            pack.intermediate = "Intermediate";
            pack.advanced = "Advanced";
            pack.buyFullVersion = "Buy full version";
            pack.addCustomSession = "add custom session";
        }
        // These are set after the loop so that no generated text is left in them; deutsch, for
        // example, gets the translated name Deutsch.
        pack.languageName = name;
        pack.translatedLanguageName = char.ToUpper(name[0]) + name.Substring(1);
        pack.infoViewFormat = 40;
        return pack;
    }

    static SoundPack soundPack(GameObject parent, string style)
    {
        var pack = obj(parent, style).AddComponent<SoundPack>();
        pack.packName = style;
        // Every AudioClip field gets a clip named style.field. backgroundLoop lasts 20 s, a field
        // whose name contains Long lasts 2.25 s, and any other lasts 1.25 s, so
        // ambient.backgroundLoop has 882000 samples.
        foreach (FieldInfo f in typeof(SoundPack).GetFields().Where(x => x.FieldType == typeof(AudioClip)))
            f.SetValue(pack, clip(style + "." + f.Name, f.Name == "backgroundLoop" ? 20f : f.Name.Contains("Long") ? 2.25f : 1.25f));
        return pack;
    }

    /// <summary>
    /// The clip is mono at 44100 Hz and not streamed. The sample count is truncated to a whole
    /// number, so 1.25 s gives 55125 samples.
    /// </summary>
    static AudioClip clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }
}
