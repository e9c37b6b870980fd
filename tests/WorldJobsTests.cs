/*
 * Steps the engine frame by frame and checks where the scene's moving parts are at given times:
 * background shapes, the fish, the object pool, particle and colour effects, camera and scene
 * animations, and two tween demos. Small helpers compare vectors and floats within a tolerance,
 * map Euler angles to −180..180, and find children by index or by a path of names. Most tests
 * start from Play.Start. The last test resets the engine and builds its own objects before
 * Engine.Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldJobsTests
{
    /// <summary>
    /// Passes when the distance between the two vectors is within the tolerance, 0.02 by default.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.02f)
    {
        Assert.True((expected - actual).magnitude <= tolerance, "expected " + expected + ", got " + actual);
    }

    private static void Near(float expected, float actual, float tolerance = 0.02f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    /// <summary>
    /// Maps 0–360 Euler angles to −180..180 so small turns on either side of zero compare directly:
    /// 355 becomes −5.
    /// </summary>
    private static float Angle(float degrees) => degrees > 180 ? degrees - 360 : degrees;

    private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

    private static List<Transform> Children(Component parent)
    {
        return Enumerable.Range(0, parent.transform.childCount).Select(parent.transform.GetChild).ToList();
    }

    /// <summary>
    /// Follows the names in order, one level per name. Single throws unless exactly one child at
    /// each level has that name.
    /// </summary>
    private static Transform Child(GameObject parent, params string[] path)
    {
        Transform t = parent.transform;
        foreach (string name in path)
            t = Enumerable.Range(0, t.childCount).Select(t.GetChild).Single(c => c.gameObject.name == name);
        return t;
    }

    [Fact]
    public void BackgroundShapes_EveryHalfSecondAPooledShapeCrossesTheViewChangingColourAndGoesBack()
    {
        GameScene scene = Play.Start();
        Queue<GameObject> pool = scene.ScriptHandler.ObjectPooler.poolDictionary["Shape"];
        List<GameObject> shapes = pool.ToList();
        var starts = new Dictionary<GameObject, (float time, Vector3 place, Color colour)>();
        var lasts = new Dictionary<GameObject, (Vector3 place, Color colour)>();
        var spawnTimes = new List<float>();
        int crossings = 0, recoloured = 0;
        // Shapes already active before the first frame are seeded with white so they are not
        // counted as new spawns. They also have no entry in starts, so their later deactivation is
        // not counted as a crossing.
        foreach (GameObject shape in shapes.Where(s => s.activeSelf))
            lasts[shape] = (shape.transform.position, Color.white);

        for (int frame = 0; frame < 300; frame++)
        {
            Engine.Step();
            foreach (GameObject shape in shapes)
            {
                Vector3 place = shape.transform.position;
                Color colour = shape.GetComponent<SpriteRenderer>().color;
                // A shape that is active now but absent from lasts was spawned this frame. A shape
                // present in lasts that is now inactive was returned this frame.
                if (shape.activeSelf && !lasts.ContainsKey(shape))
                {
                    spawnTimes.Add(Time.time);
                    starts[shape] = (Time.time, place, colour);
                }
                else if (!shape.activeSelf && lasts.ContainsKey(shape) && starts.TryGetValue(shape, out var start))
                {
                    crossings++;
                    // Each crossing should last about 2 s, start beyond one screen edge, end
                    // beyond the other and leave the shape at the origin. A colour change counts
                    // when the summed RGB difference between spawn and the last active frame
                    // exceeds 0.1.
                    Near(2f, Time.time - start.time);
                    float from = scene.ScreenPoint(start.place).y, to = scene.ScreenPoint(lasts[shape].place).y;
                    Assert.True((from > Screen.height && to < 0) || (from < 0 && to > Screen.height), "from " + from + " to " + to);
                    Assert.Equal(Vector3.zero, place);
                    Color end = lasts[shape].colour;
                    if (Math.Abs(end.r - start.colour.r) + Math.Abs(end.g - start.colour.g) + Math.Abs(end.b - start.colour.b) > 0.1f)
                        recoloured++;
                }
                // Updating lasts after the checks makes each spawn and return be seen exactly
                // once, because the next frame compares against this one.
                if (shape.activeSelf)
                    lasts[shape] = (place, colour);
                else
                    lasts.Remove(shape);
            }
        }

        // With a spawn every 0.5 s, at least 11 are expected over the 300 frames, each gap within
        // 0.03 s of 0.5.
        Assert.True(spawnTimes.Count >= 11, "spawned " + spawnTimes.Count);
        for (int i = 1; i < spawnTimes.Count; i++)
            Near(0.5f, spawnTimes[i] - spawnTimes[i - 1], 0.03f);
        Assert.True(crossings >= 7, "crossed " + crossings);
        Assert.True(recoloured > 0);
    }

    [Fact]
    public void Fish_TurnsThenSwimsToPointsInsideItsBoxAgainAndAgain_WigglingItsTail()
    {
        GameScene scene = Play.Start();
        Transform fish = scene.Fish.mainObject;
        // The fish's allowed box is the range of the local x and z positions of the go points.
        float minX = scene.Fish.go.Min(b => b.localPosition.x), maxX = scene.Fish.go.Max(b => b.localPosition.x);
        float minZ = scene.Fish.go.Min(b => b.localPosition.z), maxZ = scene.Fish.go.Max(b => b.localPosition.z);
        Vector3 last = fish.localPosition;
        bool swimming = false;
        int swims = 0;
        float tailMin = 0, tailMax = 0;

        for (int frame = 0; frame < 5000; frame++)
        {
            Engine.Step();
            Vector3 place = fish.localPosition, step = place - last;
            Assert.InRange(place.x, minX, maxX);
            Assert.InRange(place.z, minZ, maxZ);
            bool moved = step.magnitude > 1e-5f;
            // A dot product above 0.99 between the unit step and −right keeps the heading within
            // about 8° of where the fish faces, so the fish must turn before it swims.
            if (moved)
                Assert.True(Dot(step.normalized, -fish.right) > 0.99f, "the fish swims without facing its way at " + Time.time);
            // A swim is counted on each frame where movement starts after a still frame.
            if (moved && !swimming)
                swims++;
            swimming = moved;
            last = place;
            // The tail angle must stay within ±5° and must come near both ends during the run.
            float tail = Angle(scene.Fish.fishCenterPoint.localEulerAngles.y);
            Assert.InRange(tail, -5.01f, 5.01f);
            tailMin = Math.Min(tailMin, tail);
            tailMax = Math.Max(tailMax, tail);
        }

        Assert.True(swims >= 4, "swam " + swims + " times in 100 s");
        Assert.True(tailMin < -4.9f && tailMax > 4.9f, "tail between " + tailMin + " and " + tailMax);
    }

    [Fact]
    public void ObjectPool_BuiltUpFront_PlacesDeactivatesOneOrAll_AndTheExitSlideGoesAwayAndBack()
    {
        GameScene scene = Play.Start();
        ObjectPooler pooler = scene.ScriptHandler.ObjectPooler;
        List<GameObject> pieces = pooler.poolDictionary["PlayerX"].ToList();
        // The PlayerX pool holds five distinct instances, all inactive and none of them the prefab
        // itself.
        Assert.Equal(5, pieces.Distinct().Count());
        Assert.All(pieces, p => Assert.False(p.activeSelf));
        Assert.DoesNotContain(scene.PieceXPrefab, pieces);

        GameObject a = pooler.SpawnFromPool("PlayerX", new Vector3(1, 2, 3), new Vector3(0, 90, 0));
        GameObject b = pooler.SpawnFromPool("PlayerX", new Vector3(-1, 0, 0), Vector3.zero);
        Assert.True(a.activeSelf && b.activeSelf);
        Near(new Vector3(1, 2, 3), a.transform.position, 1e-4f);
        Near(90f, a.transform.eulerAngles.y, 1e-3f);

        // Deactivating one piece leaves the other active; DeactiveAllObjectFromPool then turns off
        // every piece with that tag.
        pooler.DeactiveObjectFromPool(a);
        Assert.False(a.activeSelf);
        Assert.True(b.activeSelf);
        pooler.DeactiveAllObjectFromPool("PlayerX");
        Assert.All(pieces, p => Assert.False(p.activeSelf));

        // The exit slide carries the pooler's transform past x = −10 by 0.3 s and back to the
        // origin by 0.6 s.
        pooler.PlayExitAnimation();
        Engine.Run(0.3f);
        Assert.True(pooler.transform.position.x < -10, "at " + pooler.transform.position);
        Engine.Run(0.3f);
        Assert.Equal(Vector3.zero, pooler.transform.position);
    }

    [Fact]
    public void ObjectPool_HandsOutRoundRobin()
    {
        GameScene scene = Play.Start();
        ObjectPooler pooler = scene.ScriptHandler.ObjectPooler;
        // Six requests go to a pool of five with nothing returned in between. The first five are
        // different and the sixth is the first again, so spawning cycles through the queue whether
        // or not an object is still active.
        List<GameObject> handed = Enumerable.Range(0, 6).Select(_ => pooler.SpawnFromPool("PlayerO", Vector3.zero, Vector3.zero)).ToList();

        Assert.Equal(5, handed.Take(5).Distinct().Count());
        Assert.Same(handed[0], handed[5]);
    }

    [Fact]
    public void ObjectPool_RefusesAnUnknownTagWithAWarning()
    {
        GameScene scene = Play.Start();
        // handed starts out non-null, so the Null assertion proves that SpawnFromPool returned
        // null for the unknown tag.
        GameObject handed = scene.ScriptHandler.ObjectPooler.poolDictionary["PlayerX"].First();

        string printed = Play.Printed(() => handed = scene.ScriptHandler.ObjectPooler.SpawnFromPool("PlayerZ", Vector3.zero, Vector3.zero));

        Assert.Null(handed);
        Assert.Contains("[Warning] object of tag PlayerZ not in the pool list", printed);
    }

    [Fact]
    public void Effects_ParticlesBurstAndReset_TweenColorReturnsItsShape_TheArrowBouncesOnlyWhileShown()
    {
        GameScene scene = Play.Start(1);
        scene.Press("Play", "With AI", "Continue", "Toss");
        Assert.False(scene.ScriptHandler.UIManager.UICoinTossHandler.Tails); // seed 1: heads, the player's arrow is shown

        // Over 40 frames the arrow's x should swing between 160 and 165. After a move it is hidden
        // within 0.4 s and, 0.1 s later, back at 160.
        RectTransform arrow = (RectTransform)Child(scene.GamePanel, "Player1", "ArrowKey");
        float left = float.MaxValue, right = float.MinValue;
        for (int frame = 0; frame < 40; frame++)
        {
            Engine.Step();
            left = Math.Min(left, arrow.anchoredPosition.x);
            right = Math.Max(right, arrow.anchoredPosition.x);
        }
        Near(160f, left, 0.1f);
        Near(165f, right, 0.1f);
        Assert.True(scene.ClickSlot(5));
        Engine.Run(0.4f);
        Assert.False(arrow.gameObject.activeSelf);
        Engine.Run(0.1f);
        Assert.Equal(160f, arrow.anchoredPosition.x);

        List<Transform> sparks = Children(scene.CoinParticles);
        // The six rest points lie on a circle of radius 1.2 at 60° steps: 1.2·cos 60° = 0.6 and
        // 1.2·sin 60° ≈ 1.03923. At 0.18 s the sparks sit there at full size; by 0.48 s they are
        // back at the centre with zero scale.
        Vector3[] sparkRests = { new Vector3(1.2f, 0, 0), new Vector3(0.6f, 1.03923f, 0), new Vector3(-0.6f, 1.03923f, 0), new Vector3(-1.2f, 0, 0), new Vector3(-0.6f, -1.03923f, 0), new Vector3(0.6f, -1.03923f, 0) };
        scene.CoinParticles.StartCoinParticleEffect();
        Engine.Run(0.18f);
        for (int i = 0; i < sparks.Count; i++)
        {
            Near(1f, sparks[i].localScale.x);
            Near(sparkRests[i], sparks[i].localPosition);
        }
        Engine.Run(0.3f);
        Assert.All(sparks, s => Assert.Equal(0f, s.localScale.x));
        Assert.All(sparks, s => Assert.Equal(Vector3.zero, s.localPosition));

        List<Transform> drops = Children(scene.WaterParticles);
        scene.WaterParticles.StartWaterParticleEffect();
        Engine.Run(0.3f);
        for (int i = 0; i < drops.Count; i++)
        {
            Near(1f, drops[i].localScale.x);
            // The drops spread to x = i − 1 by 0.3 s. By 1.1 s each has drifted 0.72 further left
            // at zero scale, so drop 0 goes from −1 to −1.72.
            Near(new Vector3(i - 1, 0.3f, 0), drops[i].localPosition);
        }
        Engine.Run(0.8f);
        for (int i = 0; i < drops.Count; i++)
        {
            Assert.Equal(0f, drops[i].localScale.x);
            Near(new Vector3(i - 1.72f, 0.3f, 0), drops[i].localPosition, 1e-4f);
        }

        GameObject shape = scene.ScriptHandler.ObjectPooler.SpawnFromPool("Shape", Vector3.one, Vector3.zero);
        SpriteRenderer sprite = shape.GetComponent<SpriteRenderer>();
        TweenColor tweenColor = shape.GetComponent<TweenColor>();
        tweenColor.Init(scene.ScriptHandler);
        UnityEngine.Random.InitState(1); // picks two different colours
        tweenColor.EnableTween();
        Color from = sprite.color;
        // Colours are sampled at 1 s and 2.1 s. The middle sample must lie near the average of
        // start and end in every channel, so the tween runs about evenly over about 2 s. After
        // that the shape is inactive and back in its pool queue.
        Engine.Run(1f);
        Color middle = sprite.color;
        Engine.Run(1.1f);
        Color to = sprite.color;
        Assert.False(shape.activeSelf);
        Assert.Contains(shape, scene.ScriptHandler.ObjectPooler.poolDictionary["Shape"]);
        Assert.True(Math.Abs(to.r - from.r) + Math.Abs(to.g - from.g) + Math.Abs(to.b - from.b) > 0.1f);
        Near((from.r + to.r) / 2, middle.r, 0.05f);
        Near((from.g + to.g) / 2, middle.g, 0.05f);
        Near((from.b + to.b) / 2, middle.b, 0.05f);
    }

    [Fact]
    public void SceneAnimations_CameraViews_PlayButtonBoardSlideFlowersAndMaskGoOutAndIn()
    {
        GameScene scene = Play.Start();
        CameraHandler cameraHandler = scene.ScriptHandler.CameraHandler;
        // Each view is checked 0.8 s after it is requested. The camera moves and zooms but keeps
        // its rotation at (30, 45, 0).
        var views = new (ECameraPosition view, Vector3 place, float size)[]
        {
            (ECameraPosition.Game, new Vector3(-10, 5, -10), 3.7f),
            (ECameraPosition.Over, new Vector3(-10, 5, 0), 5f),
            (ECameraPosition.Menu, new Vector3(-30, 5, 10), 5f),
        };
        foreach (var v in views)
        {
            cameraHandler.ManageCameraPosition(v.view);
            Engine.Run(0.8f);
            Near(v.place, scene.Camera.transform.position);
            Near(v.size, scene.Camera.orthographicSize);
            Near(new Vector3(30, 45, 0), scene.Camera.transform.eulerAngles, 0.1f);
        }

        PlatformHandler platforms = scene.ScriptHandler.PlatformHandler;
        FlowerHandler flowers = scene.ScriptHandler.FlowerHandler;
        MaskHandler mask = scene.ScriptHandler.MaskHandler;
        // Flower sizes are recorded before the exit so the enter animation can be checked against
        // them.
        float[] flowerSizes = scene.Flowers.Select(f => f.transform.localScale.x).ToArray();
        Assert.Equal(new[] { 1f, 0.8f, 1.2f, 0.9f }, flowerSizes);
        Near(2.5f, scene.PlayPlatform.transform.localScale.x);
        Near(3f, scene.Mask.transform.localScale.x);

        platforms.OnExitAnimationPlayButton();
        flowers.OnExitAnimation();
        mask.OnExitAnimation();
        // At 0.3 s the board is off to the left and the reset platform is shown. By 1.6 s the
        // board is back at the origin, the reset platform is hidden, and the play button, flowers
        // and mask have shrunk to zero.
        platforms.PlayExitAnimation();
        Engine.Run(0.3f);
        Assert.True(scene.BoardRoot.transform.position.x < -10 && scene.ResetPlatform.activeSelf);
        Assert.True(scene.ResetPlatform.transform.position.x < 10);
        Engine.Run(1.3f);
        Assert.Equal(Vector3.zero, scene.BoardRoot.transform.position);
        Assert.False(scene.ResetPlatform.activeSelf);
        Assert.Equal(0f, scene.PlayPlatform.transform.localScale.x);
        Assert.All(scene.Flowers, f => Assert.Equal(Vector3.zero, f.transform.localScale));
        Assert.Equal(Vector3.zero, scene.Mask.transform.localScale);

        platforms.OnEnterAnimationPlayButton();
        flowers.OnEnterAnimation();
        mask.OnEnterAnimation();
        Engine.Run(1.1f);
        Near(2.5f, scene.PlayPlatform.transform.localScale.x);
        Near(new Vector3(3, 3, 3), scene.Mask.transform.localScale);
        for (int i = 0; i < flowerSizes.Length; i++)
            Near(Vector3.one * flowerSizes[i], scene.Flowers[i].transform.localScale);
    }

    [Fact]
    public void DOTweenDemos_CubesGoBackAndForthForever_TheSequenceRisesTurnsFlattensSlidesFourLoops()
    {
        // Everything is built from scratch: the engine is reset and the demo components get their
        // fields wired. Engine.Load and a 0.02 s run then start them.
        Engine.Reset();
        Transform cubeA = new GameObject("CubeA").transform, cubeB = new GameObject("CubeB").transform;
        Transform target = new GameObject("Target").transform;
        cubeB.position = new Vector3(1, 0, 0);
        Basics basics = new GameObject("Basics").AddComponent<Basics>();
        basics.cubeA = cubeA;
        basics.cubeB = cubeB;
        new GameObject("Sequences").AddComponent<Sequences>().target = target;
        Engine.Load();
        Engine.Run(0.02f);

        // At 2 s and 6 s the target is at (4, 2, 0), turned 135° and flattened to 0.2 high. At 4 s
        // and from 8 s on it is at rest, so its looping has ended by 8 s. The cubes are at (−2, 2,
        // 0) on the odd samples and at the origin on the even ones, and they are still moving at
        // 21 s.
        var expected = new (float time, Vector3 cube, Vector3 place, float turn, float height)[]
        {
            (1f, new Vector3(-2, 2, 0), new Vector3(3, 2, 0), 135f, 1f),
            (2f, Vector3.zero, new Vector3(4, 2, 0), 135f, 0.2f),
            (4f, Vector3.zero, Vector3.zero, 0f, 1f),
            (6f, Vector3.zero, new Vector3(4, 2, 0), 135f, 0.2f),
            (8f, Vector3.zero, Vector3.zero, 0f, 1f),
            (10f, Vector3.zero, Vector3.zero, 0f, 1f),
            (21f, new Vector3(-2, 2, 0), Vector3.zero, 0f, 1f),
        };
        float now = 0;
        foreach (var e in expected)
        {
            // Table times are absolute, so only the difference is run: going from 4 s to 6 s runs
            // 2 s.
            Engine.Run(e.time - now);
            now = e.time;
            Near(e.cube, cubeA.position);
            // CubeB must stay exactly 1 to the right of cubeA at every sample. The target's x is
            // left unchecked at 1 s.
            Near(e.cube + new Vector3(1, 0, 0), cubeB.position);
            Near(e.place.y, target.position.y);
            if (e.time != 1f)
                Near(e.place.x, target.position.x);
            Near(e.turn, Angle(target.eulerAngles.y), 0.1f);
            Near(e.height, target.localScale.y);
        }
    }
}
