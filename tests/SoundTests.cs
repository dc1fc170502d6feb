/*
 * Builds an AudioManager by hand, outside any scene, and runs one frame so the engine's Awake and
 * Start calls reach it before Play. A known name must play within 5% of its set volume and pitch,
 * and an unknown name must only log. Tests run one at a time because they all share the static
 * engine and Console.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SoundTests
{
    [Fact]
    public void PlaysAKnownSoundInsideItsVarianceAndNothingForAnUnknownName()
    {
        Engine.Reset();
        var log = new StringWriter();
        Console.SetOut(log);
        var manager = new GameObject("AudioManager").AddComponent<AudioManager>();
        manager.sounds = new[] { new Sound { name = "Hit" }, new Sound { name = "GunShot", volume = .5f, pitch = 2 } };
        Engine.Frame(1 / 60f);

        AudioManager.instance.Play("GunShot");
        var shot = manager.sounds[1].source;
        Assert.True(shot.isPlaying);
        Assert.InRange(shot.volume, .5f * .95f, .5f * 1.05f);
        Assert.InRange(shot.pitch, 2 * .95f, 2 * 1.05f);

        AudioManager.instance.Play("Bang");
        Assert.Contains("Sound: Bang not found!", log.ToString());
        Assert.False(manager.sounds[0].source.isPlaying);
    }
}
