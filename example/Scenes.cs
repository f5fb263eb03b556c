// The two scenes, built out of the project's components as the scene files would hold them.
// Missing art is a blank placeholder sprite.
using System;
using System.Collections;
using System.Collections.Generic;
using FPSWeapons;
using SelnoRel;
using SkyDiver;
using ThirdPersonCover;
using UltimateAIPack;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Menu and Game are the scene builders that Program registers as scenes 0 and 1; both create
/// objects through the helpers below and reach private fields by name with Engine.Set and
/// Engine.Get.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The masks in Game are built as 1 &lt;&lt; layer, so EnemyLayer 9 gives 512 and PickUpLayer
    /// 10 gives 1024.
    /// </summary>
    public const int GroundLayer = 0, PlayerLayer = 8, EnemyLayer = 9, PickUpLayer = 10;
    /// <summary>Where ReadData finds the more-games feed when MORE_GAMES_URL is not set.</summary>
    public const string DefaultFeed = "http://127.0.0.1:8000/moregames.xml";

    #region Helpers
    /// <summary>
    /// SetParent with false keeps the child's local transform values, so positions set afterwards
    /// are relative to the parent; a null parent leaves the object at the root.
    /// </summary>
    static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Deactivates the object and returns it, so calls nest as Hidden(Obj(...)) and the result can
    /// be used directly.
    /// </summary>
    static GameObject Hidden(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// An empty marker object at a local position under parent, returned as its Transform.
    /// </summary>
    static Transform At(string name, Transform parent, float x, float y, float z)
    {
        Transform t = Obj(name, parent).transform;
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Obj(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent) => Obj(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();

    /// <summary>
    /// Creates a button with an Image and adds the listener; the "press" command finds it again by
    /// this object name.
    /// </summary>
    static Button Press(string name, Transform parent, UnityAction onClick)
    {
        Button button = Obj(name, parent, typeof(Button), typeof(Image)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// A blank 64x64 texture wrapped in a sprite covering all of it, pivot at the corner and 100
    /// pixels per unit; the name is given to the texture.
    /// </summary>
    static Sprite Art(string name) => Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0, 0), 100);

    /// <summary>An instance of a class the scripts keep private, as the scene file holds it.</summary>
    static object Entry(Type owner, string className, params (string field, object value)[] fields)
    {
        // GetNestedType with NonPublic finds the private class by name, and the true argument
        // allows its non-public constructor; each (field, value) pair is then set in the order
        // given.
        object entry = Activator.CreateInstance(owner.GetNestedType(className, System.Reflection.BindingFlags.NonPublic), true);
        foreach ((string field, object value) in fields)
            Engine.Set(entry, field, value);
        return entry;
    }
    #endregion

    /// <summary>Scene 0: the menu.</summary>
    public static void Menu()
    {
        // The first AudioSource added becomes musicSource and the second soundSource.
        GameObject sound = Obj("SoundController", null);
        AudioSource music = sound.AddComponent<AudioSource>(), effects = sound.AddComponent<AudioSource>();
        SoundController soundController = sound.AddComponent<SoundController>();
        Engine.Set(soundController, "musicSource", music);
        Engine.Set(soundController, "soundSource", effects);
        // The sounds list is read and filled with one entry per SoundType, each holding an empty
        // clip named after its type, so every type has a clip.
        List<SoundController.Sound> sounds = (List<SoundController.Sound>)Engine.Get(soundController, "sounds");
        foreach (SoundController.SoundType type in Enum.GetValues(typeof(SoundController.SoundType)))
            sounds.Add(new SoundController.Sound { type = type, clip = new AudioClip { name = type.ToString() } });
        Obj("IntegrationManager", null, typeof(IntegrationManager));

        Transform canvas = Obj("Canvas", null, typeof(RectTransform)).transform;
        GameObject background = Obj("Background", canvas), storeBackground = Obj("StoreBackground", canvas);
        Loading loading = Hidden(Obj("Loading", canvas, typeof(Loading))).GetComponent<Loading>();
        Label("LoadingText", loading.transform, "Loading...");
        // The fader starts as fully transparent black; its private fadeColor and fadeDelay are set
        // right after the component is added.
        Image fader = Picture("ScreenFader", canvas);
        fader.color = new Color(0, 0, 0, 0);
        Generic.ScreenFader screenFader = fader.gameObject.AddComponent<Generic.ScreenFader>();
        Engine.Set(screenFader, "fadeColor", Color.black);
        Engine.Set(screenFader, "fadeDelay", 1f);

        // Store: one card per gun, in InventoryType order.
        GameObject storePanel = Obj("WeaponsStore", canvas);
        // Cards use three positions under the store: mainPos at the centre, startPos at x 400 and
        // endPos at x -400.
        WeaponsStore store = storePanel.AddComponent<WeaponsStore>();
        store.mainPos = At("MainPos", storePanel.transform, 0, 0, 0);
        store.startPos = At("StartPos", storePanel.transform, 400, 0, 0);
        store.endPos = At("EndPos", storePanel.transform, -400, 0, 0);
        Engine.Set(store, "bgObject", background);
        Engine.Set(store, "storeBgObject", storeBackground);
        // The not-enough panel starts hidden and carries its message label.
        store.notEnoughPanel = Hidden(Obj("NotEnoughPanel", storePanel.transform));
        Label("NotEnoughText", store.notEnoughPanel.transform, "Not enough cash or gold");
        // Rows are indexed by InventoryType value 0 to 5; column s + 2 holds the stat named
        // stats[s], so row 1 is price 100, gold 5, damage 40 and range 50.
        int[,] cards =
        {
            // price, gold price, damage, fire rate, accuracy, ammo, zoom, range
            { 0, 0, 30, 40, 50, 20, 0, 30 },
            { 100, 5, 40, 60, 60, 40, 20, 50 },
            { 400, 10, 80, 20, 30, 10, 0, 0 },
            { 2000, 50, 60, 80, 70, 60, 30, 70 },
            { 3000, 80, 90, 10, 95, 10, 90, 100 },
            { 5000, 120, 70, 100, 40, 100, 0, 60 },
        };
        string[] stats = { "damage", "fireRate", "accuracy", "ammo", "zoom", "range" };
        // GetLength(0) is the row count, 6, giving Card0 to Card5.
        for (int i = 0; i < cards.GetLength(0); i++)
        {
            GameObject card = Obj("Card" + i, storePanel.transform);
            // Each card starts at the start position, not on screen at mainPos.
            card.transform.localPosition = store.startPos.localPosition;
            WeaponDetail detail = card.AddComponent<WeaponDetail>();
            detail.price = cards[i, 0];
            detail.goldPrice = cards[i, 1];
            // Only card 0 is the default gun, and its prices are 0.
            detail.isDefault = i == 0;
            // (InventoryType)i ties card i to the enum member with value i.
            Engine.Set(detail, "type", (InventoryType)i);
            Engine.Set(detail, "nameText", Label("Name", card.transform));
            Engine.Set(detail, "priceText", Label("Price", card.transform));
            for (int s = 0; s < stats.Length; s++)
            {
                // A stat row lies two levels above its filler.
                Transform row = Obj(stats[s] + "Row", card.transform).transform;
                // Each stat is stored under its own name and its bar under the name plus "Filler",
                // e.g. damage and damageFiller; the filler Image sits at row/Bar/Filler.
                Engine.Set(detail, stats[s], cards[i, s + 2]);
                Engine.Set(detail, stats[s] + "Filler", Picture("Filler", Obj("Bar", row).transform));
            }
            // The weapons list keeps card order, which is InventoryType order.
            store.weapons.Add(detail);
        }
        // The store keeps the buy button as a GameObject rather than as the Button.
        store.buyButton = Press("BuyButton", storePanel.transform, store.OnBuyButtonClick).gameObject;
        Press("NextButton", storePanel.transform, store.OnNextButtonClick);
        Press("PrevButton", storePanel.transform, store.OnPrevButtonClick);
        Press("SelectButton", storePanel.transform, store.OnSelectButtonClick);
        Press("WatchVideoButton", storePanel.transform, store.OnWatchVideoButtonClick);
        Press("PlayButton", storePanel.transform, store.PlayButton);

        // The menu player carries an Animator, with next and previous weapon points 200 to either
        // side.
        GameObject player = Obj("MenuPlayer", canvas, typeof(Animator));
        MenuPlayer menuPlayer = player.AddComponent<MenuPlayer>();
        store.menuPlayer = menuPlayer;
        Engine.Set(menuPlayer, "nextWeaponTransform", At("NextWeapon", player.transform, 200, 0, 0));
        Engine.Set(menuPlayer, "prevWeaponTransform", At("PrevWeapon", player.transform, -200, 0, 0));
        // MenuPlayer's Weapons class is private, so its entries are made with Entry; there is one
        // per card, with the same name and type and a PlayerGun and StoreGun object for each.
        IList weapons = (IList)Engine.Get(menuPlayer, "weapons");
        for (int i = 0; i < cards.GetLength(0); i++)
            weapons.Add(Entry(typeof(MenuPlayer), "Weapons", ("name", ((InventoryType)i).ToString()), ("Type", (InventoryType)i),
                ("PlayerObject", Obj("PlayerGun" + i, player.transform)), ("StoreObject", Obj("StoreGun" + i, player.transform))));

        // Missions: three cards and the pop-up they open.
        GameObject missionPanel = Hidden(Obj("MissionPanel", canvas));
        // MissionSelection sits on the hidden mission panel; its pop-up object also starts hidden.
        MissionSelection selection = missionPanel.AddComponent<MissionSelection>();
        GameObject popUp = Hidden(Obj("MissionPopUp", missionPanel.transform));
        MissionSelection.MissionPopUp pop = selection.missionPopUp;
        pop.PopUp = popUp;
        pop.titleText = Label("Title", popUp.transform);
        pop.cashText = Label("Cash", popUp.transform);
        pop.goldText = Label("Gold", popUp.transform);
        pop.timeText = Label("Time", popUp.transform);
        pop.bgImage = Picture("Background", popUp.transform);
        // The pop-up's play button runs OnPlayButtonClick on the same MissionSelection.
        pop.playButton = Press("PlayMissionButton", popUp.transform, selection.OnPlayButtonClick).gameObject;
        pop.speed = 2;
        // Missions are numbered 1 to 3, and x = 300 * (no - 2) puts them at -300, 0 and 300, all
        // at y -200.
        for (int no = 1; no <= 3; no++)
        {
            MissionDetail card = Obj("Mission" + no, missionPanel.transform).AddComponent<MissionDetail>();
            card.transform.localPosition = new Vector3(300 * (no - 2), -200, 0);
            card.no = no;
            // Each mission card gets its own blank background sprite named Mission1 to Mission3.
            card.bgSprite = Art("Mission" + no);
            card.iconImage = Picture("Icon", card.transform);
            card.titleText = Label("Title", card.transform);
            card.missionSelection = selection;
            // A card's button opens its mission through OpenMission; each card also points back at
            // the MissionSelection.
            Press("Mission" + no + "Button", card.transform, card.OpenMission);
            selection.missions.Add(card);
        }

        // The main menu controller gets the store panel, the mission panel and the menu's Loading
        // screen through its private fields.
        MainMenuController menu = Obj("MainMenuController", canvas).AddComponent<MainMenuController>();
        Engine.Set(menu, "storePanel", storePanel);
        Engine.Set(menu, "missionPanel", missionPanel);
        Engine.Set(menu, "loading", loading);

        // Three pages sit 300 apart at x 0, 300 and 600, the same points as MoveLeft; MoveOut at
        // -300 is one step before the first page.
        LevelScroller scroller = Obj("LevelScroller", canvas).AddComponent<LevelScroller>();
        scroller.ContentList = new RectTransform[3];
        for (int i = 0; i < 3; i++)
        {
            scroller.ContentList[i] = (RectTransform)Obj("Page" + i, scroller.transform, typeof(RectTransform)).transform;
            scroller.ContentList[i].localPosition = new Vector3(300 * i, 0, 0);
        }
        scroller.MoveLeft = new[] { new Vector3(0, 0, 0), new Vector3(300, 0, 0), new Vector3(600, 0, 0) };
        scroller.MoveOut = new Vector3(-300, 0, 0);
        scroller.Scale1 = Vector3.one;
        // The scales step down from full size to 0.8 and 0.6 on x and y.
        scroller.scale2 = new Vector3(0.8f, 0.8f, 1);
        scroller.scale3 = new Vector3(0.6f, 0.6f, 1);
        Press("LeftButton", scroller.transform, scroller.LeftMove);
        Press("RightButton", scroller.transform, scroller.RightMove);

        // The feed address comes from MORE_GAMES_URL when that variable is set and falls back to
        // DefaultFeed when it is not.
        ReadData moreGames = Obj("MoreGames", canvas).AddComponent<ReadData>();
        moreGames.URL = Environment.GetEnvironmentVariable("MORE_GAMES_URL") ?? DefaultFeed;
        moreGames.StoreName = ReadData.Store.Gamebook;
        // Three buttons with images for the more-games entries.
        moreGames.MoreGamesPanel = new Button[3];
        for (int i = 0; i < 3; i++)
            moreGames.MoreGamesPanel[i] = Obj("MoreGame" + i, moreGames.transform, typeof(Button), typeof(Image)).GetComponent<Button>();
    }

    /// <summary>Scene 1: the game, with three missions.</summary>
    public static void Game()
    {
        // The GameController is created first, at the root; the fields set on it below are the
        // ones its Awake and Start read.
        GameController controller = Obj("GameController", null).AddComponent<GameController>();
        // LayerMask values from layer numbers: ground 1 << 0 = 1, enemies 1 << 9 = 512, pick-ups 1
        // << 10 = 1024.
        LayerMask ground = 1 << GroundLayer, enemies = 1 << EnemyLayer, pickUps = 1 << PickUpLayer;

        // The player stands on layer 8 at y 1, with a capsule collider and a CollisionDetector.
        GameObject player = Obj("Player", null, typeof(CapsuleCollider));
        player.layer = PlayerLayer;
        player.transform.position = new Vector3(0, 1, 0);
        playercontroller playerController = player.AddComponent<playercontroller>();
        player.AddComponent<CollisionDetector>();
        // The camera is a child 0.6 above the player's origin and carries the MainCamera tag.
        GameObject eye = Obj("MainCamera", player.transform, typeof(Camera));
        eye.tag = "MainCamera";
        eye.transform.localPosition = new Vector3(0, 0.6f, 0);
        // Taps are handled on the camera, with the pick-up mask as layerHit and a hit distance of
        // 30.
        CustomInputHandler tap = eye.AddComponent<CustomInputHandler>();
        tap.layerHit = pickUps;
        tap.hitDistance = 30;
        // The player's hits test only the enemy layer.
        playerController.hitMask = enemies;
        Engine.Set(playerController, "fpsCamera", eye.GetComponent<Camera>());
        // One weapon for each InventoryType from value 0 through MachineGun; damage rises 5 a step
        // from 25, so value 2 gets 35.
        for (int i = 0; i <= (int)InventoryType.MachineGun; i++)
            playerController.weapons.Add(new playercontroller.Weapon { type = (InventoryType)i, damage = 25 + 5 * i });
        controller.playerController = playerController;
        controller.MainFPS = player;

        // The minimap object carries its own camera and the MiniMap that GameController keeps.
        GameObject map = Obj("MiniMap", null, typeof(Camera));
        controller.minMap = map.AddComponent<MiniMap>();
        // A 200 by 1 by 200 box centred at y -0.5, so its top face is at y 0.
        GameObject groundObject = Obj("Ground", null, typeof(BoxCollider));
        groundObject.transform.position = new Vector3(0, -0.5f, 0);
        groundObject.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);
        // A trigger tagged GameOver, 60 wide and 4 high, across z -20.
        GameObject boundary = Obj("Boundary", null, typeof(BoxCollider));
        boundary.tag = "GameOver";
        boundary.transform.position = new Vector3(0, 2, -20);
        boundary.GetComponent<BoxCollider>().size = new Vector3(60, 4, 1);
        boundary.GetComponent<BoxCollider>().isTrigger = true;
        // Aircraft start and end points, 8 up, at x -40 and 30.
        Transform startAirbase = At("StartAirbase", null, -40, 8, 15), endAirbase = At("EndAirbase", null, 30, 8, 15);

        PoolingManager pool = Obj("PoolingManager", null).AddComponent<PoolingManager>();
        // Every template is built under this inactive Prefabs root.
        Transform prefabs = Hidden(Obj("Prefabs", null)).transform;
        // The pick-up template sits on the pick-up layer, with its box collider set as a trigger.
        GameObject pickUp = Obj("PickUp", prefabs, typeof(BoxCollider), typeof(CapsuleCollider));
        pickUp.layer = PickUpLayer;
        pickUp.GetComponent<BoxCollider>().isTrigger = true;
        ExtraPickUp extra = pickUp.AddComponent<ExtraPickUp>();
        extra.particle = Obj("Particle", pickUp.transform);
        // One entry per InventoryType, each with its own hidden model; amounts are 50 for Health,
        // 30 for Shield, 20 for Ammo and 1 for every other type.
        foreach (InventoryType type in Enum.GetValues(typeof(InventoryType)))
        {
            ExtraPickUp.PickUp entry = new ExtraPickUp.PickUp { type = type, pickupObject = Hidden(Obj(type + "Model", pickUp.transform)) };
            entry.ammount = type == InventoryType.Health ? 50 : type == InventoryType.Shield ? 30 : type == InventoryType.Ammo ? 20 : 1;
            Engine.Set(entry, "name", type.ToString());
            extra.pickups.Add(entry);
        }
        // Enemy and Commando are built alike by EnemyPrefab; only Commando also gets SpecialEnemy,
        // whose metaData points at the Commando's own components.
        GameObject enemy = EnemyPrefab("Enemy", prefabs);
        GameObject commando = EnemyPrefab("Commando", prefabs);
        SpecialEnemy special = commando.AddComponent<SpecialEnemy>();
        special.metaData.hitMask = ground;
        special.metaData.ultimationAI = commando.GetComponent<UltimateAI>();
        special.metaData.ultimateMotor = commando.GetComponent<UltimateMotor>();
        special.metaData.health = commando.GetComponent<CharacterHealth>();
        // The helicopter has one rotor with rotation (0, 720, 0), and a bomb drop point and
        // commando rope 1 below it.
        GameObject helicopter = Obj("Helicopter", prefabs, typeof(AudioSource));
        AircraftController aircraft = helicopter.AddComponent<AircraftController>();
        aircraft.type = AircraftType.Helicopter;
        aircraft.wing.Add(new AircraftController.Wings { wingTransform = Obj("Rotor", helicopter.transform).transform, rotation = new Vector3(0, 720, 0) });
        aircraft.bombDropPoint = At("BombDropPoint", helicopter.transform, 0, -1, 0);
        aircraft.commandoRope = At("CommandoRope", helicopter.transform, 0, -1, 0);
        // The rope starts with a y scale of 0.
        aircraft.commandoRope.localScale = new Vector3(1, 0, 1);
        aircraft.hitMask = ground;
        (PoolObjectType type, GameObject prefab, int size)[] pools =
            { (PoolObjectType.Enemy, enemy, 3), (PoolObjectType.SpecialEnemy, commando, 2), (PoolObjectType.Helicopter, helicopter, 1), (PoolObjectType.PickUp, pickUp, 2) };
        // Pool sizes are 3 enemies, 2 commandos, 1 helicopter and 2 pick-ups; each pool starts
        // with an empty objects list.
        foreach ((PoolObjectType type, GameObject prefab, int size) in pools)
            pool.pools.Add(new PoolingManager.Pool { type = type, prefab = prefab, size = size, objects = new List<GameObject>() });

        // Sky dive: the helicopter camera, the diver under it, and where it lands.
        GameObject heliCamera = Hidden(Obj("SkyDiverCamera", null, typeof(Camera)));
        // The sky-dive camera starts hidden, 60 up at z 20.
        heliCamera.transform.position = new Vector3(0, 60, 20);
        // The diver hangs 2 below the camera as its child, and the landing place is at (0, 1, 20).
        SkyDiver.SkyDiver diver = Obj("SkyDiver", heliCamera.transform).AddComponent<SkyDiver.SkyDiver>();
        diver.transform.localPosition = new Vector3(0, -2, 0);
        diver.groundTarget = Obj("GroundTarget", null).AddComponent<GroundTarget>();
        diver.groundTarget.target = At("LandingPlace", null, 0, 1, 20);

        // Canvas builds the game scene's UI.
        Canvas();

        // Row m lists the steps of mission m + 1 in order, and every row ends with GameOver.
        MissionHandler.MissionType[][] missions =
        {
            new[] { MissionHandler.MissionType.PickWeapon, MissionHandler.MissionType.PickHealth, MissionHandler.MissionType.PickShield, MissionHandler.MissionType.SimpleEnemy, MissionHandler.MissionType.GameOver },
            new[] { MissionHandler.MissionType.HeliEnemy, MissionHandler.MissionType.GameOver },
            new[] { MissionHandler.MissionType.SimpleEnemy, MissionHandler.MissionType.GameOver },
        };
        List<MissionHandler> handlers = new List<MissionHandler>();
        for (int m = 0; m < missions.Length; m++)
        {
            // Each handler starts hidden; GameController.Awake reads CurrentMission (default 1)
            // and shows only the handler at index CurrentMission - 1.
            MissionHandler handler = Hidden(Obj("Mission" + (m + 1), null)).AddComponent<MissionHandler>();
            Engine.Set(handler, "missions", new List<MissionHandler.MissionType>(missions[m]));
            handler.refObjects.startPos = player.transform;
            handler.refObjects.aircraft.startAirbase = startAirbase;
            handler.refObjects.aircraft.endAirbase = endAirbase;
            // -1 has every bit set, so the minimap shows all layers.
            handler.minMapLayers = -1;
            // Mission 3's markers lie around the sky dive's landing place.
            float z = m == 2 ? 20 : 0;
            // Markers sit at x = 2 * (value - 4), so value 0 is at -8 and value 4 at 0, at height
            // 0.5 and z + 5.
            foreach (InventoryType type in Enum.GetValues(typeof(InventoryType)))
                At(type + "Marker", handler.transform, 2 * ((int)type - 4), 0.5f, z + 5).gameObject.AddComponent<ShadowPickUp>().PickUpType = type;
            // Enemy markers sit at x -3, 0 and 3 at z + 6, with the middle one a unit further out
            // at z + 7.
            for (int e = 0; e < 3; e++)
                At("EnemyMarker" + e, handler.transform, 3 * (e - 1), 1, z + 6 + (e == 1 ? 1 : 0)).gameObject.AddComponent<ShadowEnemy>().shadowType = PoolObjectType.Enemy;
            // The helicopter marker sits 2 up at z + 15.
            At("HelicopterMarker", handler.transform, 0, 2, z + 15).gameObject.AddComponent<ShadowEnemy>().shadowType = PoolObjectType.Helicopter;
            handlers.Add(handler);
        }
        // Only mission 3, at index 2, is a sky-dive mission; its helicopter target is the diver's
        // landing place.
        MissionHandler.SkyDiverMission skyDive = handlers[2].skyDiverMission;
        skyDive.isSkyDiverMission = true;
        skyDive.heliTargetPoint = diver.groundTarget.target;
        skyDive.skyDiver_Helicopter_Camera = heliCamera;
        skyDive.minMapLayers = ground;
        // The list order is mission 1 to 3, matching the index GameController.Awake computes.
        Engine.Set(controller, "missionHandlers", handlers);
    }

    /// <summary>
    /// Every enemy template has the same components and sits on the enemy layer.
    /// </summary>
    static GameObject EnemyPrefab(string name, Transform prefabs)
    {
        GameObject enemy = Obj(name, prefabs, typeof(CapsuleCollider), typeof(CharacterHealth), typeof(Enemy), typeof(UltimateAI),
            typeof(UltimateMotor), typeof(NavMeshAgent), typeof(Animator));
        enemy.layer = EnemyLayer;
        return enemy;
    }

    /// <summary>The game scene's canvas: every screen of the UIController.</summary>
    static void Canvas()
    {
        // The canvas carries the UIController that every screen below is registered with.
        GameObject canvas = Obj("Canvas", null, typeof(RectTransform));
        UIController ui = canvas.AddComponent<UIController>();
        Transform hud = Obj("FPSHUD", canvas.transform).transform;
        // The sky-dive HUD starts hidden; the FPS HUD does not.
        Transform skyDiverHud = Hidden(Obj("SkyDiverHUD", canvas.transform)).transform;
        Label("SkyDiverText", skyDiverHud, "Sky dive!");
        // The HUD buttons call the UIController's handlers directly.
        Press("PauseButton", hud, ui.OnPausedButtonClick);
        Press("InventoryButton", hud, ui.OnInventoryButtonClick);
        Press("AimButton", hud, ui.OnAimButton);
        Press("CrouchButton", hud, ui.OnCrouchButton);
        Press("WeaponsButton", hud, ui.OnWeaponsButton);
        // The kill count label sits under a KillCount object, and the shield label under a Shield
        // object that starts hidden.
        Engine.Set(ui, "killCountText", Label("KillCountText", Obj("KillCount", hud).transform));
        Engine.Set(ui, "shieldTime", Label("ShieldTimeText", Hidden(Obj("Shield", hud)).transform));
        Engine.Set(ui, "weaponIndicator", Hidden(Obj("WeaponIndicator", hud)));
        // One blank icon per InventoryType is appended to iconSprites in enum order, and the icon
        // starts on the first.
        Image icon = Picture("Icon", hud);
        Engine.Set(ui, "iconImage", icon);
        List<Sprite> icons = (List<Sprite>)Engine.Get(ui, "iconSprites");
        foreach (InventoryType type in Enum.GetValues(typeof(InventoryType)))
            icons.Add(Art(type + "Icon"));
        icon.sprite = icons[0];
        Loading loading = Hidden(Obj("Loading", canvas.transform, typeof(Loading))).GetComponent<Loading>();
        Label("LoadingText", loading.transform, "Loading...");
        Engine.Set(ui, "loading", loading);

        // The three pause sliders are created by their field names and set into the fields with
        // the same names.
        GameObject pause = Hidden(Obj("Pause", canvas.transform));
        Paused paused = pause.AddComponent<Paused>();
        foreach (string slider in new[] { "musicSlider", "soundSlider", "sensitivitySlider" })
            Engine.Set(paused, slider, Obj(slider, pause.transform, typeof(Slider)).GetComponent<Slider>());
        Press("ResumeButton", pause.transform, paused.OnResumeButtonClick);
        Press("PauseHomeButton", pause.transform, paused.OnHomeButtonClick);
        Press("PauseReplayButton", pause.transform, paused.OnReplayButtonClick);

        GameObject complete = Hidden(Obj("GameComplete", canvas.transform));
        // The completion screen's four labels are public fields; its buttons call its own
        // handlers.
        MissionCompleted completed = complete.AddComponent<MissionCompleted>();
        completed.cashText = Label("CashText", complete.transform);
        completed.goldText = Label("GoldText", complete.transform);
        completed.unlockGunText = Label("UnlockGunText", complete.transform);
        completed.missionTimeText = Label("MissionTimeText", complete.transform);
        Press("WatchVideoButton", complete.transform, completed.OnWatchVideoClick);
        Press("RestartButton", complete.transform, completed.OnRestartButtonClick);
        Press("NextButton", complete.transform, completed.OnNextButtonClick);
        Press("CompleteHomeButton", complete.transform, completed.OnHomeButtonClick);
        Engine.Set(ui, "missionCompleted", completed);

        GameObject fail = Hidden(Obj("GameFail", canvas.transform));
        // The fail screen keeps its message label in a private field.
        GameFailed failed = fail.AddComponent<GameFailed>();
        Engine.Set(failed, "msgText", Label("MessageText", fail.transform));
        Press("FailHomeButton", fail.transform, failed.OnHomeButtonClick);
        Press("FailReplayButton", fail.transform, failed.OnReplayButtonClick);
        Engine.Set(ui, "missionFailed", failed);

        // The inventory panel is its own animated object and starts hidden.
        GameObject panel = Hidden(Obj("InventoryPanel", canvas.transform));
        // The inventory animates the panel between InventoryStart at (600, -300) and InventoryEnd
        // at the origin.
        InventorySystem inventory = panel.AddComponent<InventorySystem>();
        inventory.ivAnimation.Obj = panel;
        inventory.ivAnimation.startPos = At("InventoryStart", canvas.transform, 600, -300, 0);
        inventory.ivAnimation.endPos = At("InventoryEnd", canvas.transform, 0, 0, 0);
        foreach (InventoryType type in Enum.GetValues(typeof(InventoryType)))
        {
            // Each item starts hidden and is titled with its type's name.
            InventoryItem item = Hidden(Obj(type + "Item", panel.transform)).AddComponent<InventoryItem>();
            item.itemDetail.type = type;
            item.itemDetail.titleText = Label("Title", item.transform, type.ToString());
            // Health, Shield and Ammo buttons call their own actions and every other type calls
            // ChangeWeapon; the cast on the last branch gives the conditional a common type,
            // UnityAction.
            Press(type + "Button", item.transform, type == InventoryType.Health ? item.AddPlayerHealth
                : type == InventoryType.Shield ? item.ApplyArmourShield : type == InventoryType.Ammo ? item.AddAmmoClip : (UnityAction)item.ChangeWeapon);
            inventory.items.Add(item);
        }

        (string name, GameObject screen, UIController.MenuScreen.Type type)[] screens =
        {
            ("FPS HUD", hud.gameObject, UIController.MenuScreen.Type.FPSHUD), ("Sky Diver HUD", skyDiverHud.gameObject, UIController.MenuScreen.Type.SkyDiverHUD),
            ("Pause", pause, UIController.MenuScreen.Type.Pause), ("Game Complete", complete, UIController.MenuScreen.Type.GameComplete),
            ("Game Fail", fail, UIController.MenuScreen.Type.GameFail), ("Inventory", panel, UIController.MenuScreen.Type.InventoryPanel),
        };
        // Six screens, each paired with its MenuScreen.Type.
        foreach ((string name, GameObject screen, UIController.MenuScreen.Type type) in screens)
            ui.menuScreens.Add(new UIController.MenuScreen { screenName = name, screen = screen, screenType = type });

        GameObject popUp = Hidden(Obj("CustomPopUp", canvas.transform));
        // The dotted names reach fields of the customPopup that UIController holds.
        Engine.Set(ui, "customPopup.mainObj", popUp);
        Engine.Set(ui, "customPopup.titleText", Label("Title", popUp.transform));
        Engine.Set(ui, "customPopup.buttonText", Label("ButtonText", popUp.transform));
        // One hidden icon per MissionType is appended in enum order.
        List<GameObject> missionTypes = (List<GameObject>)Engine.Get(ui, "customPopup.missionTypes");
        foreach (MissionHandler.MissionType type in Enum.GetValues(typeof(MissionHandler.MissionType)))
            missionTypes.Add(Hidden(Obj(type + "Icon", popUp.transform)));
        Press("YesButton", popUp.transform, ui.CutomPopUpYesButtonClick);
    }
}
