/*
 * Drives the example's scenes frame by frame and checks what Scenes.Screen() shows, which sounds
 * were written to the console, and fields of the game's components. The constructor empties the
 * static engine, captures console output in speaker and registers the scenes, so every test starts
 * from nothing. Run steps 1/60 s frames, records each screen in shown and can stop early on a
 * condition. Load, Click and PlayRound build on Run, and Flickers counts how often a banner
 * appeared or vanished in the recorded screens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The example's scenes and the engine's frame loop, as the program runs them; Scenes.Screen() is what the screen shows.
public class GameTests
{
    readonly StringWriter speaker = new StringWriter();
    readonly List<string> shown = new List<string>();

    public GameTests()
    {
        Engine.Reset();
        Console.SetOut(speaker);
        Scenes.Register();
    }

    /// <summary>
    /// The first active instance in creation order; this throws when there is none.
    /// </summary>
    static T One<T>() where T : Object => Object.FindObjectsOfType<T>()[0];

    void Run(float seconds, Func<bool> until = null)
    {
        // until is checked before each frame, so a condition that is already true runs no frame.
        // With this float step, Run(0.01f) runs exactly one frame and Run(1.01f) runs 61.
        for (var t = 0f; t < seconds && until?.Invoke() != true; t += 1 / 60f)
        {
            Engine.Frame(1 / 60f);
            shown.Add(Scenes.Screen());
        }
    }

    // Loads a scene; the game's wave may be set before its first frame, as an inspector would.
    void Load(int scene, int wave = 0)
    {
        SceneManager.LoadScene(scene);
        // The scene is built at the end of this one frame, so the wave set next is in place before
        // the new objects' Awake and Start, which run in the following frame.
        Run(0.01f);
        if (scene == 1) One<SpawnManager>().wave = wave;
    }

    void Click(Vector3 world)
    {
        // Maps the world point to pixels, which the engine maps back, so the click lands on that
        // point; world (-8, 4.9) becomes pixel (80, 891).
        Input.mousePosition = Camera.main.WorldToScreenPoint(world);
        Input.down.Add(0);
        Run(0.01f);
    }

    // Shoots the round's first sheep as they come, reloading after each shot, and lets the others run out.
    void PlayRound(int kills)
    {
        var spawn = One<SpawnManager>();
        // Waits until sheepLeft reads 10 before shooting.
        Run(10, () => spawn.sheepLeft == 10);
        for (var i = 0; i < kills; i++)
        {
            Run(10, () => Object.FindObjectsOfType<Enemy>().Length > 0 && One<ClickToShoot>().bullets > 0);
            Click(One<Enemy>().transform.position);
            // Space is queued after the shot's frame, so it is pressed in the next frame.
            Input.down.Add(KeyCode.Space);
        }
        Run(40, () => spawn.sheepLeft < 1);
    }

    /// <summary>
    /// Counts the frames where the banner's presence changed from the frame before; shown, hidden,
    /// shown counts 2.
    /// </summary>
    int Flickers(string banner) => Enumerable.Range(1, shown.Count - 1).Count(i => shown[i].Contains(banner) != shown[i - 1].Contains(banner));

    [Fact]
    public void PlayFadesOutAndLoadsTheGameASecondLater()
    {
        Load(0);
        One<NextScene>().ChangeScene();
        Assert.Equal("FadeOut", One<NextScene>().animator.trigger);
        // Just under a second in, the title is still on; the next 0.1 s crosses the load.
        Run(0.95f);
        Assert.Equal("scene 0", Scenes.Screen());
        Run(0.1f);
        Assert.StartsWith("scene 1", Scenes.Screen());
    }

    [Fact]
    public void ARoundStartsWithTheFlickeringClockThenTheObjectiveAndSheep()
    {
        Load(1);
        Run(3.05f);
        Assert.Contains("sound RoundWin", speaker.ToString());
        Assert.True(Flickers("| 9:00 pm |") >= 5);
        Assert.EndsWith("| Shoot 1 sheep to stay awake | bullets 3 | wave 1 | WWWWWWWWWW", Scenes.Screen());
        Assert.Single(Object.FindObjectsOfType<SheepMovement>());
        Run(1.5f);
        Assert.Equal(new[] { 3f, 3f }, Object.FindObjectsOfType<SheepMovement>().Select(s => s.speed));
    }

    [Fact]
    public void ASheepRunsMirroredToItsPointsAndIsMissedAtTheEnd()
    {
        Load(1);
        Run(5, () => Object.FindObjectsOfType<SheepMovement>().Length > 0);
        var sheep = One<SheepMovement>();
        var start = sheep.transform.position;
        Run(0.1f);
        // Expects localScale.x to be 1 when the midway point lies at or left of the start, and -1
        // otherwise.
        Assert.Equal(sheep.midWayPos.x <= start.x ? 1 : -1, sheep.transform.localScale.x);
        Assert.True(Vector3.Distance(sheep.transform.position, sheep.midWayPos) < Vector3.Distance(start, sheep.midWayPos));
        Run(10, () => Vector3.Distance(sheep.transform.position, sheep.midWayPos) <= 0.1f);
        var turn = sheep.transform.position;
        Run(0.1f);
        Assert.Equal(sheep.finalPos.x <= turn.x ? 1 : -1, sheep.transform.localScale.x);
        // A destroyed sheep compares equal to null, which ends the wait.
        Run(10, () => sheep == null);
        Assert.True(sheep == null);
        // The last space-separated word is the icon string.
        Assert.Contains("R", Scenes.Screen().Split(' ').Last());
        Assert.True(One<SpawnManager>().sheepLeft < 10);
    }

    [Fact]
    public void AShotSpendsABulletAndAHitSheepDiesAndIsNotMissedButAnEmptyGunHitsNothing()
    {
        Load(1);
        Run(5, () => Object.FindObjectsOfType<Enemy>().Length > 0);
        var sheep = One<Enemy>().transform;
        Click(sheep.position);
        Assert.Contains("sound GunShot", speaker.ToString());
        Assert.Contains("sound Hit", speaker.ToString());
        Assert.Equal("Death", sheep.GetComponent<Animator>().trigger);
        Assert.EndsWith("bullets 2 | wave 1 | GWWWWWWWWW", Scenes.Screen());
        var at = sheep.position;
        // The hit sheep must stay where it was for 1.9 s and be gone by 2.1 s.
        Run(1.9f);
        Assert.Equal(at, sheep.position);
        Run(0.2f);
        Assert.True(sheep == null);
        Assert.Equal(9, One<SpawnManager>().sheepLeft);

        // Two more shots spend the two remaining bullets, leaving the 0 asserted below.
        Click(new Vector3(-8, 4.9f, 0));
        Click(new Vector3(-8, 4.9f, 0));
        // Clears the captured output so that only the empty-gun click is checked.
        speaker.GetStringBuilder().Clear();
        Click(One<Enemy>().transform.position);
        Assert.Equal("", speaker.ToString());
        Assert.EndsWith("bullets 0 | wave 1 | GWWWWWWWWW", Scenes.Screen());
    }

    [Fact]
    public void TheGunLoadsABulletASecondUpToItsMaxAndSpaceReloadsOnlyAfterAShot()
    {
        Load(1);
        Run(1.01f);
        Assert.Equal(1, One<ClickToShoot>().bullets);
        Run(6);
        Assert.Equal(5, One<ClickToShoot>().bullets);
        Click(new Vector3(-8, 4.9f, 0));
        Run(2);
        Assert.Equal(4, One<ClickToShoot>().bullets);
        Input.down.Add(KeyCode.Space);
        Run(1.01f);
        Assert.Equal(5, One<ClickToShoot>().bullets);
    }

    [Fact]
    public void ARoundEndsInTheNextRoundPerfectAfterTenKillsOrInGameOverAndARestart()
    {
        Load(1);
        var spawn = One<SpawnManager>();
        PlayRound(10);
        var audio = AudioManager.instance;
        Run(5.3f);
        Assert.Contains(shown, l => l.Contains("| Perfect! |"));
        Assert.Contains(shown, l => l.Contains("| 10:00 pm |"));
        Assert.EndsWith("| Shoot 2 sheep to stay awake | bullets 5 | wave 2 | WWWWWWWWWW", Scenes.Screen());

        PlayRound(1);
        Run(3.2f);
        Assert.Contains("sound GameOver", speaker.ToString());
        Assert.True(Flickers("| Game Over |") >= 5);
        Run(3.1f);
        Assert.Contains(shown, l => l.Contains("| Nice Try! |"));
        // The restart rebuilt the scene, so the SpawnManager captured before the rounds is
        // destroyed, while the same AudioManager must be the only one left.
        Assert.True(spawn == null);
        Assert.Contains("wave 1 |", Scenes.Screen());
        Assert.Same(audio, Assert.Single(Object.FindObjectsOfType<AudioManager>()));
    }

    [Fact]
    public void AfterRoundTenTheWinMessagesEndInThanksForPlaying()
    {
        Load(1, 10);
        Run(11);
        Assert.Contains(shown, l => l.Contains("| You Win | You just deprived yourself of a basic human need |"));
        Assert.Contains(shown, l => l.Contains("| Great Job! | After all, who needs sleeping"));
        Run(60);
        Assert.Contains("| Thanks for playing! | Seriously get some sleep |", Scenes.Screen());
    }

    [Fact]
    public void TheCrossHairFollowsTheMouse()
    {
        Load(1);
        Input.mousePosition = new Vector3(400, 300, 0);
        Run(0.01f);
        // Pixel (400, 300) goes to world and back, and the result must round to the same pixels.
        var at = Camera.main.WorldToScreenPoint(One<CrossHair>().transform.position);
        Assert.Equal((400, 300), ((int)Math.Round(at.x), (int)Math.Round(at.y)));
    }

    [Theory]
    [InlineData(3, "12:00 pm", "Shoot 4 sheep")]
    [InlineData(4, "1:00 am", "Shoot 5 sheep")]
    [InlineData(9, "6:00 am", "Shoot ALL sheep")]
    public void TheClockAndTheObjectiveFollowTheWave(int wave, string clock, string objective)
    {
        Load(1, wave);
        Run(3.05f);
        Assert.Contains(shown, l => l.Contains($"| {clock} |"));
        Assert.Contains($"| {objective} to stay awake |", Scenes.Screen());
    }

    [Fact]
    public void NineKillsOfTenAreNoPerfectRound()
    {
        Load(1);
        PlayRound(9);
        Run(5.3f);
        Assert.DoesNotContain(shown, l => l.Contains("Perfect!"));
        Assert.Contains("wave 2 |", Scenes.Screen());
    }
}
