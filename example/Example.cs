// Plays the editor's and the player's part: builds the scene and prefabs with their inspector values,
// then plays typed lines of keys and frames and prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// Reads lines until input ends and plays each one on the single scene built here, so state
    /// carries from one line to the next.
    /// </summary>
    static void Main()
    {
        MainSystem main = Build();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine(Play(main, line));
        }
    }

    public static MainSystem Build()
    {
        var canvas = new GameObject();
        MainSystem main = canvas.AddComponent<MainSystem>();
        // Two backgrounds, each given its own Material below, so their texture offsets are kept
        // apart; backGroundOffset has one slot for each.
        main.backGround = new GameObject[2];
        main.backGroundOffset = new Vector2[2];
        for (int n = 0; n < 2; n++)
        {
            main.backGround[n] = Make(canvas, 0, 0);
            main.backGround[n].AddComponent<Image>().material = new Material();
        }
        main.playerSprite = Sprites("player0", "player1");
        // The player starts 60 left of centre with a 12 by 8 box and the Player tag.
        main.player = Body("Player", canvas, -60, 0, 12, 8);
        main.player.GetComponent<Image>().sprite = main.playerSprite[0];
        main.enemyParent = Make(canvas, 0, 0);
        main.burretParent = Make(canvas, 0, 0);
        main.textScore = Make(canvas, -90, 50).AddComponent<Text>();
        main.lifeSprits = Sprites("full", "empty");
        // Three life icons along the top row, at x 60, 70 and 80.
        main.lifes = Enumerable.Range(0, 3).Select(n => Make(canvas, 60 + 10 * n, 50).AddComponent<Image>()).ToArray();
        main.gameover = Make(canvas, 0, 0);
        main.gameover.SetActive(false);
        main.moveSpeed = 60;
        main.PLAYER_ANIMATION_TIME = 0.2f;
        main.SHOT_DERAY = 0.25f;
        main.ENEMY_INS_TIME = 1;
        main.insTimePer = 0.9f;
        main.scrollSpeed = 0.1f;

        // Prefabs get no parent, so they stay outside the canvas tree that Engine.Frame walks, and
        // they never update or collide; only copies placed under the canvas play.
        main.burretPrefab = Body("Burret", null, 0, 0, 6, 2);
        main.burretPrefab.AddComponent<Burret>().burretSpeed = 200;
        main.enemyMasters = new[] { Group(0), Group(1), Group(2) };
        return main;
    }

    // A group of three enemies of one mode, just past the right edge.
    static GameObject Group(int mode)
    {
        // The group sits at x 120, and its enemies are at local x 0, 16 and 32. A copy under the
        // unmoved enemyParent therefore starts them at world x 120, 136 and 152.
        GameObject group = Make(null, 120, 0);
        EnemyMaster master = group.AddComponent<EnemyMaster>();
        master.spawnPosRange = new Vector2(-40, 40);
        master.enemys = new GameObject[3];
        for (int n = 0; n < 3; n++)
        {
            master.enemys[n] = Body("Enemy", group, 16 * n, 0, 10, 10);
            // Colliders start off in the prefab, so a fresh enemy cannot collide until a script
            // turns its collider on.
            master.enemys[n].GetComponent<BoxCollider2D>().enabled = false;
            Enemy enemy = master.enemys[n].AddComponent<Enemy>();
            enemy.mode = mode;
            enemy.speed = 50;
            enemy.playerSprite = Sprites("enemy0", "enemy1");
            enemy.PLAYER_ANIMATION_TIME = 0.2f;
        }
        return group;
    }

    static GameObject Make(GameObject parent, float x, float y)
    {
        var g = new GameObject();
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    // A tagged object with an Image and a box collider of the given size.
    static GameObject Body(string tag, GameObject parent, float x, float y, float width, float height)
    {
        GameObject g = Make(parent, x, y);
        g.tag = tag;
        g.AddComponent<Image>();
        g.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        return g;
    }

    // Blank placeholders that carry only a name.
    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();

    // Holds the keys named on a line and runs its frames (1 when none is given) at 1/60 s.
    public static string Play(MainSystem main, string line)
    {
        // Keys count as held only for this line's frames; a line that names no key releases them
        // all.
        Input.held.Clear();
        int frames = 1;
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            // A word is tried as a number before a key name. A number sets the frame count, and
            // the last one wins, so "Space 5" holds Space for five frames.
            if (int.TryParse(word, out int count))
            {
                frames = count;
            }
            else if (Enum.TryParse(word, out KeyCode key))
            {
                Input.held.Add(key);
            }
            else
            {
                Console.WriteLine("unknown word skipped: " + word);
            }
        }
        for (int n = 0; n < frames; n++)
        {
            // Each frame advances 1/60 s, so 60 frames is one second of game time.
            Engine.Frame(main.gameObject, 1 / 60f);
        }

        // Prints the screen size, the player's position and sprite, the score text, the life icon
        // names, each enemy's and shot's world position, and the first background's x offset, then
        // GAME OVER while that object is active.
        return $"{Screen.width}x{Screen.height} | player{At(main.player.transform)} {main.player.GetComponent<Image>().sprite.name} | score {main.textScore.text}"
            + " | life " + string.Join(" ", main.lifes.Select(l => l.sprite.name))
            + " | enemies" + string.Concat(main.enemyParent.transform.children.SelectMany(g => g.children).Select(At))
            + " | shots" + string.Concat(main.burretParent.transform.children.Select(At))
            + $" | background {main.backGround[0].GetComponent<Image>().material.GetTextureOffset("_MainTex").x:0.00}"
            + (main.gameover.activeSelf ? " | GAME OVER" : "");
    }

    /// <summary>
    /// Rounds to whole units, so -43.3 prints as -43.
    /// </summary>
    static string At(Transform t) => $" ({t.position.x:0},{t.position.y:0})";
}
