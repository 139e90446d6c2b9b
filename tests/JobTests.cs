/*
 * xUnit tests that drive the game frame by frame through Engine.Frame and Engine.Run, at a fixed
 * 60 frames a second, and check positions, timings, hit points and menus. Each test starts from
 * Game.Start or a helper that calls it, so Engine.Reset clears the scene, assets and keys before
 * it runs; because that engine state is static and shared, parallel runs are turned off below. The
 * helpers build the starting points: Battle seeds Random and plays one frame of battle1,
 * LongBattle raises hp, QuietBattle keeps enemies from attacking and FireAttacker builds a fire
 * enemy by hand. Until steps frames until a condition holds or a time limit runs out, then asserts
 * it.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // Seeds whose first Random.Range(1,5), an attacker's choice, is the index.
    static readonly int[] seeds = { 0, 1, 3, 13, 2 };
    /// <summary>
    /// Centres of the 3x3 dodge grid. Columns go right to left and rows bottom to top, with the
    /// centre cell at (-5.5, -2.5).
    /// </summary>
    static readonly float[] rows = { -3.5f, -2.5f, -1.5f }, columns = { -4.5f, -5.5f, -6.5f };

    static T Find<T>() where T : Object => Object.FindObjectsOfType<T>().FirstOrDefault();

    static void Until(System.Func<bool> done, float seconds = 60)
    {
        // done is checked before each frame, so Until may return without stepping. The limit is
        // seconds * 60 frames, 3600 for the default 60 s.
        for (int i = 0; i < seconds * 60 && !done(); i++) Engine.Frame();
        Assert.True(done());
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Only x and y are compared, each to three decimal places.
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
    }

    // battle1 after its first frame, in which the snowspikers are spawned and the first attacks.
    static void Battle(int seed)
    {
        Game.Start();
        Engine.Load("battle1");
        // Seeded after Load but before the first frame, so the Random.Range calls of that frame
        // follow the seed.
        UnityEngine.Random.InitState(seed);
        Engine.Frame();
    }

    // The attacks may hit the player often: hp is raised so that no tenth hit quits the game.
    static Battlemanager LongBattle()
    {
        Battle(0);
        Find<HPmanager>().hp = 100;
        return Find<Battlemanager>();
    }

    // battle1 with its Battlemanager never started, so no enemy attacks.
    static HPmanager QuietBattle()
    {
        Game.Start();
        Engine.Load("battle1");
        // Disabled before any frame, so its Start never runs: Each sends messages only to enabled
        // behaviours.
        Find<Battlemanager>().enabled = false;
        return Find<HPmanager>();
    }

    // No scene of the game uses the fire attacks, so the test makes the attacker as an enemy prefab would.
    static attacks FireAttacker(int pattern)
    {
        QuietBattle();
        var fireball = Engine.Prefab(new GameObject("fireball"));
        fireball.AddComponent<movefireball>();
        fireball.AddComponent<SpriteRenderer>();
        fireball.AddComponent<BoxCollider2D>();
        var groundfire = Engine.Prefab(new GameObject("groundfire"));
        groundfire.AddComponent<groundfireactivator>();
        groundfire.AddComponent<SpriteRenderer>();
        groundfire.AddComponent<BoxCollider2D>().enabled = false;
        var enemy = Engine.Prefab(new GameObject("enemy"));
        var template = enemy.AddComponent<attacks>();
        // The template is disabled so that building and copying it sends no OnEnable; the copy is
        // enabled only after seeding, so its OnEnable already sees the seeded Random.
        template.enabled = false;
        template.fireball = fireball;
        template.groundfire = groundfire;
        // The copy's fireball and groundfire still point at the prefabs, because Remap redirects
        // only objects inside the copied hierarchy.
        var attack = Object.Instantiate(enemy).GetComponent<attacks>();
        UnityEngine.Random.InitState(seeds[pattern]);
        attack.enabled = true;
        return attack;
    }

    [Fact]
    public void OverworldPlayerRunsAtRunSpeedAndAtSevenTenthsOnDiagonals()
    {
        Game.Start();
        var player = Find<Movement>();
        var body = player.GetComponent<Rigidbody2D>();
        // 0.1 s is 6 frames. The velocity set in a frame moves the body in that same frame's
        // physics step, so only the first frame is lost and x grows for 5 frames, 5/60 s.
        Engine.Run(0.1f, "d");
        Near(new Vector3(player.runSpeed, 0), body.velocity);
        // The first frame's FixedUpdate comes before any key is read.
        Assert.Equal(player.runSpeed * (0.1f - 1 / 60f), player.transform.position.x, 3);
        Engine.Run(2 / 60f, "wd");
        // The test expects exactly 0.7 times runSpeed on each axis, checked to three places.
        Near(new Vector3(0.7f * player.runSpeed, 0.7f * player.runSpeed), body.velocity);
    }

    [Fact]
    public void WalkingIntoTheTriggerLoadsBattle1WithTwoSnowspikers()
    {
        Game.Start();
        // Half a second of walking right carries the player's box into the trigger at x = 3. The
        // scene load takes effect at the end of that frame, and the remaining frames run battle1.
        Engine.Run(0.5f, "d");
        Assert.Equal("battle1", Engine.scene);
        Assert.Equal(2, Object.FindObjectsOfType<EnemystatManager>().Length);
        var manager = Find<Battlemanager>();
        foreach (var button in new[] { manager.enem1d, manager.enem2d })
            Assert.Equal("<align=\"right\">snowspiker", button.GetComponentInChildren<TMP_Text>(true).text);
    }

    [Fact]
    public void KeysPutThePlayerOnTheDodgeGrid()
    {
        var player = QuietBattle().transform;
        Engine.Run(1 / 60f, "wa");
        Assert.Equal(new Vector3(-6.5f, -1.5f, 0), player.position);
        Engine.Run(1 / 60f, "sd");
        Assert.Equal(new Vector3(-4.5f, -3.5f, 0), player.position);
        Engine.Run(1 / 60f, "d");
        Assert.Equal(new Vector3(-4.5f, -2.5f, 0), player.position);
        Engine.Run(1 / 60f);
        Assert.Equal(new Vector3(-5.5f, -2.5f, 0), player.position);
    }

    [Fact]
    public void EnemiesAttackInTurnThenThePlayersMenuOpensAndPassHandsTheTurnBack()
    {
        var manager = LongBattle();
        var enemies = Object.FindObjectsOfType<EnemystatManager>();
        // The enemies take turns: after the first frame only the first one attacks, then only the
        // second, then neither while the menu is open.
        Assert.True(enemies[0].checkAttack());
        Assert.False(enemies[1].checkAttack());
        Until(() => enemies[1].checkAttack());
        Assert.False(enemies[0].checkAttack());
        Until(() => manager.battlemenu.activeSelf);
        Assert.False(enemies[1].checkAttack());
        Assert.Equal(manager.fightbutton.transform.position.y, manager.pointer.transform.position.y);
        // A click on no button clears the selection, yet one frame later the Fight button is
        // selected again.
        Game.Click("empty space");
        Engine.Frame();
        Assert.Equal(manager.fightbutton, EventSystem.current.currentSelectedGameObject);
        Game.Click("Pass");
        Engine.Frame();
        Assert.False(manager.battlemenu.activeSelf);
        Assert.True(enemies[0].checkAttack());
    }

    [Fact]
    public void FightHurtsTheChosenEnemyUntilItDiesAndItsTurnIsSkipped()
    {
        var manager = LongBattle();
        var enemies = Object.FindObjectsOfType<EnemystatManager>();
        var log = new StringWriter();
        System.Console.SetOut(log);
        // Each round waits for the menu to come back after the enemies' turns, then two clicks hit
        // the first enemy, taking its hp from 8 to 4 and then to 0.
        for (int hit = 1; hit <= 2; hit++)
        {
            Until(() => manager.battlemenu.activeSelf);
            Game.Click("Fight");
            Engine.Frame();
            Assert.Equal(manager.enem1d, EventSystem.current.currentSelectedGameObject);
            Assert.True(manager.enem1d.transform.GetChild(0).gameObject.activeSelf);
            Game.Click("enem1d");
            Assert.Equal(8 - 4 * hit, enemies[0].hp);
        }
        Engine.Frame();
        // One frame after reaching 0 hp, both the enemy and its button are inactive.
        Assert.False(enemies[0].gameObject.activeSelf);
        Assert.False(manager.enem1d.activeSelf);
        // With the first enemy gone, its turn is skipped and the menu reopens without it
        // attacking.
        Until(() => !enemies[0].checkAttack() && manager.battlemenu.activeSelf);
        Game.Click("Fight");
        Engine.Frame();
        // With enem1d inactive, Fight selects the second enemy's button instead.
        Assert.Equal(manager.enem2d, EventSystem.current.currentSelectedGameObject);
        Game.Click("empty space");
        Engine.Frame();
        Assert.Equal(manager.enem2d, EventSystem.current.currentSelectedGameObject);
        // Send and Coroutine.Step catch exceptions and only print them, so the captured console
        // output is the only way to see one.
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void HitsCountDownHpAndDuckTheMusicAndTheTenthQuits()
    {
        var hp = QuietBattle();
        // A 1x1 box on the player's spot. The next frame's Collide finds the overlap and sends
        // OnTriggerEnter2D to the player's HPmanager, which counts one hit: 10 becomes 9.
        var hazard = new GameObject("hazard").AddComponent<BoxCollider2D>();
        hazard.transform.position = hp.transform.position;
        Engine.Frame();
        Assert.Equal("9/10", hp.hpcount.text);
        // Until just before the 0.5 s damage clip ends the music stays at half volume; 0.05 s
        // later it is back to full.
        Engine.Run(hp.damagePlayerSFX.clip.length - 0.05f);
        Assert.Equal(0.5f, hp.OST.volume);
        Engine.Run(0.05f);
        Assert.Equal(1f, hp.OST.volume);
        for (int hit = 2; hit <= 10; hit++)
        {
            Assert.False(Engine.quit);
            // Enter fires only on the frame a pair starts touching. Turning the box off for one
            // frame drops the pair from touching, so turning it back on counts as a new hit.
            hazard.enabled = false;
            Engine.Frame();
            hazard.enabled = true;
            Engine.Frame();
        }
        Assert.Equal("0/10", hp.hpcount.text);
        // The tenth hit brings hp to 0 and calls Application.Quit, which sets Engine.quit.
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SubmergeLeavesSixSpikesOnTheGridAndReturns()
    {
        Battle(seeds[1]);
        var attack = Find<attack_snowspiker>();
        var start = attack.transform.position;
        Assert.True(attack.animator.GetBool("submerge_attack"));
        var spikes = new HashSet<spike_activator>();
        // Spikes are destroyed while the attack runs, so the set collects every spike seen until
        // the attack disables itself.
        Until(() => { spikes.UnionWith(Object.FindObjectsOfType<spike_activator>()); return !attack.enabled; });
        Assert.Equal(6, spikes.Count);
        foreach (var spike in spikes)
        {
            Assert.Contains(spike.transform.position.x, columns);
            Assert.Contains(spike.transform.position.y, rows);
        }
        Assert.Equal(start, attack.transform.position);
        Assert.False(attack.animator.GetBool("submerge_attack"));
    }

    [Theory]
    [InlineData(false, 2)]
    [InlineData(false, 3)]
    [InlineData(false, 4)]
    [InlineData(true, 1)]
    [InlineData(true, 2)]
    [InlineData(true, 3)]
    public void ProjectilesStartOnTheGridFlyAtTheirSpeedAndAreGone(bool fire, int pattern)
    {
        Component ball;
        if (fire)
        {
            FireAttacker(pattern);
            ball = Find<movefireball>();
        }
        else
        {
            Battle(seeds[pattern]);
            ball = Find<moveiceball>();
        }
        var start = ball.transform.position;
        // Pattern 3 for fire and pattern 4 for ice drop from y = 5 down a column; the other
        // patterns fly left from x = 6.5 along a row.
        bool falling = pattern == (fire ? 3 : 4);
        Assert.Contains(falling ? start.x : start.y, falling ? columns : rows);
        Assert.Equal(falling ? 5f : 6.5f, falling ? start.y : start.x);
        float speed = fire ? 6.5f : 3.25f, life = fire ? 5 : 10;
        Engine.Run(1);
        Near(start + (falling ? new Vector3(0, -speed) : new Vector3(-speed, 0)), ball.transform.position);
        // The two runs bracket the destroy time: the ball is still there at 1 + life - 1.1 = life
        // - 0.1 s and gone by life + 0.1 s.
        Engine.Run(life - 1.1f);
        Assert.Contains(ball, Object.FindObjectsOfType<Component>());
        Engine.Run(0.2f);
        Assert.DoesNotContain(ball, Object.FindObjectsOfType<Component>());
    }

    [Fact]
    public void GroundFireBurnsAtThreeSecondsIsGoneAtFourAndTheAttackEndsAfterItsPause()
    {
        var attack = FireAttacker(4);
        var fire = Find<groundfireactivator>();
        var box = fire.GetComponent<BoxCollider2D>();
        // Take(2) allows only the columns -4.5 and -5.5.
        Assert.Contains(fire.transform.position.x, columns.Take(2));
        Assert.Contains(fire.transform.position.y, rows);
        Engine.Run(2.9f);
        Assert.False(box.enabled);
        Engine.Run(0.2f);
        Assert.True(box.enabled);
        // Color32 is converted to Color by dividing each byte by 255 before the comparison.
        Assert.Equal((Color)new Color32(121, 0, 147, 255), fire.GetComponent<SpriteRenderer>().color);
        Engine.Run(1);
        Assert.DoesNotContain(fire, Object.FindObjectsOfType<groundfireactivator>());
        Assert.True(attack.enabled);
        // The attack is still enabled after the fire is gone and must turn itself off within 2 s
        // more.
        Until(() => !attack.enabled, 2);
    }

    [Fact]
    public void GroundSpikeHitsFromItsSixthFrameAndIsGoneAtTheClipsEnd()
    {
        var hp = QuietBattle();
        // Game.Groundspike makes a fresh prefab, and the copy is placed on the player so its box
        // overlaps as soon as it is enabled.
        var spike = Object.Instantiate(Game.Groundspike(), hp.transform.position, Quaternion.identity);
        var box = spike.GetComponent<BoxCollider2D>();
        Engine.Run(0.45f);
        Assert.False(box.enabled);
        Engine.Run(0.1f);
        Assert.True(box.enabled);
        // A single hit: hp goes from 10 to 9.
        Assert.Equal(9, hp.hp);
        Engine.Run(0.5f);
        Assert.DoesNotContain(spike, Object.FindObjectsOfType<GameObject>());
    }
}
