// Does the part of the game's scene and prefab assets, which are not in this repository: builds
// the scenes and prefabs in code and wires them as the assets do. Art and sound are blank.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Registers the scene builders and the snowspiker prefab, then builds the overworld.
    /// Engine.Reset runs first so that the scenes, assets and held keys from an earlier Start are
    /// dropped; the tests call Start once each.
    /// </summary>
    public static void Start()
    {
        Engine.Reset();
        // Only the builder method is stored, so every Engine.Load of a scene runs it again and
        // makes fresh objects.
        Engine.AddScene("overworld", Overworld);
        Engine.AddScene("battle1", Battle1);
        // The prefab is built once, here, and registered under this path for Resources.Load;
        // Engine.Prefab keeps it out of the scene, so scene loads leave it alone and it gets no
        // messages.
        Engine.AddAsset("enemy/snowspiker/snowspiker", Snowspiker());
        Engine.Load("overworld");
    }

    /// <summary>
    /// The trigger sits three units right of the player. Both have 1x1 boxes, and Collide counts an
    /// overlap once |dx| &lt; (1 + 1) / 2, so the trigger is touched once the player's x passes 2.
    /// </summary>
    public static void Overworld()
    {
        var player = Sprite("player", Vector3.zero, null);
        player.AddComponent<Movement>();
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<BoxCollider2D>();
        var trigger = new GameObject("battle trigger");
        trigger.transform.position = new Vector3(3, 0, 0);
        trigger.AddComponent<StartBattle>();
        trigger.AddComponent<BoxCollider2D>();
    }

    public static void Battle1()
    {
        // The player starts at (-5.5, -2.5), the centre cell of the dodge grid the tests check.
        var player = Sprite("player", new Vector3(-5.5f, -2.5f, 0), null);
        player.tag = "Player";
        player.AddComponent<Battlemovement>();
        player.AddComponent<BoxCollider2D>();
        var hp = player.AddComponent<HPmanager>();
        hp.hpcount = Text("hp", "10/10", null);
        hp.damagePlayerSFX = new GameObject("damage sound").AddComponent<AudioSource>();
        hp.damagePlayerSFX.clip = new AudioClip { length = 0.5f };
        hp.OST = new GameObject("music").AddComponent<AudioSource>();
        new GameObject("spawner").tag = "spawner";
        // Its OnEnable, sent by AddComponent, makes it EventSystem.current, which Click and
        // Program's Show read.
        new GameObject("EventSystem").AddComponent<EventSystem>();

        var manager = new GameObject("Battlemanager").AddComponent<Battlemanager>();
        manager.player = player;
        manager.battlemenu = new GameObject("battlemenu");
        // The manager's own methods become the click handlers, so clicking "Fight" runs
        // manager.fight; the two menu buttons differ only in y, -3 and -4.
        manager.fightbutton = Button("Fight", -3, manager.battlemenu, manager.fight);
        Button("Pass", -4, manager.battlemenu, manager.pass);
        // As a child of the battle menu, the pointer is hidden whenever the menu is inactive,
        // because activeInHierarchy checks every parent.
        manager.pointer = Sprite("pointer", new Vector3(1, 0, 0), manager.battlemenu);
        manager.fightmenu = new GameObject("fightmenu");
        manager.enem1d = Button("enem1d", -3, manager.fightmenu, manager.hurt1);
        manager.enem2d = Button("enem2d", -4, manager.fightmenu, manager.hurt2);
        // Each enemy button gets an empty label as its child; GetComponentInChildren<TMP_Text>
        // finds it there.
        Text("label", "", manager.enem1d);
        Text("label", "", manager.enem2d);
    }

    public static GameObject Snowspiker()
    {
        // attack_snowspiker is added disabled, so AddComponent sends it no OnEnable and it gets no
        // Update until enabled. Its iceball and groundspike are separate prefabs outside this
        // hierarchy, so when the snowspiker is copied, Remap leaves those fields pointing at the
        // shared prefabs.
        var snowspiker = Engine.Prefab(new GameObject("snowspiker"));
        snowspiker.AddComponent<SpriteRenderer>();
        var attack = snowspiker.AddComponent<attack_snowspiker>();
        attack.enabled = false;
        attack.animator = snowspiker.AddComponent<Animator>();
        attack.iceball = Iceball();
        attack.groundspike = Groundspike();
        var stats = snowspiker.AddComponent<EnemystatManager>();
        // With 8 hp, two hits of 4 in the tests bring it to 0.
        stats.hp = 8;
        stats.attacks = attack;
        return snowspiker;
    }

    public static GameObject Iceball()
    {
        var iceball = Engine.Prefab(new GameObject("iceball"));
        iceball.AddComponent<moveiceball>();
        iceball.AddComponent<SpriteRenderer>();
        iceball.AddComponent<BoxCollider2D>();
        return iceball;
    }

    public static GameObject Groundspike()
    {
        var spike = Engine.Prefab(new GameObject("groundspike"));
        spike.AddComponent<spike_activator>();
        // A one-second clip at 12 frames a second. The tests expect the spike's box to be enabled
        // between 0.45 s and 0.55 s and the spike to be gone after the clip ends.
        var clip = new AnimationClip { length = 1, frameRate = 12 };
        spike.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
        spike.AddComponent<SpriteRenderer>();
        // The box starts disabled, so Collide skips it until it is enabled.
        spike.AddComponent<BoxCollider2D>().enabled = false;
        return spike;
    }

    // A mouse click: the button is selected, then its onClick runs; a click on no button clears the selection.
    public static bool Click(string name)
    {
        // Only live objects are searched, so a button under an inactive menu can't be clicked; if
        // two buttons share a name, the first one found wins.
        var button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == name);
        // The ?. skips this when EventSystem.current is null, for example before any battle has
        // been built.
        EventSystem.current?.SetSelectedGameObject(button?.gameObject);
        if (button == null) return false;
        button.onClick.Invoke();
        return true;
    }

    static GameObject Sprite(string name, Vector3 position, GameObject parent)
    {
        var sprite = new GameObject(name);
        sprite.transform.SetParent(parent?.transform);
        sprite.transform.position = position;
        sprite.AddComponent<SpriteRenderer>();
        return sprite;
    }

    static TMP_Text Text(string name, string text, GameObject parent)
    {
        var label = new GameObject(name);
        label.transform.SetParent(parent?.transform);
        var tmp = label.AddComponent<TMP_Text>();
        tmp.text = text;
        return tmp;
    }

    static GameObject Button(string name, float y, GameObject menu, Action onClick)
    {
        var button = new GameObject(name);
        button.transform.SetParent(menu.transform);
        // Every button sits at x = 3, so only y tells them apart; the tests compare the pointer's
        // y with it.
        button.transform.position = new Vector3(3, y, 0);
        button.AddComponent<Button>().onClick.AddListener(onClick);
        return button;
    }
}
