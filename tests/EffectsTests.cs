/*
 * Builds small scenes by hand to check the game's image effects and helper behaviours. Blur checks
 * read pixels back from textures and match the "Bluring texture" lines in Log. Threaded jobs are
 * polled until done. The fog, spin, enable, flatten and sea-follow checks compare transform values
 * and fields after a set number of frames.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;
using Xunit;

public class EffectsTests : GameTest
{
    /// <summary>The left half of a 16 x 8 sheet.</summary>
    static Sprite HalfWhite(string name)
    {
        var texture = new Texture2D(16, 8) { name = name };
        var pixels = new Color32[128];
        // Columns 0 to 3 of each 16-pixel row are white and the rest are black, so inside the 8 x
        // 8 sprite the white-to-black edge lies between columns 3 and 4.
        for (int i = 0; i < 128; i++)
            pixels[i] = i % 16 < 4 ? new Color32(255, 255, 255, 255) : new Color32(0, 0, 0, 255);
        texture.SetPixels32(pixels);
        return Sprite.Create(texture, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
    }

    static SpriteRenderer Drawn(string name, Transform parent, float z, Sprite sprite)
    {
        var r = Scenes.Make(name, parent, new Vector3(0, 0, z)).AddComponent<SpriteRenderer>();
        r.sprite = sprite;
        return r;
    }

    static void AssertBlurred(SpriteRenderer r)
    {
        // Pixel 4 is the first black pixel of row 0. It can only land strictly between black and
        // white if the blur mixed it with its neighbours, and a pivot x of 4 shows the sprite is
        // still 8 wide.
        Assert.InRange(r.sprite.texture.GetPixels32()[4].r, 1, 254);
        Assert.Equal(4, r.sprite.pivot.x);
    }

    [Fact]
    public void DepthBlur_BlursTargetsAndChildrenByDistanceFromFocus_OncePerTexture_AndTextureBlurBlursItself()
    {
        Host.Hold();
        var cam = Scenes.Make("Camera").AddComponent<TextureBlurCamera>();
        cam.FocusDistance = 10;
        cam.ForegroundIterations = cam.ForegroundRadius = 3;
        cam.BackgroundDistance = 30;
        cam.BackgroundIterations = 1;
        cam.BackgroundRadius = 5;
        // Near is at z 2.5. Focus sits 7.5 under it, at world z 10, which is the focus distance.
        // Far sits 10 under Focus, at z 20, short of BackgroundDistance 30.
        var near = Drawn("Near", null, 2.5f, HalfWhite("DepthNear"));
        var sharp = near.sprite;
        var focus = Drawn("Focus", near.transform, 7.5f, HalfWhite("DepthFocus"));
        var inFocus = focus.sprite;
        var far = Drawn("Far", focus.transform, 10, HalfWhite("DepthFar"));
        var twin = Drawn("Twin", null, 2.5f, sharp);
        near.gameObject.AddComponent<TextureBlurTarget>();
        twin.gameObject.AddComponent<TextureBlurTarget>();
        var self = Drawn("Self", null, 10, HalfWhite("DepthSelf"));
        self.gameObject.AddComponent<TextureBlur>();
        Host.Release();
        Run(1);

        // Twin shares Near's sprite, yet the line appears once and both end up with one texture,
        // so that texture is blurred only once.
        Assert.Single(Regex.Matches(Log, "Bluring texture DepthNear with 3 blurs at 3 radius"));
        Assert.Contains("Bluring texture DepthFar with 1 blurs at 3 radius", Log);
        Assert.Contains("Bluring texture DepthSelf with 1 blurs at 1 radius", Log);
        Assert.DoesNotContain("DepthFocus", Log);
        Assert.Same(inFocus, focus.sprite);
        Assert.Same(near.sprite.texture, twin.sprite.texture);
        // The original sprite's texture still has white at pixel 3, so the blur went into a new
        // texture.
        Assert.Equal(255, sharp.texture.GetPixels32()[3].r);
        AssertBlurred(near);
        AssertBlurred(far);
        AssertBlurred(self);
    }

    [Fact]
    public void FastBlur_RepeatsTheEdgeRowsOfATextureShorterThanItsRadius()
    {
        Color32 black = new Color32(0, 0, 0, 255), light = new Color32(250, 250, 250, 255);
        var pix = new[] { black, black, light, light };
        TextureBlur.fastblur(pix, 2, 2, 2);
        // The values fit a five-row average with the edge rows repeated. Row 0 sees black rows -2,
        // -1 and 0 plus light rows 1 and 2, so 2 x 250 / 5 = 100. Row 1 sees three light rows, so
        // 3 x 250 / 5 = 150.
        Assert.Equal(100, pix[0].r);
        Assert.Equal(150, pix[2].r);
    }

    [Fact]
    public void ThreadedBlur_PutsTheWorkersResultOnTheSprite_AndACachedOneOnAMaterial()
    {
        var sprite = Drawn("Threaded", null, 0, HalfWhite("ThreadedTex"));
        var source = sprite.sprite.texture;
        Finish(new ThreadedBlur(sprite.gameObject, 2, 1));
        AssertBlurred(sprite);

        var mesh = new GameObject("Mesh").AddComponent<Renderer>();
        mesh.material.mainTexture = source;
        Finish(new ThreadedBlur(mesh.gameObject, 2, 1));
        Assert.Same(sprite.sprite.texture, mesh.material.mainTexture);
        Assert.DoesNotContain("Bluring", Log);
    }

    static void Finish(ThreadedJob job)
    {
        // Polls until Update reports done, giving up after five seconds so a stuck worker fails
        // the asserts instead of hanging the run.
        var until = DateTime.Now.AddSeconds(5);
        while (!job.Update() && DateTime.Now < until)
            Thread.Sleep(1);
    }

    [Fact]
    public void FogRadius_SetsHeightDensityFromTheNearestMarkerInThePlane()
    {
        Host.Hold();
        var fog = Scenes.Make("Fog", null, new Vector3(0, 0, -10)).AddComponent<GlobalFog>();
        Marker(new Vector3(20, 0, 0), 1, 3);
        var nearest = Marker(new Vector3(4, 0, 0), 0.5f, 4.5f);
        Host.Release();
        Run(1);
        // The fog at x 0 is 4 from the near marker, halfway between inner 2 and outer 6, and 2.5
        // is halfway between 0.5 and 4.5. The z gap of 10 is left out.
        Assert.Equal(2.5f, fog.heightDensity, 3);
        Object.Destroy(nearest);
        Run(2);
        // With that marker gone, the one at x 20 is past its outer radius, and its minimum of 1 is
        // asserted.
        Assert.Equal(1, fog.heightDensity);
    }

    static GlobalFogRadius Marker(Vector3 position, float min, float max)
    {
        var m = Scenes.Make("Marker", null, position).AddComponent<GlobalFogRadius>();
        m.InnerRadius = 2;
        m.OuterRadius = 6;
        m.MinimumFogSetting = min;
        m.MaximumFogSetting = max;
        return m;
    }

    [Fact]
    public void AutoRotateAccelerate_SpinsEverFaster()
    {
        var spin = new GameObject("Prop").AddComponent<AutoRotateAccelerate>();
        spin.acceleration = 60;
        Run(60);
        // The numbers fit a start speed of 100 and 1/60 s frames: 60 frames add 60, and 129.5 =
        // (100 + 101 + ... + 159) / 60, so each frame turns at its speed before the speed is
        // raised.
        Assert.Equal(160, spin.rotationSpeed, 2);
        Assert.Equal(129.5f, spin.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void EnableOnStart_SwitchesItsObjectsOnInAwake()
    {
        Host.Hold();
        var off = new GameObject("Off");
        off.SetActive(false);
        new GameObject("Starter").AddComponent<EnableOnStart>().EnableThese = new[] { off };
        Host.Release();
        // No Run follows Release, so the object has to be on from Awake alone.
        Assert.True(off.activeSelf);
    }

    static Transform Flattened(Transform parent, bool local)
    {
        var t = Scenes.Make("Z", parent, new Vector3(1, 2, 5)).transform;
        Scenes.Make("Child", t, new Vector3(0, 0, 2));
        t.gameObject.AddComponent<ZToZero>().Local = local;
        return t;
    }

    [Fact]
    public void ZToZero_FlattensItsHierarchyLocallyOrInTheWorld()
    {
        Host.Hold();
        var parent = Scenes.Make("Parent", null, new Vector3(0, 0, 3)).transform;
        var local = Flattened(parent, true);
        var world = Flattened(parent, false);
        Host.Release();
        // Z starts at world z 8 (3 + 5) and its child at z 10. Local mode zeroes local z and
        // leaves both at the parent's z 3; world mode puts both at z 0.
        Assert.Equal(new Vector3(1, 2, 3), local.position);
        Assert.Equal(new Vector3(1, 2, 3), local.GetChild(0).position);
        Assert.Equal(new Vector3(1, 2, 0), world.position);
        Assert.Equal(new Vector3(1, 2, 0), world.GetChild(0).position);
    }

    [Fact]
    public void Seafollow_TakesTheCamerasXAndZ_KeepsItsHeight()
    {
        var cam = Scenes.Make("Main Camera", null, new Vector3(7, 3, -10));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var sea = Scenes.Make("Sea", null, new Vector3(0, -1, 0));
        sea.AddComponent<Seafollow>();
        Run(1);
        Assert.Equal(new Vector3(7, -1, -10), sea.transform.position);
    }
}
