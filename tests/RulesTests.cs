/*
 * Unit checks of single gameplay components, each placed into a bare scene by hand instead of
 * loaded from a level. RushWorld gives every fixture the in-game UI controller in rushing state
 * with a gem multiplier of 1, so a star's gems equal the star bar's current multiplier. It also
 * supplies a hero whose frame loop is off and which only serves power-up flags. Each test drives
 * frames through Host.Step or Host.Run, then reads sliders, text and public fields, and usually
 * ends by checking that the host logged no errors.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public abstract class RushWorld : World
{
    // The in-game UI controller as a run has it, with what its Awake reads.
    protected static UIControllerUpgraded Ui(StarConverter converter = null)
    {
        // Each of the four source fields gets its own AudioSource on the manager's object, so none
        // of them is left null.
        var audio = Make<AudioManagerUpgraded>();
        foreach (string f in new[] { "MainAudioSource", "BackupAudioSource", "BullyAudioSource", "SplashVideoAudioSource" })
            Set(audio, f, audio.gameObject.AddComponent<AudioSource>());
        var ui = Make<UIControllerUpgraded>();
        Set(ui, "muteButtonImage", Make<Image>());
        Set(ui, "muteButtontext", Make<TextMeshProUGUI>());
        Set(ui, "gemsConvertedText", Make<TextMeshProUGUI>());
        // converter may be null; fixtures that don't look at the star bar pass nothing.
        Set(ui, "starConverter", converter);
        // Rushing on and a multiplier of 1 mean each star converts gems at exactly the bar's
        // multiplier, which the gem sums below rely on.
        ui.isRushing = true;
        ui.gemMultiplier = 1;
        return ui;
    }

    // The hero only supplies its power-up flags here; its own frame loop is off.
    protected static PlayerControllerUpgraded Player()
    {
        var p = Make<PlayerControllerUpgraded>();
        p.enabled = false;
        return p;
    }
}

public class StarConverterTests : RushWorld
{
    StarConverter sc;
    Slider gem, fill;
    TextMeshProUGUI text;
    UIControllerUpgraded ui;

    /// <summary>
    /// Tier sizes are 3, 6 and 8 stars, the gem slider tops out at 3, and every tier holds 0.5 s
    /// before draining; the converter is handed to the UI controller, whose pickup calls reach it.
    /// </summary>
    public StarConverterTests()
    {
        Scene(() =>
        {
            sc = Make<StarConverter>();
            gem = Make<Slider>("Gem"); gem.maxValue = 3;
            fill = Make<Slider>("Fill");
            text = Make<TextMeshProUGUI>("Multiplier");
            Set(sc, "gemSlider", gem); Set(sc, "fillSlider", fill); Set(sc, "multiplierText", text);
            Set(sc, "fillSize1", 3f); Set(sc, "fillSize2", 6f); Set(sc, "fillSize3", 8f);
            foreach (string f in new[] { "decrementHoldTime1", "decrementHoldTime2", "decrementHoldTime3" }) Set(sc, f, 0.5f);
            ui = Ui(sc);
        });
    }

    /// <summary>
    /// All n pickups happen within one frame, then one frame runs before anything is read.
    /// </summary>
    void Stars(int n) { for (int i = 0; i < n; i++) ui.StarCollected(); Host.Step(); }

    /// <summary>
    /// The text follows the gem slider: gem 0 shows an empty string and gem g shows (g+1)X, e.g.
    /// gem 2 shows "3X". Fill is compared to three decimal places, the rest exactly.
    /// </summary>
    void State(StarConverter.GEMBAR bar, float gemValue, float fillValue, string shown)
    {
        Assert.Equal(bar, sc.currentFillingBar);
        Assert.Equal(gemValue, gem.value);
        Assert.Equal(fillValue, fill.value, 3);
        Assert.Equal(shown, text.text);
    }

    /// <summary>
    /// At most 600 frames, so a condition that never comes true ends the loop and the following
    /// State check reports it.
    /// </summary>
    void StepUntil(Func<bool> done) { for (int i = 0; i < 600 && !done(); i++) Host.Step(); }

    [Fact]
    public void FillingEachTierRaisesTheMultiplierUpToFourAndGemsUseTheOldOne()
    {
        // Eleven mini stars give 11 × 0.25 = 2.75 of bar1's 3; they count toward the bar but add
        // nothing to gemsConverted, as the total below shows.
        for (int i = 0; i < 11; i++) ui.MiniStarCollected();
        Host.Step();
        State(StarConverter.GEMBAR.bar1, 0, 2.75f, ""); // whole numbers compared: 2.75 of 3 is not full
        // The twelfth mini star reaches 3: the bar moves to bar2 with fill reset to 0 and the gem
        // slider at 1.
        ui.MiniStarCollected(); Host.Step();
        State(StarConverter.GEMBAR.bar2, 1, 0, "2X");
        // 6 stars fill bar2's size 6; then 8 fill bar3's size 8, raising gem to its max 3 while
        // the bar stays bar3, since there is no fourth tier.
        Stars(6);
        State(StarConverter.GEMBAR.bar3, 2, 0, "3X");
        Stars(8);
        State(StarConverter.GEMBAR.bar3, 3, 0, "4X");
        Stars(8);
        // A bar3 filled at the top tier is not reset again; fill stays at 8.
        State(StarConverter.GEMBAR.bar3, 3, 8, "4X");
        // Each star pays the multiplier in force when collected, before the tier it completes: 6 ×
        // 2 + 8 × 3 + 8 × 4 = 68.
        Assert.Equal(6 * 2 + 8 * 3 + 8 * 4, ui.gemsConverted);

        // With rushing off the bar neither holds nor drains, so 3 s later the state is unchanged.
        ui.isRushing = false;
        Host.Run(3);
        State(StarConverter.GEMBAR.bar3, 3, 8, "4X");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AfterTheHoldTheBarDrainsDownTheTiersAndBar1ReArms()
    {
        // 3 stars complete bar1, 6 complete bar2, and 3 more leave bar3 at 3 of 8.
        Stars(3); Stars(6); Stars(3);
        State(StarConverter.GEMBAR.bar3, 2, 3, "3X");
        // At 0.4 s the 0.5 s hold has not run out, so nothing drained; by 0.7 s between 0.05 and
        // 0.3 has gone.
        Host.Run(0.4f);
        Assert.Equal(3, fill.value);
        Host.Run(0.3f);
        Assert.InRange(fill.value, 2.7f, 2.95f);

        // When bar3 empties the bar drops to bar2 with fill at half its size, 6 / 2 = 3, and the
        // gem slider still at 2.
        StepUntil(() => sc.currentFillingBar == StarConverter.GEMBAR.bar2);
        State(StarConverter.GEMBAR.bar2, 2, 3, "3X");
        // Dropping to bar1 sets fill to 3 / 2 = 1.5 and lowers the gem slider to 1, so the text
        // shows 2X.
        StepUntil(() => sc.currentFillingBar == StarConverter.GEMBAR.bar1);
        State(StarConverter.GEMBAR.bar1, 1, 1.5f, "2X");
        // Once bar1 drains the gem slider reaches 0 and the text clears.
        StepUntil(() => gem.value == 0);
        State(StarConverter.GEMBAR.bar1, 0, 0, "");
        // An empty bar1 stays put: two more seconds change nothing.
        Host.Run(2);
        State(StarConverter.GEMBAR.bar1, 0, 0, "");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DroppingIntoBar1FromAFreshBar2LeavesTheBaseMultiplier()
    {
        // Bar2 is entered with fill 0 and gem 1; the drop to bar1 lowers gem to 0, so the text is
        // empty, not 2X.
        Stars(3);
        State(StarConverter.GEMBAR.bar2, 1, 0, "2X");
        StepUntil(() => sc.currentFillingBar == StarConverter.GEMBAR.bar1);
        State(StarConverter.GEMBAR.bar1, 0, 1.5f, "");
    }

    [Fact]
    public void ALifeLostDropsToBar1AndTheBaseMultiplier()
    {
        // 3 stars reach bar2 at gem 1, and 2 more leave bar2 at fill 2.
        Stars(3); Stars(2);
        State(StarConverter.GEMBAR.bar2, 1, 2, "2X");
        // A hit resets straight to bar1 with fill and gem at 0 and the fill slider's max back to
        // bar1's 3, with no hold or drain.
        ui.PlayerGotHit();
        State(StarConverter.GEMBAR.bar1, 0, 0, "");
        Assert.Equal(3, fill.maxValue);
        ui.StarCollected();
        // 3 stars at 1X, 2 at 2X, then the post-hit star at 1X: 3 + 4 + 1 = 8.
        Assert.Equal(3 * 1 + 2 * 2 + 1, ui.gemsConverted);
        Assert.Empty(Host.Errors);
    }
}

public class RepeatorsTests : RushWorld
{
    Repeators rep;
    PlayerControllerUpgraded player;

    /// <summary>
    /// Points sit at (0,0), (2,0) and (2,2) in objects named 1 to 3, and one child rides them at
    /// speed 6. After the scene is built, setup runs align, then starting point, then the first
    /// next point: anticlockwise when that flag is set, otherwise clockwise, even when neither flag
    /// is set.
    /// </summary>
    void Build(bool clockWise, bool antiClockWise)
    {
        Scene(() =>
        {
            player = Player();
            Ui();
            rep = Make<Repeators>();
            rep.speed = 6;
            rep.clockWise = clockWise; rep.antiClockWise = antiClockWise;
            var points = new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(2, 2, 0) };
            rep.destinationGameObjectBag = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                rep.destinationGameObjectBag[i] = new GameObject((i + 1).ToString());
                rep.destinationGameObjectBag[i].transform.position = points[i];
            }
            rep.repeatorChildrenBag.Add(new RepeatorChildren { RepeatorChild = new GameObject("Child") });
        });
        rep.AllignRepeators();
        rep.FindStartingPoint();
        if (antiClockWise) rep.FindNextPosAntiClockwise(); else rep.FindNextPosClockwise();
    }

    /// <summary>
    /// Records the child's nextDestination at start and each time it changes, over seconds × 60
    /// frames, so [2, 3, 1] means it headed for point 2, then 3, then 1.
    /// </summary>
    List<int> Route(float seconds)
    {
        var route = new List<int> { rep.repeatorChildrenBag[0].nextDestination };
        for (int i = 0; i < (int)(seconds * 60); i++)
        {
            Host.Step();
            int next = rep.repeatorChildrenBag[0].nextDestination;
            if (next != route[route.Count - 1]) route.Add(next);
        }
        return route;
    }

    Vector3 ChildAt => rep.repeatorChildrenBag[0].RepeatorChild.transform.position;

    [Fact]
    public void ClockwiseAndAntiClockwiseWrapAroundThePoints()
    {
        Build(true, false);
        // Legs of 2, 2 and about 2.83 units at speed 6 take roughly 0.33 to 0.47 s each, so 2 s
        // yields at least five targets; after 3 the index wraps to 1.
        Assert.Equal(new[] { 2, 3, 1, 2, 3 }, Route(2).GetRange(0, 5));
        Build(false, true);
        // Anticlockwise starts at 3 and counts down, wrapping from 1 back to 3.
        Assert.Equal(new[] { 3, 2, 1, 3, 2 }, Route(2).GetRange(0, 5));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WithNoDirectionTheChildStopsAtItsNextPoint()
    {
        // With neither flag the first target, point 2, is never replaced and the child rests on
        // (2,0,0).
        Build(false, false);
        Assert.Equal(new[] { 2 }, Route(2));
        Assert.Equal(new Vector3(2, 0, 0), ChildAt);
    }

    [Fact]
    public void FreezeEasesToAStopAndThawRestoresTheSpeed()
    {
        Build(true, false);
        // Within 1 s of freezeOn the speed has eased to 0, and the child got only 0.1 to 0.4 along
        // the 2-unit first leg.
        player.freezeOn = true;
        Host.Run(1);
        Assert.Equal(0, rep.speed);
        Assert.InRange(ChildAt.x, 0.1f, 0.4f);
        // Speed is back to the full 6 within 0.1 s of thawing, and 0.2 s more carries the child
        // past x = 1.
        player.freezeOn = false;
        Host.Run(0.1f);
        Assert.Equal(6, rep.speed);
        Host.Run(0.2f);
        Assert.True(ChildAt.x > 1);
    }
}

public class TheKisserTests : RushWorld
{
    [Fact]
    public void OnAlignmentItPausesTheRotatorsForOneTripOutAndBack()
    {
        JustRotate rotor = null;
        TheKisser kisser = null;
        // The kisser is a child of a rotor turning at speed 60, with a target angle of 30 and a
        // travel length of 1.
        Scene(() =>
        {
            Player();
            Ui();
            rotor = Make<JustRotate>("Rotor");
            rotor.speed = 60;
            kisser = Make<TheKisser>("Kisser");
            kisser.transform.SetParent(rotor.transform);
            kisser.targetRot = new Vector3(0, 0, 30);
            kisser.travelLength = 1;
        });
        // At 60 per second the 30 target comes after about 30 frames; the loop stops on the first
        // frame the rotor's speed is no longer 60, that is, when the kisser paused it.
        for (int i = 0; i < 120 && rotor.speed == 60; i++) Host.Step();
        Assert.Equal(30, kisser.currAngle);

        float peak = 0;
        int trip = 0;
        // The loop keeps going until the kisser has been at least 0.5 out and is back within 0.01
        // of its parent; the peak must be about travelLength 1 and the trip must take 15 to 25
        // frames.
        for (; trip < 120 && (peak < 0.5f || kisser.transform.localPosition.magnitude > 0.01f); trip++)
        {
            Host.Step();
            peak = Math.Max(peak, kisser.transform.localPosition.magnitude);
        }
        Assert.InRange(peak, 1f, 1.2f);
        Assert.InRange(trip, 15, 25);
        // One frame after the return the rotor runs at 60 again, and a second later the angle is
        // past 40, so being aligned at 30 does not pause it again at once.
        Host.Step();
        Assert.Equal(60, rotor.speed);
        Host.Run(1);
        Assert.True(kisser.currAngle > 40);
        Assert.Empty(Host.Errors);
    }
}

public class GearBladeTests : RushWorld
{
    [Fact]
    public void AfterAFreezeTheMoveSpeedComesBackAsWellAsTheSpin()
    {
        PlayerControllerUpgraded player = null;
        GearBlade blade = null;
        Scene(() =>
        {
            player = Player();
            Ui();
            blade = Make<GearBlade>();
            blade.speed = 1;
            blade.moveTowardsSpeed = 5;
            blade.position = new Transform[4];
            for (int i = 0; i < 4; i++) blade.position[i] = new GameObject("Position" + (i + 1)).transform;
        });
        // Freeze zeroes moveTowardsSpeed within 0.5 s; after the thaw both the spin speed 1 and
        // the move speed 5 must be back.
        player.freezeOn = true;
        Host.Run(0.5f);
        Assert.Equal(0, blade.moveTowardsSpeed);
        player.freezeOn = false;
        Host.Run(0.5f);
        Assert.Equal(1, blade.speed);
        Assert.Equal(5, blade.moveTowardsSpeed);
    }

    // The blade's trigger handler draws its next marker on entering one, so a draw that gave back
    // the marker it stands in would leave it there for good.
    [Fact]
    public void ItKeepsPatrollingItsMarkersRoundAfterRound()
    {
        GearBlade blade = null;
        Scene(() =>
        {
            Player();
            Ui();
            // The blade's Rigidbody2D and collider let it raise trigger events. Each 0.2-unit
            // marker is a trigger tagged with its own name, Position1 to Position4, at (-1,-1),
            // (1,-1), (1,1) and (-1,1), the corners of a 2-unit square.
            blade = Make<GearBlade>("Blade", typeof(Rigidbody2D), typeof(BoxCollider2D));
            blade.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
            blade.moveTowardsSpeed = 10;
            blade.position = new Transform[4];
            for (int i = 0; i < 4; i++)
            {
                var marker = Make<BoxCollider2D>("Position" + (i + 1));
                marker.isTrigger = true;
                marker.size = new Vector2(0.2f, 0.2f);
                marker.tag = marker.name;
                marker.transform.position = new Vector3(i == 1 || i == 2 ? 1 : -1, i < 2 ? -1 : 1, 0);
                blade.position[i] = marker.transform;
            }
        });
        // After 60 s of patrol the blade must still move from one frame to the next.
        Host.Run(60);
        Vector3 at = blade.transform.position;
        Host.Step();
        Assert.NotEqual(at, blade.transform.position);
    }
}

public class StarFlightTests : RushWorld
{
    [Fact]
    public void AStarFliesOnUntilItReachesTheCornerNotWhenOneAxisLinesUp()
    {
        StarMovesToTarget star = null;
        Scene(() =>
        {
            PlayerControllerUpgraded player = Player();
            Ui();
            // The corner is straight above the star, so x lines up from the first frame while y is
            // 8 units off.
            player.starCornerPos = new GameObject("StarCorner");
            player.starCornerPos.transform.position = new Vector3(0, 5, 0);
            star = Make<StarMovesToTarget>("Star");
            star.transform.position = new Vector3(0, -3, 0);
        });
        // At 0.3 s the star is still flying; by 0.9 s it has reached the corner and switched
        // itself off.
        Host.Run(0.3f);
        Assert.True(star.gameObject.activeSelf);
        Host.Run(0.6f);
        Assert.False(star.gameObject.activeSelf);
    }
}

public class MonoSingletonTests : World
{
    [Fact]
    public void ADestroyedInstanceIsLookedUpAgain()
    {
        // The first read finds or creates an instance; after it is destroyed, the next read must
        // return the newly made TextManager.
        TextManager first = TextManager.Instance;
        UnityEngine.Object.Destroy(first.gameObject);
        TextManager second = Make<TextManager>();
        Assert.Same(second, TextManager.Instance);
    }
}
