// Builds in code the three scenes that the game loads by name, as its scene files would: the
// objects the scripts look up, their components and colliders, and the public fields a scene
// wires. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        EngineHost.RegisterScene("Start", BuildStart);
        EngineHost.RegisterScene("Map", BuildMap);
        EngineHost.RegisterScene("MainGame", BuildMainGame);
    }

    static GameObject Make(string name, float x, float y, float z = 0f, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        if (parent != null) go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    // An object drawn with a blank placeholder material of its own name.
    static GameObject Sprite(string name, float x, float y, float z = 0f, GameObject parent = null, bool active = true)
    {
        GameObject go = Make(name, x, y, z, parent, active);
        go.AddComponent<Renderer>().material = new Material(name);
        return go;
    }

    static AudioSource Sound(GameObject go, float seconds = 1f)
    {
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = new AudioClip(go.name, seconds);
        return source;
    }

    static GameObject MainCamera(float x, float y, float musicSeconds)
    {
        GameObject cam = Make("Main Camera", x, y, -10f);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Sound(cam, musicSeconds);
        return cam;
    }

    static void Box(GameObject go, float width, float height)
    {
        go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
    }

    static void Skin(GUIStyle style, string image) { style.normal.background = new Texture2D(image); }

    static void BuildStart()
    {
        // The menu's music plays from the start, as the scene's camera source would on awake.
        MainCamera(0, 0, 600f).GetComponent<AudioSource>().Play();
        GameObject audioPlayer = Make("ButtonSound", 0, 0);
        Sound(audioPlayer);
        StartMenu menu = Make("StartMenu", 0, 0).AddComponent<StartMenu>();
        menu.audioPlayer = audioPlayer;
        menu.continueBlue = Sprite("continueBlue", -1f, -0.2f, 0, null, false);
        menu.continueGray = Sprite("continueGray", -1f, -0.2f, 0.1f, null, false);
        menu.loginBlue = Sprite("loginBlue", -1.5f, -0.9f, 0, null, false);
        menu.loginGray = Sprite("loginGray", -1.5f, -0.9f, 0.1f, null, false);
        menu.selector = Sprite("selector", -2.7f, 0.5f);
        menu.blackOut = Sprite("blackOut", 0, 0, -1f, null, false);
        menu.Symbol = Sprite("Symbol", 0, 0, -2f);
        menu.privacyButton1 = Sprite("privacyButton1", 0.5f, -4.4f);
        menu.privacyButton2 = Sprite("privacyButton2", 0.5f, -4.4f, 0, null, false);
        menu.text = "Starting a new game erases your saved progress.";
        menu.soundOn = new Texture2D("soundOn");
        menu.soundOff = new Texture2D("soundOff");
        menu.muteStyle.normal.background = menu.soundOn;
        Skin(menu.achieveStyle, "achievements");
        Skin(menu.leaderStyle, "leaderboards");
        menu.font = new Font("font");
    }

    // Camera heights of the five stages, as in MapCharController.GetLocation.
    static readonly float[] StageY = { 0f, -11f, -22.5f, -33.5f, -44f };
    // Where the four stars of a stage stand on screen, clear of the map's GUI rects.
    static readonly float[,] StarPixel = { { 180, 560 }, { 380, 460 }, { 180, 360 }, { 380, 260 }, { 280, 200 } };

    static Vector3 MapPoint(int level)
    {
        int stage = Math.Min((level - 1) / 4, 4), slot = level == 21 ? 4 : (level - 1) % 4;
        return new Vector3(10f + (StarPixel[slot, 0] / 240f - 1f) * 3f, StageY[stage] + (1f - StarPixel[slot, 1] / 400f) * 5f, 0f);
    }

    static void BuildMap()
    {
        GameObject cam = MainCamera(10f, 0f, 30f);
        cam.AddComponent<MapSongSetup>();
        GameObject character = Sprite("Character", 0, 0, -1f);
        MapCharController map = character.AddComponent<MapCharController>();
        map.Cam = cam;
        map.blackOut = Sprite("blackOut", 10f, 0f, -5f, cam, false);
        map.ArrowUp = Sprite("ArrowUp", 8.8f, 3.25f, -5f, cam);
        map.ArrowDown = Sprite("ArrowDown", 8.8f, -3.25f, -5f, cam);
        string[] numbers = { "One", "Two", "Three", "Four", "Five" };
        GameObject[] stageNumbers = new GameObject[5];
        for (int i = 0; i < 5; i++) stageNumbers[i] = Sprite(numbers[i], 11.5f, 3.9f, -5f, cam, false);
        map.One = stageNumbers[0];
        map.Two = stageNumbers[1];
        map.Three = stageNumbers[2];
        map.Four = stageNumbers[3];
        map.Five = stageNumbers[4];
        Skin(map.helpButtonStyle, "help");
        Skin(map.achieveStyle, "achievements");
        Skin(map.leaderStyle, "leaderboards");
        Skin(map.arrowButtonStyle, "arrow");
        for (int level = 1; level <= 21; level++)
        {
            Vector3 p = MapPoint(level);
            Make("LevelPositioner" + level, p.x, p.y + 0.5f, -1f);
            if (level == 21) continue;
            GameObject star = Sprite("Star" + level, p.x, p.y);
            Box(star, 0.8f, 0.8f);
            LevelStarScript script = star.AddComponent<LevelStarScript>();
            script.levelNumber = level;
            script.goldBar = Sprite("goldBar", p.x, p.y, -0.1f, star, false);
            script.silverBar = Sprite("silverBar", p.x, p.y, -0.1f, star, false);
            script.complete = Sprite("complete", p.x, p.y, -0.2f, star, false);
            script.incomplete = Sprite("incomplete", p.x, p.y, -0.2f, star);
        }
        Sound(Make("MenuButton", 0, 0));
        Sprite("PointerEffect", 0, 0, -0.5f).AddComponent<MapEffectPositioner>().Character = character;
    }

    static GameObject Candy(string color)
    {
        GameObject candy = Sprite(color, 0, 0);
        candy.AddComponent<Rigidbody>();
        Box(candy, 0.48f, 0.4475f);
        candy.AddComponent<CandiesScript>();
        return EngineHost.Prefab(candy);
    }

    // The shape's flat box stands 2 units above its pivot, above every cell that its candies or
    // rotation probes reach, so that candies dropped faster than their parent never meet it; the
    // parent trails them and comes to rest on the top candy of its column.
    static GameObject Shape<T>(string name) where T : ShapeParent
    {
        GameObject shape = Make(name, 0, 0);
        shape.AddComponent<Rigidbody>();
        Box(shape, 0.1f, 0.02f);
        shape.GetComponent<BoxCollider>().center = new Vector3(0, 2f, 0);
        shape.AddComponent<T>();
        return EngineHost.Prefab(shape);
    }

    static void BuildMainGame()
    {
        GameObject cam = MainCamera(0, 0, 90f);
        ChooseGameSong song = cam.AddComponent<ChooseGameSong>();
        song.song1 = new AudioClip("song1", 90f);
        song.song2 = new AudioClip("song2", 90f);
        song.song3 = new AudioClip("song3", 90f);
        cam.AddComponent<CameraShake>();

        GameObject audioPlayer = Make("AudioPlayer", 0, 0);
        foreach (string name in new[] { "MoveCandies", "CandyCrushed", "BonusPoints", "LevelComplete", "MenuButton", "CookieBreak" })
            Sound(Make(name, 0, 0, 0, audioPlayer));
        Sound(Make("Laser", 0, 0));
        Sound(Make("Explode", 0, 0));

        GameObject bgs = Make("BGSelector", 0, 0);
        BGSelector bg = bgs.AddComponent<BGSelector>();
        GameObject[] bgList = new GameObject[5];
        for (int i = 0; i < 5; i++) bgList[i] = Sprite("BG" + (i + 1), 0, 0, 5f, null, false);
        bg.BG1 = bgList[0];
        bg.BG2 = bgList[1];
        bg.BG3 = bgList[2];
        bg.BG4 = bgList[3];
        bg.BG5 = bgList[4];

        // The floor under the bottom row (centres at y -2.833) and the walls beside the ten columns.
        GameObject floor = Make("Floor", 0, -2.833f - 0.22375f - 0.5f);
        Box(floor, 6f, 1f);
        Box(Make("LeftWall", -3f, 3f), 1f, 14f);
        Box(Make("RightWall", 3f, 3f), 1f, 14f);

        GameObject ui = Make("CandyInterface", 0, 0);
        ui.tag = "candyInterface";
        CandySpawnInterface spawn = ui.AddComponent<CandySpawnInterface>();
        ui.AddComponent<LevelDesigns>();
        ScoreKeeperAndMenu score = ui.AddComponent<ScoreKeeperAndMenu>();
        foreach (string color in new[] { "Orange", "Yellow", "Pink", "Green", "Blue" })
        {
            spawn.availableCandies.Add(Candy(color));
            GameObject pop = Sprite(color + "Pop", 0, 0, -0.3f);
            pop.AddComponent<CandyPopEffect>();
            spawn.candyPopEffects.Add(EngineHost.Prefab(pop));
        }

        GameObject cookie = Sprite("Cookie", 0, 0);
        // 0.48 high, so that a candy snapped onto any cookie row of LevelDesigns finds under 0.23 of
        // room below it and stays put.
        Box(cookie, 0.48f, 0.48f);
        cookie.AddComponent<CookieScript>().brokenCookie = new Material("brokenCookie");
        score.Cookie = EngineHost.Prefab(cookie);
        score.rockSquare = EngineHost.Prefab(Sprite("rockSquare", 0, 0));

        GameObject spawner = Make("Spawner", 0, 5.5f);
        ShapeSpawner shapes = spawner.AddComponent<ShapeSpawner>();
        shapes.gray = Sprite("gray", 0, 0, -2f, null, false);
        Skin(shapes.rotateStyle, "rotate");
        shapes.shapes.Add(Shape<CubeScript>("Cube"));
        shapes.shapes.Add(Shape<HorizLineScript>("HorizLine"));
        shapes.shapes.Add(Shape<NarrowHorizScript>("NarrowHoriz"));
        shapes.shapes.Add(Shape<LScript>("RightL"));
        shapes.shapes.Add(Shape<LScript>("LeftL"));
        shapes.shapes.Add(Shape<RectScript>("RectVert"));
        shapes.shapes.Add(Shape<RectScript>("RectHoriz"));
        score.spawner = shapes;

        score.grayOut = Sprite("grayOut", 0, 0, -2f, null, false);
        score.blackOut = Sprite("blackOut", 0, 0, -0.8f, null, false);
        score.abilityBG = Sprite("abilityBG", 0, 0, -0.85f, null, false);
        score.title = Sprite("title", 0, 3.5f, -0.9f, null, false);
        score.bonusPointsEffect = Sprite("bonusPointsEffect", 0, 1f, -1f, null, false);
        score.bonusPointsEffect.AddComponent<BonusPointsEffects>();
        score.shopHighlight1 = Sprite("shopHighlight1", -1.5f, 1.5f, -0.9f, null, false);
        score.shopHighlight2 = Sprite("shopHighlight2", 1.5f, 1.5f, -0.9f, null, false);
        foreach (GameObject highlight in new[] { score.shopHighlight1, score.shopHighlight2 })
        {
            highlight.AddComponent<ParticleSystem>();
            highlight.AddComponent<ShopHighlightEffects>();
        }
        GameObject[] slides = new GameObject[8];
        for (int i = 0; i < 8; i++) slides[i] = Sprite("Tut_" + (i + 1), 0, 0.5f, 0.5f, null, false);
        score.Tut_1 = slides[0];
        score.Tut_2 = slides[1];
        score.Tut_3 = slides[2];
        score.Tut_4 = slides[3];
        score.Tut_5 = slides[4];
        score.Tut_6 = slides[5];
        score.Tut_7 = slides[6];
        score.Tut_8 = slides[7];
        score.Tut_BG = Sprite("Tut_BG", 0, 0.5f, 0.6f, null, false);
        score.soundOn = new Texture2D("soundOn");
        score.soundOff = new Texture2D("soundOff");
        score.muteStyle.normal.background = score.soundOn;
        score.abilityHighlight = new Texture2D("abilityHighlight");
        Skin(score.pauseButtonStyle, "pause");
        Skin(score.allForOneStyle, "allForOne");
        Skin(score.plusClearStyle, "lineBomb");
        Skin(score.bombClearStyle, "clusterBomb");
        Skin(score.shopButtonStyle, "shop");
        score.font = new Font("font");
    }
}
