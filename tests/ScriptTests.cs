/*
 * Checks components that work alone, each on objects built in code and driven by Engine.Frame or
 * Engine.Frames. DrawnPosition captures the transform at render time, so the pixel-snap test can
 * compare the drawn position with the stored one. NewSoundManager builds a SoundManager with its
 * three players and a clip; it is called twice to show that a second copy removes itself.
 */
using System.Linq;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using Xunit;

/// <summary>
/// The scripts that stand alone, each on stand-in objects joined as the Game scene joins them.
/// </summary>
public class ScriptTests
{
    // Records where its object is drawn: its OnWillRenderObject runs after PixelSnap's.
    private class DrawnPosition : MonoBehaviour
    {
        public Vector3 drawn;

        void OnWillRenderObject()
        {
            drawn = transform.position;
        }
    }

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts on a reset engine.
    /// </summary>
    public ScriptTests()
    {
        Engine.Reset();
    }

    /// <summary>
    /// At 16 pixels per unit the grid step is 1/16 = 0.0625: 0.3 × 16 = 4.8 rounds to 5, giving
    /// 0.3125, and 0.7 × 16 = 11.2 rounds to 11, giving 0.6875. Without retro snap the sprite draws
    /// where it stands.
    /// </summary>
    [Theory]
    [InlineData(true, 0.3125f, 0.6875f)]
    [InlineData(false, 0.3f, 0.7f)]
    public void PixelSnapDrawsOnTheAssetPixelGridOnlyInRetroMode(bool retroSnap, float drawnX, float drawnY)
    {
        GameObject camera = new GameObject("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
        PixelPerfectCamera pixelPerfect = camera.AddComponent<PixelPerfectCamera>();
        pixelPerfect.retroSnap = retroSnap;
        pixelPerfect.assetsPixelsPerUnit = 16;
        GameObject sprite = new GameObject("Sprite");
        sprite.transform.position = new Vector3(0.3f, 0.7f, 0);
        sprite.AddComponent<SpriteRenderer>().sprite = new Sprite("robot") { pivot = new Vector2(8, 8), pixelsPerUnit = 16 };
        sprite.AddComponent<PixelSnap>();
        DrawnPosition drawnPosition = sprite.AddComponent<DrawnPosition>();

        Engine.Frame();

        Assert.Equal(drawnX, drawnPosition.drawn.x, 4);
        Assert.Equal(drawnY, drawnPosition.drawn.y, 4);
        // The stored position is back at 0.3, 0.7 after the frame, so the snap holds only while
        // drawing.
        Assert.Equal(0.3f, sprite.transform.position.x, 4);
        Assert.Equal(0.7f, sprite.transform.position.y, 4);
    }

    [Fact]
    public void ScrollerWrapsItsOffsetWithinTheTile()
    {
        GameObject background = new GameObject("Background");
        background.transform.position = new Vector3(0, 2, 0);
        Scroller scroller = background.AddComponent<Scroller>();
        scroller.scrollSpeed = 1;
        scroller.tileSizeZ = 1;

        Engine.Frames(90);

        // The expected 2.5 is the start height 2 plus an offset wrapped to 0.5 within the tile
        // size of 1.
        Assert.Equal(2.5f, background.transform.position.y, 3);
    }

    [Fact]
    public void FloatingTextFadesAndGoesAwayWhileTheGameIsPaused()
    {
        GameObject text = new GameObject("FloatingText");
        FloatingText floatingText = text.AddComponent<FloatingText>();
        floatingText.fadeTime = 1;
        floatingText.destroyTime = 2;
        TextMeshPro textMesh = text.AddComponent<TextMeshPro>();
        floatingText.SetText("+12");
        // Game time is stopped, so the text must still fade and be destroyed with timeScale at 0.
        Time.timeScale = 0;

        Engine.Frames(90);
        // After 90 frames the text is half faded, and its content is unchanged.
        Assert.Equal(0.5f, textMesh.color.a, 2);
        Assert.Equal("+12", textMesh.text);

        Engine.Frames(31);
        // By 121 frames in all the object is destroyed, and a destroyed object converts to false.
        Assert.False(text);
    }

    [Fact]
    public void BlurEffectPutsItsSixPartsWhereTheyAreGiven()
    {
        GameObject effect = new GameObject("Effect");
        effect.transform.position = new Vector3(1, 1, 0);
        // The parent is moved and turned, so children placed in its local space would fail the
        // world-space checks below.
        effect.transform.eulerAngles = new Vector3(0, 0, 30);
        string[] names = { "Torso", "Head", "Arm1", "Arm2", "Arm3", "Arm4" };
        Transform[] parts = names.Select(name => new GameObject(name).transform).ToArray();
        foreach (Transform part in parts)
        {
            part.parent = effect.transform;
        }
        BlurEffect blurEffect = effect.AddComponent<BlurEffect>();
        Vector3[] positions = Enumerable.Range(0, 6).Select(i => new Vector3(i, 2 * i, 0)).ToArray();
        Vector3[] rotations = Enumerable.Range(0, 6).Select(i => new Vector3(0, 0, 10 * i)).ToArray();
        Vector3[] scales = { new Vector3(1, 0.5f, 1), new Vector3(1, 0.25f, 1), new Vector3(1, 0, 1) };

        // Positions and rotations are matched in world space to the parts in name order; the
        // asserts expect the three scales on parts 0, 4 and 5 as local y scales.
        blurEffect.SetEffectTransformations(positions, rotations, scales);

        for (int i = 0; i < 6; i++)
        {
            Assert.Equal(positions[i].x, parts[i].position.x, 3);
            Assert.Equal(positions[i].y, parts[i].position.y, 3);
            Assert.Equal(rotations[i].z, parts[i].eulerAngles.z, 2);
        }
        Assert.Equal(0.5f, parts[0].localScale.y);
        Assert.Equal(0.25f, parts[4].localScale.y);
        Assert.Equal(0f, parts[5].localScale.y);
    }

    [Fact]
    public void Benchmark03SpawnsTextMeshProOrTextMeshObjects()
    {
        // This spawner keeps its default SpawnType and must yield 3 TextMeshPro objects; SpawnType
        // 1 below yields legacy TextMesh objects.
        new GameObject("Pro").AddComponent<Benchmark03>().NumberOfNPC = 3;
        Font font = new Font();
        Benchmark03 legacy = new GameObject("Legacy").AddComponent<Benchmark03>();
        legacy.SpawnType = 1;
        legacy.NumberOfNPC = 2;
        legacy.TheFont = font;

        Engine.Frame();

        TextMeshPro[] pros = Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(3, pros.Length);
        Assert.All(pros, pro => Assert.Equal(("@", 96f), (pro.text, pro.fontSize)));
        TextMesh[] meshes = Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(2, meshes.Length);
        // Each legacy mesh uses the given font, and its renderer uses that font's material.
        Assert.All(meshes, mesh => Assert.Equal(("@", font, font.material), (mesh.text, mesh.font, mesh.GetComponent<Renderer>().sharedMaterial)));
    }

    [Fact]
    public void SoundManagerKeepsTheFirstCopyAndMutesEffectsAlone()
    {
        SoundManager first = NewSoundManager();
        Engine.Frame();
        // The second copy is made after the first has run a frame, and it must destroy itself.
        SoundManager second = NewSoundManager();
        Engine.Frame();
        Assert.True(first);
        Assert.False(second);

        first.Mute(0, false);
        // With arguments 0 and false, the sound and loop players are muted and the music player is
        // not.
        Assert.Equal((true, true, false), (first.soundPlayer.mute, first.loopPlayer.mute, first.musicPlayer.mute));
        first.PlaySound(SoundType.WRONG);
        // A sound played while effects are muted records no event.
        Assert.DoesNotContain("sound: wrong", Engine.Events);
    }

    private static SoundManager NewSoundManager()
    {
        GameObject gameObject = new GameObject("SoundManager");
        // One object carries all three AudioSources, assigned as the music, sound and loop
        // players, plus a clip for the wrong sound.
        SoundManager soundManager = gameObject.AddComponent<SoundManager>();
        soundManager.musicPlayer = gameObject.AddComponent<AudioSource>();
        soundManager.soundPlayer = gameObject.AddComponent<AudioSource>();
        soundManager.loopPlayer = gameObject.AddComponent<AudioSource>();
        soundManager.wrong = new AudioClip("wrong");
        return soundManager;
    }
}
