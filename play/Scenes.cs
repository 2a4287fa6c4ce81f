// Builds in code what the editor's scene files would hold: the objects, components, serialized
// values, tags and prefabs of the Menu, Game and DropdownSample scenes. Art and sound are named
// blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core;
using Objects;
using Objects.Big;
using Objects.Wearable;
using Player;
using StandIn;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

/// <summary>
/// Builds the Menu, Game and DropdownSample scenes in code. Register hands each builder to Host,
/// and Host.LoadScene calls it by name. Builders create objects with Make and components with Add,
/// which fills serialized fields by name through reflection. Buttons are wired to methods of
/// manager components created just before them. The Game builder first fills the static Prefabs
/// dictionary with templates under an inactive root, so BuildPrefabs must run before anything looks
/// a template up by name. The other scripts receive these templates as field values.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The Game scene's prefabs by name, kept under an inactive root.
    /// </summary>
    public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();

    /// <summary>
    /// Rises from 0 to 1 at the half and falls back to 0 at the end. One instance is given to every
    /// item's ObjectLiftAnimation.
    /// </summary>
    private static readonly AnimationCurve Bob = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
    /// <summary>
    /// Set by BuildPrefabs before its first Prefab call; Prefab parents every template under it.
    /// </summary>
    private static GameObject _prefabRoot;

    public static void Register()
    {
        Host.RegisterScene(Constants.Menu, BuildMenu);
        Host.RegisterScene(Constants.Game, BuildGame);
        Host.RegisterScene("DropdownSample", BuildDropdownSample);
    }

    private static void BuildMenu()
    {
        Add<Camera>(Make("Camera"));
        BuildBackgroundMusic();
        GameObject root = Make("MenuCanvasManager");
        GameObject menu = Canvas("MenuCanvas", root), help = Canvas("HelpCanvas", root);
        // Each (name, value) pair must name a serialized field of the component exactly, or Add's
        // First throws.
        MenuCanvasManager manager = Add<MenuCanvasManager>(root, ("helpCanvas", help), ("menuCanvas", menu));
        // The listeners are bound to methods of the manager instance just added, so the manager
        // has to exist before its buttons.
        Button("Start", menu, manager.OnClickStart);
        Button("Help", menu, manager.OnClickHelp);
        Button("Back", help, manager.OnClickMenu);
    }

    private static void BuildGame()
    {
        // Runs first because BuildPlayer, MapManager and Item read Prefabs["Indicator"],
        // Prefabs["Chunk"] and Prefabs["AppearPS"].
        BuildPrefabs();
        BuildBackgroundMusic();
        Light2D globalLight = Add<Light2D>(Make("GlobalLight"));

        GameObject map = Make("Map");
        Add<AudioSource>(map);
        Add<MuteSound>(map);
        GameObject player = BuildPlayer();
        // The player is built first so that MapManager can be given it.
        Add<MapManager>(map, ("chunkPrefab", Prefabs["Chunk"]), ("player", player));

        // The tools have no parent, so 1 and -2 are world x positions. The Axe mines Tree, the
        // PickAxe mines Rock, and both are repaired with Stone.
        BuildTool("Axe", 1f, ObjectType.Axe, ObjectType.Tree);
        BuildTool("PickAxe", -2f, ObjectType.PickAxe, ObjectType.Rock);

        GameObject hud = Make("Hud");
        List<Transform> hearts = new List<Transform>();
        // The three heart transforms go to HudCanvas in creation order.
        for (int i = 0; i < 3; i++)
        {
            GameObject heart = Make("Heart", hud);
            Add<Image>(heart).sprite = new Sprite("heart");
            Add<Animation>(heart);
            Add<Heart>(heart);
            hearts.Add(heart.transform);
        }

        GameObject satiety = Make("Satiety", hud);
        Image fill = Add<Image>(satiety);
        fill.sprite = new Sprite("satiety");
        Add<HudCanvas>(hud, ("hearts", hearts), ("fillSatietyArea", fill), ("fillSatietyAnim", Add<Animation>(satiety)));

        GameObject itemIcon = Make("CurrentItemIcon", hud);
        Add<CurrentItemIcon>(itemIcon, ("label", Add<TextMeshProUGUI>(Make("ItemLabel", itemIcon))));

        GameObject cycle = Make("DayNightManager", hud);
        // The icons are listed in the same day, evening, night and morning order as the four time
        // and colour fields.
        Add<DayNightManager>(cycle, ("globalLight", globalLight), ("image", Add<Image>(Make("DayIcon", cycle))),
            ("icons", new[] { new Sprite("day"), new Sprite("evening"), new Sprite("night"), new Sprite("morning") }),
            ("dayTime", 120f), ("eveningTime", 30f), ("nightTime", 60f), ("morningTime", 30f),
            ("dayColor", new Color(1f, 1f, 1f)), ("eveningColor", new Color(1f, 0.6f, 0.4f)),
            ("nightColor", new Color(0.1f, 0.1f, 0.3f)), ("morningColor", new Color(0.7f, 0.8f, 1f)));

        GameObject damage = Make("DamageCanvas", hud);
        Add<DamageCanvas>(damage, ("anim", Add<Animation>(damage)));

        GameObject level = Make("Level");
        // EndCanvas goes to LevelStats, not to the manager, and its two labels are children of it.
        GameObject craft = Canvas("CraftCanvas", level), pause = Canvas("PauseCanvas", level), end = Canvas("EndCanvas", level);
        LevelCanvasManager manager = Add<LevelCanvasManager>(level, ("craftCanvas", craft), ("pauseCanvas", pause));
        Add<LevelStats>(level, ("endCanvas", end), ("distanceLabel", Add<TextMeshProUGUI>(Make("Distance", end))),
            ("timeLabel", Add<TextMeshProUGUI>(Make("Time", end))));
        // Two buttons are named "Restart" and two "Menu". Program's click takes the first active
        // one in creation order, which is the pause one when both are active.
        Button("Pause", level, manager.OnClickPause);
        Button("Resume", pause, manager.OnClickResume);
        Button("Restart", pause, manager.OnClickRestart);
        Button("Menu", pause, manager.OnClickMenu);
        Button("Restart", end, manager.OnClickRestart);
        Button("Menu", end, manager.OnClickMenu);
    }

    private static void BuildDropdownSample()
    {
        GameObject root = Make("DropdownSample");
        TextMeshProUGUI result = Add<TextMeshProUGUI>(Make("Result", root));
        TMP_Dropdown plain = Add<TMP_Dropdown>(Make("Dropdown", root));
        TMP_Dropdown withPlaceholder = Add<TMP_Dropdown>(Make("DropdownWithPlaceholder", root));
        // Set before DropdownSample is added, so its value starts at -1 while the plain dropdown
        // keeps its own start value.
        withPlaceholder.value = -1;
        DropdownSample sample = Add<DropdownSample>(root, ("text", result), ("dropdownWithoutPlaceholder", plain),
            ("dropdownWithPlaceholder", withPlaceholder));
        // No click sound is added here; this scene builds no BackgroundMusic object.
        Button("Submit", root, sample.OnButtonClick, false);
    }

    private static void BuildBackgroundMusic()
    {
        GameObject music = Make("BackgroundMusic");
        Add<AudioSource>(music);
        // Built in both Menu and Game, each time with the same click clip.
        Add<BackgroundMusic>(music, ("btnClickAudio", new AudioClip("click")));
        Add<MuteSound>(music);
    }

    private static GameObject BuildPlayer()
    {
        GameObject player = Make("Player");
        player.tag = "Player";
        Add<Rigidbody2D>(player);
        // The player has two circle colliders: a solid body of radius 0.3 and a trigger of radius
        // 1.
        Add<CircleCollider2D>(player).radius = 0.3f;
        Trigger(player, 1f);
        Add<Animator>(player);
        // Make offsets from the parent's position: the hand sits 0.6 right of the player and the
        // step particles 0.4 below.
        GameObject hand = Make("Hand", player, 0.6f);
        Add<Animation>(Make("UseAnim", player));
        ParticleSystem steps = Add<ParticleSystem>(Make("Steps", player, 0f, -0.4f));
        // Parented to the player so that it moves with it; Program's inspect and the visibility
        // messages use the first active camera.
        Add<Camera>(Make("Camera", player));

        Add<PlayerMovement>(player);
        Add<PlayerAnimation>(player);
        Add<PlayerInteractableObserver>(player);
        // The curve dips from 1 to 0.8 at the half and returns to 1.
        Add<PlayerInteraction>(player, ("animCurve", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0.8f), new Keyframe(1f, 1f))));
        Add<PlayerInteractionIndication>(player, ("indicatorPrefab", Prefabs["Indicator"].transform));
        Add<PlayerItemsObserver>(player);
        Add<PlayerPickup>(player, ("hand", hand.transform), ("pickupAudio", new AudioClip("pick up")), ("throwAudio", new AudioClip("throw")));
        Add<PlayerStats>(player);
        Add<PlayerSteps>(player, ("stepsPs", steps), ("stepsAudios", Clips("step 1", "step 2")));
        return player;
    }

    private static void BuildTool(string name, float x, ObjectType type, ObjectType mines)
    {
        Item<Tool>(Make(name, null, x), type, false, ("canMine", mines), ("repairMaterial", ObjectType.Stone),
            ("brokenSprite", new Sprite("broken " + name)), ("interactAudios", Clips("repair")));
    }

    private static void BuildPrefabs()
    {
        // Cleared because a new load of Game destroys the last prefab root as a top-level object,
        // and its templates must be replaced.
        Prefabs.Clear();
        _prefabRoot = Make("Prefabs");
        // Made inactive so that the templates never get Awake or Start and stay out of
        // Host.Objects, which keeps show and inspect from listing them.
        _prefabRoot.SetActive(false);
        Particles("AppearPS");
        // These particle templates are shared by the tree, rock and bush.
        Transform damage = Particles("DamagePS"), destroy = Particles("DestroyPS");
        Add<SpriteRenderer>(Prefab("Indicator")).sprite = new Sprite("indicator");
        GameObject bridge = Prefab("Bridge");
        Add<SpriteRenderer>(bridge).sprite = new Sprite("bridge");

        GameObject bonfire = Prefab("Bonfire");
        bonfire.tag = "Fire";
        Add<SpriteRenderer>(bonfire).sprite = new Sprite("bonfire");
        Light2D fireLight = Add<Light2D>(bonfire);
        fireLight.color = new Color(1f, 0.6f, 0.2f);
        fireLight.pointLightOuterRadius = 4f;
        Trigger(bonfire, 0.5f);
        // fireLight points at this template's own light; Host.Clone maps references inside the
        // copied tree, so each clone gets its own light.
        Add<BonFire>(bonfire, ("type", ObjectType.Bonfire), ("fireLight", fireLight), ("interactAudios", Clips("fire")));

        Transform wood = Item<Wood>(Prefab("Wood"), ObjectType.Wood, true, ("bonfirePrefab", bonfire.transform),
            ("bridgePrefab", bridge.transform), ("interactAudios", Clips("wood"))).transform;
        Transform coal = Item<Coal>(Prefab("Coal"), ObjectType.Coal, true, ("bonfirePrefab", bonfire.transform),
            ("interactAudios", Clips("coal"))).transform;
        Transform stone = Item<Stone>(Prefab("Stone"), ObjectType.Stone, true, ("interactAudios", Clips("stone"))).transform;
        Transform food = Item<Food>(Prefab("Food"), ObjectType.Food, true, ("cookedSprite", new Sprite("cooked food")),
            ("interactAudios", Clips("food"))).transform;

        // A tree drops wood with a 0.3 double-spawn chance, a rock drops stone or coal, and a bush
        // drops food and has 1 hp.
        GameObject tree = Big<Plant>(Prefab("Tree"), ObjectType.Tree, ("lootPrefab", wood), ("doubleSpawnChance", 0.3f),
            ("damagePS", damage), ("destroyPS", destroy), ("interactAudios", Clips("chop")), ("destroyAudios", Clips("tree falls")));
        GameObject rock = Big<Rock>(Prefab("Rock"), ObjectType.Rock, ("stonePrefab", stone), ("coalPrefab", coal),
            ("damagePS", damage), ("destroyPS", destroy), ("interactAudios", Clips("rock hit")), ("destroyAudios", Clips("rock breaks")));
        GameObject bush = Big<Plant>(Prefab("Bush"), ObjectType.Bush, ("lootPrefab", food), ("hp", 1),
            ("damagePS", damage), ("destroyPS", destroy), ("interactAudios", Clips("rustle")));

        // The Chtone's "Light" child starts inactive. It carries its own trigger of radius 1 and
        // the ChtoneDamager, and the Chtone holds its sprite renderer.
        GameObject chtone = Prefab("Chtone");
        chtone.tag = "Chtone";
        Add<SpriteRenderer>(chtone).sprite = new Sprite("chtone");
        Trigger(chtone, 0.5f);
        GameObject glow = Make("Light", chtone);
        glow.SetActive(false);
        SpriteRenderer glowSprite = Add<SpriteRenderer>(glow);
        glowSprite.sprite = new Sprite("chtone light");
        Trigger(glow, 1f);
        Add<ChtoneDamager>(glow);
        Add<Chtone>(chtone, ("lightSprite", glowSprite));

        GameObject water = Tile("Water");
        // Water gets a solid collider on top of its tile parts; land gets none.
        Add<CircleCollider2D>(water);
        Add<Water>(water, ("type", ObjectType.Water), ("interactAudios", Clips("splash")));
        GameObject land = Tile("Land");

        GameObject chunk = Prefab("Chunk");
        // Host's visibility test adds half of this 20 by 20 size to the camera's half extents.
        Add<SpriteRenderer>(chunk).size = new Vector2(20f, 20f);
        GameObject holder = Make("Holder", chunk);
        // The Chunk sits on a child "Holder" and lists six spawnable templates, and ChunkOptimizer
        // on the chunk root is given that holder.
        Add<Chunk>(holder, ("prefabs", new[] { water, land, chtone, tree, rock, bush }));
        Add<ChunkOptimizer>(chunk, ("chunkHolder", holder));
    }

    /// <summary>
    /// The sprite takes the lowercased object name, so Wood gets "wood". The type, Name and
    /// appearPS are appended after the caller's values and so are set last. Only templates pass
    /// delayed as true; the tools pass false.
    /// </summary>
    private static T Item<T>(GameObject go, ObjectType type, bool delayed, params (string, object)[] values) where T : Usable, new()
    {
        Add<SpriteRenderer>(go).sprite = new Sprite(go.name.ToLowerInvariant());
        Trigger(go, 0.3f);
        if (delayed)
        {
            Add<EnableColliderDelay>(go);
        }

        Add<ObjectLiftAnimation>(go, ("animationCurve", Bob), ("maxY", 0.2f));
        return Add<T>(go, values.Append(("type", type)).Append(("Name", go.name)).Append(("appearPS", Prefabs["AppearPS"].transform)).ToArray());
    }

    /// <summary>
    /// The three sprite variants are named from the object, such as "rock 1" to "rock 3" for Rock.
    /// </summary>
    private static GameObject Big<T>(GameObject go, ObjectType type, params (string, object)[] values) where T : Interactable, new()
    {
        string art = go.name.ToLowerInvariant();
        Add<SpriteRenderer>(go).sprite = new Sprite(art);
        Trigger(go, 0.5f);
        Add<SpriteRandomizer>(go, ("sprites", Enumerable.Range(1, 3).Select(i => new Sprite(art + " " + i)).ToArray()));
        Add<Animation>(go);
        Add<T>(go, values.Append(("type", type)).ToArray());
        return go;
    }

    private static GameObject Tile(string name)
    {
        GameObject tile = Prefab(name);
        string art = name.ToLowerInvariant();
        Add<SpriteRenderer>(tile).sprite = new Sprite(art);
        // Six edge sprites are listed in index order 0 to 5, such as "water edge 0".
        Add<DirtTile>(tile, ("sprites", Enumerable.Range(0, 6).Select(i => new Sprite(art + " edge " + i)).ToArray()));
        return tile;
    }

    private static Transform Particles(string name)
    {
        GameObject particles = Prefab(name);
        Add<ParticleSystem>(particles);
        return particles.transform;
    }

    /// <summary>
    /// Stores the template under its name, replacing any template of that name from an earlier
    /// load.
    /// </summary>
    private static GameObject Prefab(string name) => Prefabs[name] = Make(name, _prefabRoot);

    private static GameObject Canvas(string name, GameObject parent)
    {
        GameObject canvas = Make(name, parent);
        // The panel sprite is named from the canvas name, so "CraftCanvas" gets "craft panel".
        Add<Image>(canvas).sprite = new Sprite(name.Replace("Canvas", "").ToLowerInvariant() + " panel");
        return canvas;
    }

    private static void Button(string name, GameObject parent, UnityAction onClick, bool clickSound = true)
    {
        GameObject button = Make(name, parent);
        Add<Button>(button).onClick.AddListener(onClick);
        if (clickSound)
        {
            Add<BtnAudioClick>(button);
        }
    }

    private static void Trigger(GameObject go, float radius)
    {
        CircleCollider2D collider = Add<CircleCollider2D>(go);
        collider.radius = radius;
        collider.isTrigger = true;
    }

    private static List<AudioClip> Clips(params string[] names) => names.Select(n => new AudioClip(n)).ToList();

    private static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }

        // The position is set after SetParent as a world position: the parent's position plus (x,
        // y). Without a parent, the offset is the world position itself.
        go.transform.position = (parent != null ? parent.transform.position : new Vector3()) + new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Adds a component with the serialized values a scene file would give it; lists and arrays
    /// left out start empty, as Unity's serializer makes them.
    /// </summary>
    private static T Add<T>(GameObject go, params (string field, object value)[] values) where T : Component, new()
    {
        // The component is added first. Every serialized array or IList field still null
        // afterwards is then given an empty instance, and fields already set by their declarations
        // are kept. For example, a List<Transform> left out becomes an empty list and an int[]
        // becomes an array of length 0.
        T component = go.AddComponent<T>();
        foreach (FieldInfo field in Host.Serialized(typeof(T)))
        {
            Type type = field.FieldType;
            if (field.GetValue(component) == null && (type.IsArray || typeof(IList).IsAssignableFrom(type)))
            {
                field.SetValue(component, type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type));
            }
        }

        foreach ((string name, object value) in values)
        {
            // Pairs are applied in order, so a later pair with the same name wins; a name with no
            // matching serialized field makes First throw InvalidOperationException.
            Host.Serialized(typeof(T)).First(f => f.Name == name).SetValue(component, value);
        }

        return component;
    }
}
