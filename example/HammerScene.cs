// The host's part: builds in code the scene that the engine would load (art is blank), runs its
// frames at 60 a second and carries out one command a line.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Load builds the scene and keeps its controller in game; Run drives it one command at a time, so
/// send needs Load first.
/// </summary>
public static class HammerScene
{
    /// <summary>
    /// One frame's time; wait 0.5 runs 30 such frames.
    /// </summary>
    const float Step = 1f / 60;
    static GameSceneHammer game;

    public static GameSceneHammer Load()
    {
        // Clearing first lets a second Load start from an empty scene with no pending destroys or
        // held input.
        Player.Clear();
        GameObject playground = new GameObject("playground");
        // AddComponent runs any Awake at once, before the fields below are set; all of them are
        // filled by the Player.Frame at the end, where Start runs.
        game = playground.AddComponent<GameSceneHammer>();
        playground.AddComponent<AudioSource>().clip = Clip("bgmSound");
        new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        GameObject character = Drawn("Char", 0, -2);
        character.AddComponent<Animator>().Play("main");
        character.AddComponent<SwingClip>();
        Place(new GameObject("HammerPoint"), 0, 10);
        Place(new GameObject("resultpos"), 0, 1.5f);
        Place(new GameObject("LifeStartPos"), -8, 4.3f);
        Place(new GameObject("StarStartPos"), -8, 3.6f);

        game.popSound = Clip("popSound");
        game.missSound = Clip("missSound");
        game.btSound = Clip("btSound");
        game.bgmSound = playground.GetComponent<AudioSource>().clip;
        game.result = Drawn("result", 0, 0);
        game.result.AddComponent<BoxCollider>();
        // The stub's box is one unit scaled by this, so a raycast finds the result panel within 8
        // by 6 units of its centre.
        game.result.transform.localScale = new Vector3(8, 6, 1);
        // Positions are set before parenting and the stub keeps world positions, so these three
        // sit at the given points, not at offsets from result.
        game.starresult = Drawn("starresult", -2, -1, game.result);
        game.comboresult = Drawn("comboresult", 0, -1, game.result);
        game.combo2result = Drawn("combo2result", 2, -1, game.result);
        game.cover = Drawn("cover", 0, 0);
        game.Combo_Set = Drawn("Combo_Set", 6, 3);
        game.goPop = Drawn("goPop", 0, 1);
        game.goPop.AddComponent<Animator>();

        game.mainCanvas = new GameObject("mainCanvas");
        game.helpCanvas = new GameObject("helpCanvas");
        game.exitCanvas = new GameObject("exitCanvas");
        game.optionCanvas = new GameObject("optionCanvas");
        game.mainTexts = Texts(game.mainCanvas, "mainTexts", 3);
        game.optionTexts = Texts(game.optionCanvas, "optionTexts", 10);
        game.helpTexts = Texts(game.helpCanvas, "helpTexts", 4);
        game.finishtexts = Texts(game.exitCanvas, "finishtexts", 3);
        game.playText = Texts(null, "playText", 1)[0];
        game.starCount = Texts(null, "starCount", 1)[0];
        game.starScore = Texts(null, "starScore", 1)[0];
        game.comboCount = Texts(null, "comboCount", 1)[0];
        game.comboScore = Texts(null, "comboScore", 1)[0];
        game.totalScore = Texts(null, "totalScore", 1)[0];
        game.buttonImage = new Sprite[3];
        game.optionButtons = new Button[6];
        for (int i = 0; i < game.buttonImage.Length; i++)
        {
            game.buttonImage[i] = new Sprite { name = i.ToString() };
        }
        // Buttons take sprites 0 and 1 in turn and stand one unit apart, from x -3 to x 2.
        for (int i = 0; i < game.optionButtons.Length; i++)
        {
            game.optionButtons[i] = Place(new GameObject("optionButtons" + i), -3 + i, -3, game.optionCanvas).AddComponent<Button>();
            game.optionButtons[i].image.sprite = game.buttonImage[i % 2];
        }
        // Hiding a canvas hides its children through activeInHierarchy, so Show and
        // GameObject.Find skip these objects and the texts under the hidden canvases.
        foreach (GameObject hidden in new GameObject[] { game.helpCanvas, game.exitCanvas, game.optionCanvas, game.playText.gameObject,
            game.starCount.gameObject, game.starScore.gameObject, game.comboCount.gameObject, game.comboScore.gameObject, game.totalScore.gameObject })
        {
            hidden.SetActive(false);
        }

        // Prefabs stay out of the scene, so their behaviours get no Awake, Start or Update until
        // Instantiate copies them.
        game.w_note = Prefab("w_note");
        noteHammer note = game.w_note.AddComponent<noteHammer>();
        note.nail_ = Prefab("nail_");
        nail_trueHammer nail = note.nail_.AddComponent<nail_trueHammer>();
        nail.popSound = game.popSound;
        nail.star = Burst("star");
        note.nail_fail = Prefab("nail_fail");
        nail_failHammer bent = note.nail_fail.AddComponent<nail_failHammer>();
        bent.popSound = game.missSound;
        // Instantiate remaps only references inside the copied prefab, so copies of either nail
        // keep this one burst.
        bent.star = nail.star;
        game.heart = Prefab("heart");
        game.poph = Prefab("poph");
        game.readyPop = Prefab("readyPop");
        game.clear = Prefab("clear");
        game.fail = Prefab("fail");
        game.StarE = Burst("StarE");

        // This frame runs Start on active behaviours, so SwingClip has found HammerPoint before
        // the first command.
        Player.Frame(Step);
        return game;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static GameObject Place(GameObject go, float x, float y, GameObject parent = null)
    {
        go.transform.position = new Vector3(x, y);
        go.transform.parent = parent ? parent.transform : null;
        return go;
    }

    static GameObject Drawn(string name, float x, float y, GameObject parent = null)
    {
        GameObject go = Place(new GameObject(name), x, y, parent);
        go.AddComponent<Renderer>();
        return go;
    }

    static GameObject Prefab(string name)
    {
        GameObject go = Player.Prefab(name);
        go.AddComponent<Renderer>();
        return go;
    }

    static Text[] Texts(GameObject canvas, string name, int count)
    {
        Text[] texts = new Text[count];
        for (int i = 0; i < count; i++)
        {
            // Several texts get indexed names, mainTexts0 to mainTexts2 at y 2, 1 and 0; a single
            // text keeps the bare name at y 2.
            texts[i] = Place(new GameObject(count > 1 ? name + i : name), 0, 2 - i, canvas).AddComponent<Text>();
        }
        return texts;
    }

    /// <summary>
    /// A burst whose stars fly out, shrink and fade, and go by their life or below the screen.
    /// </summary>
    static GameObject Burst(string name)
    {
        GameObject burst = Player.Prefab(name);
        StarsPop pop = burst.AddComponent<StarsPop>();
        pop.Star = Prefab("Star");
        pop.Star.AddComponent<Rigidbody2D>();
        pop.radius = 0.2f;
        pop.random_color = true;
        pop.grow_alpha = -0.5f;
        pop.size_grow = -0.3f;
        pop.angle_rotate = 180;
        pop.destroy_height = -6;
        return burst;
    }

    /// <summary>
    /// wait S, tap X Y, key Escape, key Space, send Method [text], show; false on quit.
    /// </summary>
    public static bool Run(string line)
    {
        // At most three words, so send keeps the rest of the line as one text: send Say hi there
        // passes hi there; a blank line matches the empty case.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "wait":
                // Anything under about 0.0083 s rounds to no frames.
                for (int i = (int)Math.Round(Number(words[1]) * 60); i > 0; i--)
                {
                    Player.Frame(Step);
                }
                break;
            case "tap":
                // The touch counts only in this one frame, since each frame clears input at its
                // end.
                Input.Touch(Number(words[1]), Number(words[2]));
                Player.Frame(Step);
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                Player.Frame(Step);
                break;
            case "send":
                // No frame runs; the method is called at once, with null when no text follows.
                game.gameObject.SendMessage(words[1], words.Length > 2 ? words[2] : null);
                break;
            case "show":
                Show();
                break;
            case "quit":
                // The false ends Program's loop; its later Quit call then does nothing.
                Player.Quit();
                return false;
            case "":
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }

    static float Number(string word)
    {
        // Invariant culture, so 0.5 reads the same under any language setting.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One line for each object in view that is drawn, or holds a text or a button.
    /// </summary>
    static void Show()
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Text text = t.GetComponent<Text>();
            Button button = t.GetComponent<Button>();
            Animator animator = t.GetComponent<Animator>();
            // Skips objects with no renderer, text or button, such as the camera and HammerPoint.
            if (t.GetComponent<Renderer>() == null && text == null && button == null)
            {
                continue;
            }
            Vector3 p = t.position, s = t.localScale;
            // Up to two decimals: 1.5 prints as 1.5, 0 as 0, 0.333 as 0.33.
            string line = string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0.##}, {2:0.##}, {3:0.##}) scale ({4:0.##}, {5:0.##}, {6:0.##})",
                t.name, p.x, p.y, p.z, s.x, s.y, s.z);
            if (text != null)
            {
                line += " \"" + text.text.Replace("\n", "\\n") + "\"";
            }
            if (button != null)
            {
                line += " sprite " + button.image.sprite.name;
            }
            if (animator != null)
            {
                line += " plays " + animator.state;
            }
            Console.WriteLine(line);
        }
    }
}

/// <summary>
/// Plays the part of the Swing clip: while Char plays "Swing", for about 0.2 s, HammerPoint is down
/// on the nail line under Char; then it goes back up out of reach and Char to what it played before.
/// </summary>
public class SwingClip : MonoBehaviour
{
    Animator anim;
    Transform point;
    /// <summary>
    /// The last state seen outside a swing, played again when the swing ends.
    /// </summary>
    string before;
    /// <summary>
    /// Time down in the current swing, reset on every frame outside it.
    /// </summary>
    float down;

    void Start()
    {
        anim = GetComponent<Animator>();
        point = GameObject.Find("HammerPoint").transform;
    }

    void Update()
    {
        // At 1/60 s a frame the point stays down about 12 frames, since down is checked before it
        // grows.
        if (anim.state == "Swing" && down < 0.2f)
        {
            down += Time.deltaTime;
            // Down on the nail line at y -3.7, under the character wherever it stands.
            point.position = new Vector3(transform.position.x, -3.7f);
            return;
        }
        if (anim.state == "Swing")
        {
            // Leaving Swing here stops the next frame from starting another swing with down back
            // at 0.
            anim.Play(before);
        }
        // Taken each frame outside a swing, so a swing never overwrites it.
        before = anim.state;
        down = 0;
        // Back up at y 10, out of reach, as Load placed it.
        point.position = new Vector3(transform.position.x, 10);
    }
}
