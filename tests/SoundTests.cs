/*
 * Tests bsSound against a generated WAV clip: loading by Resources path with or without a name,
 * lookup by name and by load order, and a Mute flag that reaches existing and later sounds alike.
 * The static constructor writes the clip once before any test, and Sound gives each test a fresh
 * bsSound under the scene root. One test instead builds AudioSource children by hand and checks
 * that a bsSoundScript lists what it holds.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>F20 bsSound: load sounds from Resources, get them by name or index, mute.</summary>
public class SoundTests
{
    static readonly string Res = Play.ResourceFolder;

    /// <summary>Resources "SoundTests/beep": one second of silence, 8 kHz 16-bit mono.</summary>
    static SoundTests()
    {
        Directory.CreateDirectory(Path.Combine(Res, "SoundTests"));
        // One second of 16-bit samples: 8000 samples * 2 bytes = 16000 bytes.
        const int rate = 8000, bytes = rate * 2;
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Res, "SoundTests/beep.wav"))))
        {
            // Standard PCM WAV header: the RIFF size counts the 36 header bytes after it plus the
            // samples; the 16-byte fmt chunk gives format 1, one channel, the rate, rate * 2 bytes
            // a second, block align 2 and 16 bits a sample.
            w.Write("RIFF".ToCharArray()); w.Write(36 + bytes); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
            // The sample bytes are all zero, so the clip is silent.
            w.Write("data".ToCharArray()); w.Write(bytes); w.Write(new byte[bytes]);
        }
    }

    static bsSound Sound()
    {
        bsSound sound = new bsSound();
        sound.CreateSoundObject(bsWindow.root);
        return sound;
    }

    [Fact]
    public void SoundsLoadByPathAndAreFoundByNameIndexAndMuted()
    {
        Play.Scene("Framework");
        bsSound sound = Sound();
        // Without a name the sound is stored as beep, the last part of its path, which
        // GetSound("beep") below relies on.
        Assert.True(sound.LoadSound("SoundTests/beep"));
        Assert.True(sound.LoadSound("SoundTests/beep", "jingle"));
        Assert.False(sound.LoadSound("SoundTests/nothing"));           // a path with no sound loads nothing
        Assert.False(sound.LoadSound("SoundTests/nothing", "se"));
        // Failed loads add nothing, so two sounds count and index 1 is the second loaded, jingle.
        Assert.Equal(2, sound.SoundCount);
        AudioSource beep = sound.GetSound("beep");
        Assert.Equal(1f, beep.clip.length, 3);
        Assert.Same(sound.GetSound("jingle"), sound.GetSound(1));
        Assert.Null(sound.GetSound("none"));

        beep.Play();
        // The one-second clip is still playing 15 frames in and has ended 20 frames later.
        Assert.True(Player.Frames(15));
        Assert.True(beep.isPlaying);
        Assert.True(Player.Frames(20));
        Assert.False(beep.isPlaying);

        sound.Mute = true;
        Assert.True(beep.mute && sound.GetSound("jingle").mute);
        // Mute set before a load still reaches the new sound, and clearing it unmutes that one, at
        // index 2.
        sound.LoadSound("SoundTests/beep", "later");
        Assert.True(sound.GetSound("later").mute);
        sound.Mute = false;
        Assert.False(sound.GetSound(2).mute);
        Play.NoErrors();
    }

    /// <summary>The sounds an object holds when it wakes are its list (as scenes set them up).</summary>
    [Fact]
    public void SoundObjectListsTheSourcesItHolds()
    {
        Play.Scene("Framework");
        GameObject holder = bsWindow.CreateGameObject(bsWindow.root, "Sound");
        // The children are made before bsSoundScript is added so they are already there when it
        // wakes; bsSound then reads them through its gameObject.
        bsWindow.CreateGameObject(holder, "bgm").AddComponent<AudioSource>();
        bsWindow.CreateGameObject(holder, "se").AddComponent<AudioSource>();
        holder.AddComponent<bsSoundScript>();
        bsSound sound = new bsSound();
        sound.gameObject = holder;
        Assert.Equal(2, sound.SoundCount);
        sound.Mute = true;
        Assert.True(sound.GetSound("se").mute);
        Play.NoErrors();
    }

    /// <summary>Loading again under a name replaces that sound.</summary>
    [Fact]
    public void LoadSoundReplacesByName()
    {
        Play.Scene("Framework");
        bsSound sound = Sound();
        sound.LoadSound("SoundTests/beep", "se");
        sound.LoadSound("SoundTests/beep", "se");
        // Loading under a name already held replaces that sound, so the count stays 1 and name and
        // index 0 give the same source.
        Assert.Equal(1, sound.SoundCount);
        Assert.Same(sound.GetSound("se"), sound.GetSound(0));
        Play.NoErrors();
    }
}
