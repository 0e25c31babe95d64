// The game's start: plays Unity's part on the engine stand-in (stubs/UnityEngine). It builds the two
// scenes in code as their scene files would hold them, loads MainMenu, then feeds input from stdin,
// one step a line, and prints the state after each step. See README.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    // Layers, as the scenes set them and the scripts' masks check them.
    const int GroundLayer = 8, PlayerLayer = 9, EnemyLayer = 10, BoxLayer = 11, ShotLayer = 12;

    /// <summary>
    /// These fields are set when Host builds MainMenu or SampleScene, and a scene load does not
    /// clear them. A field from the scene that was left still holds its object, but that object is
    /// destroyed, and UnityEngine.Object's == makes it equal null, so the null tests in Click and
    /// Print skip it. For example, in SampleScene the old exitButton counts as null, so "click
    /// Exit" reaches gameManager.Exit.
    /// </summary>
    static StartButton startButton;
    static Exit exitButton;
    static GameManager gameManager;
    static Restart restart;
    static List<SEButton> slots = new List<SEButton>();
    static ScoreManager scoreManager;
    static PlayerMove player;
    static Weapon weapon;

    static void Main()
    {
        Host.RegisterScene("MainMenu", MainMenu);
        Host.RegisterScene("SampleScene", SampleScene);
        SceneManager.LoadScene("MainMenu");
        // LoadScene only asks for the load, and Host builds MainMenu at the end of this first
        // frame, so the first Print already shows it.
        Host.Frame();
        Print();
        string line;
        // The loop ends at the end of input, or once the game has called Application.Quit.
        while (!Host.quitAsked && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "click")
            {
                // The button's handler runs outside any frame. Hold() with no keys then releases
                // all keys and buttons, and one frame runs so that a scene load the handler asked
                // for takes place before the state is printed.
                if (!Click(words.Skip(1).ToArray()))
                {
                    Console.WriteLine("no such button here: " + line);
                    continue;
                }
                Host.Hold();
                Host.Frame();
            }
            else if (!Play(words))
            {
                // A rejected line changes nothing and prints no state.
                Console.WriteLine("say: FRAMES [KEYS...] [BUTTON 0|1...] [X Y], or click NAME");
                continue;
            }
            Print();
        }
    }

    /// <summary>FRAMES, then KeyCode names (Mouse0, Mouse1 or 0, 1 for the buttons), then the
    /// cursor's screen position in pixels, which stays until it is given again.</summary>
    static bool Play(string[] words)
    {
        // Every word after the count that parses as a number is set apart, and the rest must all
        // be KeyCode names. Otherwise the line is rejected before the cursor or the held keys
        // change.
        var numbers = words.Skip(1).Where(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _)).ToList();
        var keys = new List<KeyCode>();
        foreach (string word in words.Skip(1).Except(numbers))
        {
            if (!Enum.TryParse(word, out KeyCode key))
            {
                return false;
            }
            keys.Add(key);
        }
        if (!int.TryParse(words[0], out int frames))
        {
            return false;
        }
        // The last two numbers are the cursor, and any numbers before them are mouse buttons. For
        // "10 D 0 960 540" the numbers are 0, 960 and 540: the cursor goes to (960, 540), 0
        // becomes Mouse0, and D and Mouse0 are held for 10 frames. With one number, as in "5 1",
        // it is a button and the cursor stays where it was.
        if (numbers.Count >= 2)
        {
            Host.MoveMouse(float.Parse(numbers[^2], CultureInfo.InvariantCulture), float.Parse(numbers[^1], CultureInfo.InvariantCulture));
            numbers.RemoveRange(numbers.Count - 2, 2);
        }
        keys.AddRange(numbers.Select(n => KeyCode.Mouse0 + int.Parse(n)));
        // Hold replaces the whole held set, so a key not named on this line is released.
        Host.Hold(keys.ToArray());
        Host.Frames(frames);
        return true;
    }

    /// <summary>What a menu button's onClick calls.</summary>
    static bool Click(string[] words)
    {
        string name = words.Length > 0 ? words[0] : "";
        // For "click slot 1" this picks the slot whose enchantNumber prints as "1". Without a
        // second word slot stays null, and "slot" falls to default.
        SEButton slot = words.Length > 1 ? slots.Find(s => s != null && s.enchantNumber.ToString() == words[1]) : null;
        // Each case runs only if its guard holds, and the first match wins: "Exit" calls the
        // menu's exitButton in MainMenu and gameManager.Exit in SampleScene. A name whose button
        // is not in the live scene returns false.
        switch (name)
        {
            case "Start" when startButton != null: startButton.GenerateWorld(); break;
            case "Exit" when exitButton != null: exitButton.ExitButton(); break;
            case "Exit" when gameManager != null: gameManager.Exit(); break;
            case "Continue" when gameManager != null: gameManager.Continue(); break;
            case "NewGame" when gameManager != null: gameManager.NewGame(); break;
            case "SEMenu" when gameManager != null: gameManager.OpenSEMenu(); break;
            case "Restart" when restart != null: restart.RestartButton(); break;
            case "slot" when slot != null: slot.SelectEnchant(); break;
            default: return false;
        }
        return true;
    }

    static void Print()
    {
        string text = "scene=" + SceneManager.GetActiveScene().name;
        if (player != null)
        {
            // The cast to Vector2 drops z.
            text += $" player={(Vector2)player.transform.position} health={player.health}";
        }
        if (gameManager != null)
        {
            // This counts Enemy components on active scene objects. Prefabs were taken out of
            // Host's object list, so the warrior prefab is never counted.
            text += $" gold=\"{gameManager.goldText.text}\" enemies={Host.FindAll<Enemy>().Count}";
        }
        if (scoreManager != null)
        {
            text += $" score=\"{scoreManager.scoreDisplay.text}\"";
        }
        if (gameManager != null)
        {
            // These are the names of the menus whose own active flag is set, whatever their
            // parent's state.
            var shown = new[] { gameManager.menu, gameManager.seMenu, gameManager.miniMap }.Where(m => m.activeSelf).Select(m => m.name);
            text += $" menus=\"{string.Join(" ", shown)}\" enchant={weapon.selectedEnchant.name}";
        }
        Console.WriteLine(text + (Host.quitAsked ? " quit" : ""));
    }

    static void MainMenu()
    {
        GameObject loadingScreen = Make("LoadingScreen");
        loadingScreen.SetActive(false);
        startButton = Make("StartButton").AddComponent<StartButton>();
        startButton.sizeX = 2;
        startButton.sizeY = 1;
        startButton.loadingScreen = loadingScreen;
        exitButton = Make("ExitButton").AddComponent<Exit>();
    }

    static void SampleScene()
    {
        // Prefabs. Missing art is a blank Sprite.
        GameObject effect = Make("Effect");
        // Each prefab is built as a scene object, and then Host.Prefab takes it and its children
        // out of the scene. After that it gets no messages and no query finds it, but Instantiate
        // can still copy it.
        effect.AddComponent<EnchantParticles>().destroyTime = 0.3f;
        Host.Prefab(effect);
        GameObject gold = Host.Prefab(MakeGold(null, 0));

        GameObject fireball = MakeEnchant("Fireball", 10, effect);
        GameObject ice = MakeEnchant("Ice", 15, effect);

        GameObject warrior = Make("Warrior", null, 0, 0, EnemyLayer, "Enemy");
        warrior.AddComponent<SpriteRenderer>().sprite = new Sprite();
        warrior.AddComponent<Rigidbody2D>();
        warrior.AddComponent<BoxCollider2D>();
        Enemy enemy = warrior.AddComponent<Enemy>();
        enemy.speed = 2;
        enemy.deathEffect = effect;
        enemy.startStopTime = 0.2f;
        enemy.reward = new[] { gold };
        EnemyType type = warrior.AddComponent<EnemyType>();
        type.isWarrior = true;
        // Masks are bit sets of layers: 1 << 9 is 512, the Player layer only.
        type.warriorLayerMask = 1 << PlayerLayer;
        type.patrolRadius = 2;
        type.chaseRadius = 4;
        type.jumpForce = 6;
        type.feetPos = Make("Feet", warrior.transform, 0, -0.5f).transform;
        type.feetRadius = 0.1f;
        type.jumpTime = 3;
        type.whatIsGround = 1 << GroundLayer;
        EnemyDamage enemyDamage = warrior.AddComponent<EnemyDamage>();
        enemyDamage.startTimeBtwAttack = 1;
        enemyDamage.damageDistance = 0.7f;
        enemyDamage.playerDeathEffect = effect;
        enemyDamage.layerMask = 1 << PlayerLayer;
        Host.Prefab(warrior);

        GameObject room = Make("Room");
        // The ground sits at local x 8 and is 20 wide, so it spans -2 to 18 in each room. With the
        // Spawner's roomSize of 20, the next room's ground starts where this one ends.
        Make("Ground", room.transform, 8, -1, GroundLayer, "Ground").AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
        Point point = Make("Point", room.transform, 6, 0).AddComponent<Point>();
        // The warrior lies outside the room's hierarchy, so when a room is copied Instantiate
        // leaves these references pointing at the warrior prefab's components. Every room copy's
        // Point shares them.
        point.enemy = enemy;
        point.enemyDamage = enemyDamage;
        MakeGold(room.transform, 3);
        Host.Prefab(room);

        // Scene objects.
        gameManager = Make("GameManager").AddComponent<GameManager>();
        gameManager.menu = Make("Menu", gameManager.transform);
        // RestartButton is a child of Menu, so its behaviour gets messages only while Menu is
        // active in the hierarchy.
        restart = Make("RestartButton", gameManager.menu.transform).AddComponent<Restart>();
        gameManager.seMenu = Make("SEMenu", gameManager.transform);
        gameManager.miniMap = Make("MiniMap", gameManager.transform);
        gameManager.goldText = Make("GoldText").AddComponent<TextMeshProUGUI>();
        scoreManager = Make("ScoreManager").AddComponent<ScoreManager>();
        scoreManager.scoreDisplay = Make("ScoreText").AddComponent<TextMeshProUGUI>();

        GameObject body = Make("Player", null, 0, 0, PlayerLayer, "Player");
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        player = body.AddComponent<PlayerMove>();
        player.speed = 5;
        player.maxHealth = 100;
        player.healthSystem = Make("HealthBar").AddComponent<Slider>();
        player.jumpForce = 7;
        player.feetPos = Make("Feet", body.transform, 0, -0.5f).transform;
        player.checkRadius = 0.1f;
        // Ground or Box: 256 | 2048 = 2304.
        player.whatIsGround = 1 << GroundLayer | 1 << BoxLayer;
        player.playerDeathEffect = effect;
        Grapple grapple = body.AddComponent<Grapple>();
        grapple.line = body.AddComponent<LineRenderer>();
        body.AddComponent<DistanceJoint2D>();
        grapple.distance = 8;
        grapple.mask = 1 << GroundLayer | 1 << BoxLayer;
        GameObject sprite = Make("Sprite", body.transform);
        sprite.AddComponent<SpriteRenderer>().sprite = new Sprite();
        sprite.AddComponent<Animator>();
        sprite.AddComponent<PlayerAnimations>();
        weapon = Make("Weapon", body.transform).AddComponent<Weapon>();
        weapon.enchant.Add(fireball);
        weapon.enchant.Add(ice);
        weapon.selectedEnchant = fireball;
        // The camera is a child of the player and is found by its MainCamera tag, so Camera.main
        // follows the player. With orthographicSize 5 on 1920 by 1080 pixels, the cursor at (960,
        // 540) maps to the player's own x and y, and (1068, 540) maps to one unit to the right.
        GameObject camera = Make("Camera", body.transform, 0, 0, 0, "MainCamera");
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        // slots is static and survives scene loads. Without this, a rebuilt SampleScene would keep
        // the buttons of the previous one.
        slots.Clear();
        for (int i = 0; i < 3; i++)
        {
            SEButton slot = Make("Slot" + i, gameManager.seMenu.transform).AddComponent<SEButton>();
            slot.gameObject.AddComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f);
            slot.enchantNumber = i;
            slot.weapon = weapon;
            slots.Add(slot);
        }

        Spawner spawner = Make("Spawner").AddComponent<Spawner>();
        spawner.enemyHealth = 30;
        spawner.enemyDamage = 10;
        spawner.rooms.Add(room);
        spawner.roomSize = 20;
    }

    static GameObject MakeEnchant(string name, int damage, GameObject effect)
    {
        // The name given here becomes the prefab's name, which Weapon matches against each
        // upgrade's enchName.
        GameObject shot = Make(name, null, 0, 0, ShotLayer);
        shot.AddComponent<SpriteRenderer>().sprite = new Sprite();
        // Gravity is off, so the shot flies in a straight line.
        shot.AddComponent<Rigidbody2D>().gravityScale = 0;
        BoxCollider2D collider = shot.AddComponent<BoxCollider2D>();
        collider.isTrigger = true;
        collider.size = new Vector2(0.3f, 0.3f);
        Enchant enchant = shot.AddComponent<Enchant>();
        enchant.speed = 15;
        enchant.reloadTime = 0.3f;
        enchant.lifeTime = 1.5f;
        enchant.distance = 0.3f;
        enchant.damage = damage;
        enchant.layerMask = 1 << GroundLayer | 1 << EnemyLayer | 1 << BoxLayer;
        enchant.destroyEffect = effect;
        shot.AddComponent<EnchantEffect>();
        return Host.Prefab(shot);
    }

    static GameObject MakeGold(Transform parent, float x)
    {
        // With a null parent the gold is a loose object that SampleScene turns into a prefab. With
        // a room's transform it becomes part of the room prefab and comes with each copy.
        GameObject gold = Make("Gold", parent, x, 0);
        Gold pickup = gold.AddComponent<Gold>();
        pickup.grabDistance = 0.8f;
        pickup.layerMask = 1 << PlayerLayer;
        pickup.goldValue = 5;
        return gold;
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, int layer = 0, string tag = "Untagged")
    {
        // new GameObject puts the object in the scene at once, and it stays there unless
        // Host.Prefab takes it out.
        var go = new GameObject(name) { layer = layer, tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }
}
