// The start: does the engine's part and no more. It builds the two build scenes as Unity would load them, with the
// inspector's values, loads the title, and runs frames of 1/60 s from typed commands.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Registers the scene builders, queues scene 0 and drives Engine.Frame from console commands,
// printing the game time and Scenes.Screen() only when that line differs from the last one
// printed. Each input command sets Input state and then runs exactly one frame, because the engine
// clears Input.down at the end of every frame. Scenes builds each scene's objects by hand and
// wires the references the inspector would set, and Screen folds what is on show into one line.
Scenes.Register();
SceneManager.LoadScene(0);
var shown = "";
void Run(int frames)
{
    for (var i = 0; i < frames; i++)
    {
        Engine.Frame(1 / 60f);
        var screen = Scenes.Screen();
        if (screen != shown) Console.WriteLine($"{Time.time,7:0.00}s {shown = screen}");
    }
}
// LoadScene only queued the index, so this frame builds the title at its end, and the title's
// objects get Awake and Start in the next frame. Since shown starts empty, this frame always
// prints, as "   0.02s scene 0".
Run(1);
string line;
while ((line = Console.ReadLine()) != null)
{
    var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    switch (a.FirstOrDefault())
    {
        case "play":
            // Calls the button's handler instead of clicking it; where no NextScene exists, ?.
            // skips the call and only the frame runs.
            Object.FindObjectsOfType<NextScene>().FirstOrDefault()?.ChangeScene();
            Run(1);
            break;
        case "wait" when a.Length == 2 && float.TryParse(a[1], out var s):
            // Seconds become whole frames: wait 1.5 runs 90, and wait 0.005 gives 0.3, which
            // rounds to none.
            Run((int)Math.Round(s * 60));
            break;
        case "click" when a.Length == 3 && float.TryParse(a[1], out var x) && float.TryParse(a[2], out var y):
            // The position is not cleared after the frame, so it stays where the last click put
            // it.
            Input.mousePosition = new Vector3(x, y, 0);
            Input.down.Add(0);
            Run(1);
            break;
        case "space":
            Input.down.Add(KeyCode.Space);
            Run(1);
            break;
        case "look":
            // Prints the cross-hair and each active sheep in screen pixels, using the camera
            // mapping that clicks use, so a printed pair can be typed back as click X Y; with the
            // camera at the origin, world (-6, -4) prints as 260 90.
            foreach (var t in Object.FindObjectsOfType<CrossHair>().Select(c => c.transform).Concat(Object.FindObjectsOfType<SheepMovement>().Select(m => m.transform)))
            {
                var p = Camera.main.WorldToScreenPoint(t.position);
                Console.WriteLine($"{t.gameObject.name} at {(int)Math.Round(p.x)} {(int)Math.Round(p.y)}");
            }
            break;
        default:
            Console.WriteLine("commands: play | wait SECONDS | click X Y (screen pixels, 1600 x 900, 0 0 bottom left) | space | look");
            break;
    }
}

public static class Scenes
{
    public static void Register()
    {
        Engine.scenes[0] = Title;
        Engine.scenes[1] = Game;
    }

    static void Title()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        // The button has no collider, so no click reaches it and only the play command triggers
        // it; its animator is on a separate Fade object.
        new GameObject("Play Button").AddComponent<NextScene>().animator = new GameObject("Fade").AddComponent<Animator>();
    }

    static void Game()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("AudioManager").AddComponent<AudioManager>().sounds =
            new[] { "GunShot", "Hit", "RoundWin", "GameOver" }.Select(n => new Sound { name = n, clip = new AudioClip { name = n } }).ToArray();
        new GameObject("Gun").AddComponent<ClickToShoot>();
        new GameObject("CrossHair").AddComponent<CrossHair>();

        // The prefab sits under an inactive object, where it never runs or takes a click.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var sheep = new GameObject("Sheep");
        sheep.transform.parent = prefabs.transform;
        sheep.AddComponent<Animator>();
        sheep.AddComponent<SheepMovement>();
        sheep.AddComponent<Enemy>();
        sheep.AddComponent<BoxCollider2D>();
        var spawn = new GameObject("SpawnManager").AddComponent<SpawnManager>();
        spawn.sheepPrefab = sheep;
        spawn.initialSpeed = 2;
        // Each row is one y with three x values: starts at y -4 and x -6, 0, 6; middles at y 0 and
        // x -5, 0, 5; finals at y 3.5 and x -8, 0, 8.
        Serialize(spawn, "startPoints", Points("Start", -4, -6, 0, 6));
        Serialize(spawn, "middlePoints", Points("Middle", 0, -5, 0, 5));
        Serialize(spawn, "finalPoints", Points("Final", 3.5f, -8, 0, 8));

        var text = new GameObject("TextManager").AddComponent<TextManager>();
        text.textBox = new GameObject("TextBox");
        new GameObject("Text").AddComponent<TextMeshProUGUI>().transform.parent = text.textBox.transform;
        text.objectiveTextObject = new GameObject("Objective");
        text.objectiveTextObject.AddComponent<TextMeshProUGUI>();

        var ui = new GameObject("UiManager").AddComponent<UiManager>();
        ui.sheepCounter = new GameObject("SheepCounter");
        for (var i = 0; i < 10; i++)
        {
            new GameObject("SheepIcon").AddComponent<Image>().transform.parent = ui.sheepCounter.transform;
        }
    }

    static GameObject[] Points(string name, float y, params float[] xs) => xs.Select(x =>
    {
        var point = new GameObject(name);
        point.transform.position = new Vector3(x, y, 0);
        return point;
    }).ToArray();

    // What the inspector sets in a [SerializeField] private field.
    static void Serialize(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

    // What the screen shows: the scene, the banner while its box shows, the objective while it shows, bullets, wave, icons.
    public static string Screen()
    {
        var shown = $"scene {SceneManager.GetActiveScene().buildIndex}";
        var text = Object.FindObjectsOfType<TextManager>().FirstOrDefault();
        if (text == null) return shown;
        var icons = Object.FindObjectsOfType<Image>().Select(i => i.color.Equals(Color.green) ? 'G' : i.color.Equals(Color.red) ? 'R' : 'W');
        // A hidden box or objective leaves an empty segment, so every part keeps its place, as in
        // "scene 1 | | Shoot 1 sheep to stay awake | bullets 3 | wave 1 | WWWWWWWWWW".
        return shown + (text.textBox.activeSelf ? $" | {text.textBox.GetComponentInChildren<TextMeshProUGUI>().text}" : " |")
            + (text.objectiveTextObject.activeSelf ? $" | {text.objectiveTextObject.GetComponent<TextMeshProUGUI>().text}" : " |")
            + $" | bullets {Object.FindObjectsOfType<ClickToShoot>()[0].bullets} | wave {Object.FindObjectsOfType<SpawnManager>()[0].wave} | " + string.Concat(icons);
    }
}
