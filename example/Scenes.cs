/*
 * Builds the Loading and Main scenes in code, object by object, so the host can register and load
 * them. Most of the wiring is done by reflection. Fill walks a game component's public fields and
 * gives each unset one a component already on the same object, a new child object, or a blank
 * asset. Make fills any game component it creates in the same way, so one call builds a whole
 * subtree. Under and Layout must run on a component before its Fill: Fill puts each missing part
 * directly under the component's own object and keeps whatever is already set. MainScene then sets
 * by hand the values reflection can't guess, and hides what starts hidden.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The game's two scenes, built in code as the engine would load them from the scene files.
public static class Scenes
{
    /// <summary>
    /// Only fields declared in this assembly are filled, and only components from it get Layout and
    /// Fill when Make creates them.
    /// </summary>
    static readonly Assembly game = typeof(GameStatic).Assembly;

    public static void LoadingScene()
    {
        Fill(Add<Canvas>("Canvas", null).gameObject.AddComponent<LoadingScreen>());
        // GSMComponent sits under StaticComponent and is deactivated before GSM is added to it.
        GameObject gsm = Obj("GSMComponent", Obj("StaticComponent", null));
        gsm.SetActive(false);
        gsm.AddComponent<GSM>();
    }

    public static void MainScene()
    {
        // GameStatic comes first: its Start finishes the login before the screens' Start read what it stored.
        GameObject root = New("GameStatic", typeof(GameStatic), typeof(AdsPopup), typeof(MyIAPManager),
            typeof(BGMusicController), typeof(AdsManager), typeof(GameSounds), typeof(SongDiscAvatar));
        Canvas canvas = Add<Canvas>("Canvas", null);
        // The lists are made before MainUI so their Start runs first (Start goes in object order), as
        // the scene's order would have it; the menu is put under MainUI after.
        GameObject cv = canvas.gameObject, menu = Obj("mainMenu", null);
        HomeUI home = Add<HomeUI>("homeUI", Obj("homeView", menu));
        ListSongController list = Add<ListSongController>("listSongController", Obj("allSongView", menu));
        GameObject ui = Obj("MainUI", cv);
        menu.transform.SetParent(ui.transform, false);
        // Runs before Fill(list), so these three fields' objects end up under the search
        // component's object rather than directly under the list's.
        Under(list, "searchComponent", "searchInputField", "toggleSearchSong", "toggleSearchSinger");
        Fill(home);
        Fill(list);
        // The text component exists here because Fill(list) made textNoticeSongPrefab and filled
        // its fields through Make.
        list.textNoticeSongPrefab.songNameTxt.text = "Get enough stars on the song above to unlock the next";
        list.searchInputField.onValueChanged.AddListener(v => list.searchSongValueChange());
        // Both toggles are turned on before any listener is added, so this assignment doesn't
        // reach the search handlers.
        list.toggleSearchSong.isOn = list.toggleSearchSinger.isOn = true;
        list.toggleSearchSong.onValueChanged.AddListener(v => list.onToggleSearchBySongName());
        list.toggleSearchSinger.onValueChanged.AddListener(v => list.onToggleSearchBySinger());

        MainUI m = ui.AddComponent<MainUI>();
        m.mainMenu = menu;
        m.homeUI = home;
        // homeView and allSongView are the objects that homeUI and listSongController were put
        // under above.
        m.homeView = home.transform.parent.gameObject;
        m.listSongController = list;
        m.allSongView = list.transform.parent.gameObject;
        // Each Under nests the listed fields' objects under the object of its first field. For
        // example, tabHome ends up at Canvas/MainUI/mainMenu/tabHome, the path the host's Find
        // takes.
        Under(m, "mainMenu", "favouriteView", "chartView", "tabHome", "tabAllSongs", "tabFavoriteSongs", "tabChart",
            "musicSettingText", "soundSettingText", "numberBallText", "numberDiamondText");
        Under(m, "gameUIContainer", "scoreText", "scoreAnim", "currentSpeedText", "btnPause", "previewSettingSpeed", "bottomInfo", "gameResult");
        Under(m, "bottomInfo", "nameSongBottom", "highScoreBottom");
        Under(m, "playerCoinUI", "playerCoinText", "playerCoinAnim");
        Under(m, "unlockSongScreen", "unlockSongUI");
        Fill(m);
        Text(m.discountPopup, "message", "Remove ads and unlock all songs");
        // Tab labels show their object's name; buttons served by the look and scene helpers.
        menu.AddComponent<StringUtils>().tranlateText = new[] { Text(m.tabHome.gameObject, "Home"),
            Text(m.tabAllSongs.gameObject, "All Songs"), Text(m.tabFavoriteSongs.gameObject, "Favourites"),
            Text(m.tabChart.gameObject, "Chart") };
        Add<ShakeRandom>("disc", menu).gameObject.AddComponent<Image>();
        Add<ColorConfig>("background", menu).gameObject.AddComponent<Image>();
        // btnQuit leads to a scene named QuitGame, and btnRestart loads Main again.
        Add<SceneTransition>("btnQuit", menu).scene = "QuitGame";
        Add<SceneTransition>("btnRestart", menu).scene = "Main";
        GameObject popup = Prefab("InfoPopup", typeof(Popup));
        Text(popup, "message", "Tap the black tiles in order");
        Add<PopupOpener>("btnInfo", menu).popupPrefab = popup;

        RatePopup rate = Add<RatePopup>("RatePopup", cv);
        BannedPopup banned = Add<BannedPopup>("BannedPopup", cv);
        Under(banned, "container", "messageTxt");
        GameUpdatePopup update = Add<GameUpdatePopup>("GameUpdatePopup", cv);
        Under(update, "container", "messageTxt");
        Tutorial tutorial = Add<Tutorial>("Tutorial", cv);
        tutorial.descriptions = new[] { "Tap the black tiles", "Don't miss a tile", "Don't tap a white tile" };
        StoreController store = Add<StoreController>("Store", cv);
        store.ballStorePrefab = Prefab("ballStorePrefab", typeof(BallInfo));
        Text(store.ballStorePrefab.GetComponent<BallInfo>().selectedMark, "text", "Selected");
        // Seven empty slots: the Fill of store further down keeps this length and gives each slot
        // a blank sprite, ballsSprite0 to ballsSprite6, one for each of the seven prices and
        // colours.
        store.ballsSprite = new Sprite[7];
        store.ballsPrice = new[] { 0, 100, 200, 300, 500, 800, 1000 };
        store.ballsColor = new[] { Color.white, Color.red, Color.green, Color.blue, Color.gray, Color.black, Color.clear };
        ToastManager toast = Add<ToastManager>("Toast", cv);
        // MusicController sits on the same object, so when Fill reaches
        // GameController.musicController it takes that component instead of making a child.
        GameController controller = New("GameController", typeof(GameController), typeof(MusicController)).GetComponent<GameController>();
        controller.tilePrefab = Prefab("tilePrefab", typeof(SpriteRenderer), typeof(ColorConfig));
        // tileContainer is a child of gameUIContainer, which is hidden at launch, so tiles are
        // active in the hierarchy only while the game's screen is shown.
        controller.tileContainer = Obj("tileContainer", m.gameUIContainer).transform;

        GameStatic gs = root.GetComponent<GameStatic>();
        gs.songData = Resources.Load<SongData>("SongData");
        gs.mainUI = m;
        gs.gameController = controller;
        gs.ratePopup = rate;
        gs.tutorial = tutorial;
        gs.mainCanvas = canvas;
        root.GetComponent<SongDiscAvatar>().listId = new[] { "michael-jackson", "adele" };
        // The menu tune's notes go through the sound effects' source, so the sound setting mutes them.
        root.GetComponent<BGMusicController>().source = root.GetComponent<GameSounds>().soundSource = Add<AudioSource>("soundSource", root);
        // The fields set by hand above are no longer null, so Fill keeps them and makes only the
        // rest.
        foreach (Component c in new Component[] { rate, banned, update, tutorial, store, toast, controller }.Concat(root.GetComponents<Component>()))
            Fill(c);

        // Hidden at launch: dialogs, popups and the game's own screen.
        foreach (GameObject go in new[] { m.favouriteView, m.chartView, m.gameUIContainer, m.mainMenuBack, m.previewSettingSpeed,
            m.unlockSongScreen, m.discountPopup, m.warningPopup, m.gameResult.resultScreen, m.gameResult.revivalDialog,
            rate.container, banned.container, update.container, tutorial.gameObject, store.gameObject, toast.toastText.gameObject })
            go.SetActive(false);
    }

    // Where the scene nests parts: a song row's locked parts under its lock, the results' under their screens.
    static void Layout(Component c)
    {
        // Called only from Make, right after a game component is added and before its Fill, so
        // these parts get their parents before Fill would put them under the component's own
        // object.
        if (c is SongUI s)
        {
            Under(s, "objOpen", "indexTxt", "guildText");
            Under(s, "objLock", "indexTxtLock");
            Under(s, "unlockButton", "numAdsRemainText");
            Under(s, "unlockByCoinButton", "coinNeedToUnlockText");
            Under(s, "objState", "stateText");
            // Both fields hold the same two-element array object.
            s.backgroundColor = s.headerColor = new[] { Color.gray, Color.white };
        }
        else if (c is GameResult r)
        {
            Under(r, "resultScreen", "songNameText", "currentScoreText", "highScoreText", "star1", "star2", "star3",
                "newBestScore", "effectStar", "speedText", "rankTextRunning");
            Under(r, "revivalDialog", "timeImage", "dialogStar1", "dialogStar2", "dialogStar3", "dialogCurrentScoreText",
                "dialogHighScoreText", "timeRemainCountDown");
            // effectStar got a new three-item array, so effectStar0, effectStar1 and effectStar2,
            // all under resultScreen, each get a particle system and PlayOnEnable.
            foreach (GameObject star in r.effectStar)
            {
                star.AddComponent<ParticleSystem>();
                star.AddComponent<PlayOnEnable>();
            }
        }
    }

    // Fills each unset field of c declared in the game: GameObject / Component (or an array of them) with
    // a component of that type on the same object or else new child objects named after the field
    // (*Prefab fields become prefabs); Sprite / AudioClip (or arrays) with blank assets.
    static void Fill(Component c)
    {
        // Public instance fields declared in a non-game base class are skipped, even when the
        // component's own type is a game type.
        foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.DeclaringType.Assembly == game)
                Set(c, f, c.gameObject);
    }

    // Makes the objects of the fields under the object of field parent (made first if unset).
    static void Under(Component c, string parent, params string[] fields)
    {
        // The parent field is filled first if unset. Its value may be a GameObject or a Component,
        // and that object becomes the parent of the listed fields' objects.
        FieldInfo p = c.GetType().GetField(parent);
        Set(c, p, c.gameObject);
        object o = p.GetValue(c);
        foreach (string name in fields)
            Set(c, c.GetType().GetField(name), o as GameObject ?? ((Component)o).gameObject);
    }

    static void Set(Component c, FieldInfo f, GameObject parent)
    {
        // e is the element type for arrays and the field type otherwise. Fields whose type is not
        // an asset, a GameObject or a Component are left untouched.
        Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t;
        bool asset = e == typeof(Sprite) || e == typeof(AudioClip), prefab = f.Name.EndsWith("Prefab");
        if (!asset && e != typeof(GameObject) && !typeof(Component).IsAssignableFrom(e))
            return;
        if (t.IsArray)
        {
            // A new array has 3 items; a sized one gets its empty slots filled.
            Array items = (Array)f.GetValue(c) ?? Array.CreateInstance(e, 3);
            // Set items are kept. For example, an unset array field named label gets three new
            // items, label0, label1 and label2.
            for (int i = 0; i < items.Length; i++)
                if (items.GetValue(i) == null)
                    items.SetValue(Make(e, f.Name + i, parent, asset), i);
            f.SetValue(c, items);
        }
        else if ((UnityEngine.Object)f.GetValue(c) == null)
        {
            // Assets, GameObjects and Transform-typed fields always get new objects, since every
            // object's own Transform would match a lookup. Other component fields first reuse a
            // matching component already on the same object.
            object v = asset || e == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t) ? null
                : c.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType);
            // A *Prefab field's object is made without a parent, so it is a root, and is then
            // registered as a prefab. Array fields ignore the Prefab suffix.
            f.SetValue(c, v ??= Make(t, f.Name, prefab ? null : parent, asset));
            if (prefab)
                Engine.MakePrefab(v as GameObject ?? ((Component)v).gameObject);
        }
    }

    static object Make(Type t, string name, GameObject parent, bool asset)
    {
        // Assets are made with their parameterless constructor and only named; no GameObject is
        // created for them.
        if (asset)
        {
            UnityEngine.Object o = (UnityEngine.Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }
        GameObject go = Obj(name, parent);
        if (t == typeof(GameObject))
            return go;
        Component c = go.AddComponent(t);
        // Layout then Fill makes this recursive: each game component created here fills its own
        // fields, down through nested game types.
        if (t.Assembly == game)
        {
            Layout(c);
            Fill(c);
        }
        return c;
    }

    // A prefab asset with these components (filled).
    static GameObject Prefab(string name, params Type[] types)
    {
        GameObject go = New(name, types);
        foreach (Component c in go.GetComponents<Component>())
            Fill(c);
        // Registered only after every component is filled, so the prefab carries all of its parts.
        Engine.MakePrefab(go);
        return go;
    }

    static GameObject New(string name, params Type[] types)
    {
        GameObject go = Obj(name, null);
        foreach (Type t in types)
            go.AddComponent(t);
        return go;
    }

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    static GameObject Obj(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Text Text(GameObject parent, string name, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }
}
