/*
 * Plays each job through the game as a player would: load a scene, hold or press keys, aim the
 * pointer, advance time with Host.Run, then check positions, canvases, sprite names, fill amounts
 * and the sound and animation lines in Log. Unity objects compare as false once destroyed, which
 * the asserts on rocks, bushes and items rely on.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Core;
using Objects.Big;
using Objects.Wearable;
using Player;
using StandIn;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of ../shared/jobs.md, in its order.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void Job01_MenuHelpAndBackSwitchCanvasesAndStartKeepsTheFirstMusic()
    {
        Load(Constants.Menu);
        Program.Command("click", "Help");
        Assert.Contains("image HelpCanvas", Screen());
        Assert.DoesNotContain("image MenuCanvas", Screen());
        Program.Command("click", "Back");
        Assert.Contains("image MenuCanvas", Screen());
        // The Help and Back clicks each print one click sound line, hence exactly two.
        Assert.Equal(2, Regex.Matches(Log.ToString(), "sound: click").Count);

        // Starting the game must carry this same music object into the game scene rather than make
        // a second one.
        GameObject music = All("BackgroundMusic").Single();
        Program.Command("click", "Start");
        Host.RunFrame();
        Assert.Single(All("Map"));
        Assert.Same(music, All("BackgroundMusic").Single());
    }

    [Fact]
    public void Job02_ChunksAreIslandsAroundTheOriginAndWalkingOnSpawnsMore()
    {
        Load(Constants.Game);
        // The first frame builds a 3x3 block of chunks 20 units apart, centred on the origin.
        Vector2[] chunks = All("Chunk(Clone)").Select(c => At(c)).ToArray();
        Assert.Equal(9, chunks.Length);
        foreach (int x in new[] { -20, 0, 20 })
        {
            foreach (int y in new[] { -20, 0, 20 })
            {
                Assert.Contains(new Vector2(x, y), chunks);
            }
        }

        Vector2[] land = All("Land(Clone)").Select(t => At(t)).ToArray();
        GameObject[] water = All("Water(Clone)");
        // Each chunk holds 400 tiles, every one land or water, so nine chunks give 3600; the
        // origin must be land and (-10,-10) water, and some water uses an edge sprite.
        Assert.Equal(9 * 400, land.Length + water.Length);
        Assert.Contains(Vector2.zero, land);
        Assert.Contains(water, w => At(w) == new Vector2(-10f, -10f));
        Assert.Contains(water, w => w.GetComponent<SpriteRenderer>().sprite.name.StartsWith("water edge"));
        GameObject[] onLand = All("Tree(Clone)").Concat(All("Rock(Clone)")).Concat(All("Bush(Clone)")).ToArray();
        Assert.NotEmpty(onLand);
        // Trees, rocks and bushes stand only at the exact position of a land tile.
        Assert.All(onLand, o => Assert.Contains(At(o), land));

        // Walking to x = 25 must add a chunk at x = 40, beyond the first block.
        Place(Player, new Vector2(25f, 0f));
        Host.RunFrame();
        Assert.Contains(new Vector2(40f, 0f), All("Chunk(Clone)").Select(c => At(c)));
    }

    [Fact]
    public void Job03_AHolderTurnsOffOutOfViewAndCatchesUpWhenBack()
    {
        Load(Constants.Game);
        // The chunk at (20,0); its optimizer owns chunkHolder, the object that is switched on and
        // off.
        ChunkOptimizer east = All("Chunk(Clone)").Single(c => At(c) == new Vector2(20f, 0f)).GetComponent<ChunkOptimizer>();
        Place(Player, new Vector2(5f, 0f));
        Host.RunFrame();
        Place(Player, Vector2.zero);
        Host.RunFrame();
        // After a visit to (5,0), standing at the origin must leave the east holder switched off.
        Assert.False(east.chunkHolder.activeSelf);

        // While off, the chunk does not count: after 11 s its counter is still 0.
        Host.Run(11f);
        Chunk chunk = east.chunkHolder.GetComponent<Chunk>();
        Assert.Equal(0, Field<int>(chunk, "chtoneCounter"));
        // Advancing the shared counter by 2000 simulates a long absence; on return the chunk must
        // take over that value in one go.
        MapManager.inst.chtoneCounter += 2000;
        Place(Player, new Vector2(5f, 0f));
        Host.RunFrame();
        Assert.True(east.chunkHolder.activeSelf);
        Assert.Equal(MapManager.inst.chtoneCounter, Field<int>(chunk, "chtoneCounter"));
        // However many steps it catches up on, a tile gets one Chtone at most.
        Assert.All(All("Chtone(Clone)").GroupBy(c => c.transform.parent), tile => Assert.Single(tile));
    }

    [Fact]
    public void Job04_AChtoneLightsAfterTenSecondsAndTouchingItCostsAHeart()
    {
        Load(Constants.Game);
        Place(Player, Base);
        GameObject chtone = null;
        // Frames run until the first Chtone exists, capped at 3000 so the loop always ends.
        for (int frame = 0; frame < 3000 && chtone == null; frame++)
        {
            Host.RunFrame();
            chtone = All("Chtone(Clone)").FirstOrDefault();
        }

        // The glow is the Chtone's private lightSprite; it must be off at 9.9 s and on by 10.1 s.
        GameObject glow = Field<SpriteRenderer>(chtone.GetComponent<Chtone>(), "lightSprite").gameObject;
        Host.Run(9.9f);
        Assert.False(glow.activeSelf);
        Host.Run(0.2f);
        Assert.True(glow.activeSelf);

        // A 0.1 s touch followed by stepping away is expected to cost no heart, while standing on
        // the Chtone for 0.3 s must cost at least one.
        int hearts = Hearts;
        Place(Player, At(chtone));
        Host.Run(0.1f);
        Place(Player, Base);
        Host.Run(0.3f);
        Assert.Equal(hearts, Hearts);
        Place(Player, At(chtone));
        Host.Run(0.3f);
        Assert.True(Hearts < hearts);
    }

    [Fact]
    public void Job05_TheLightAndDayIconFollowTheFourPhases()
    {
        // LoadScene without the first frame, so all four phase lengths are set to 4 s before the
        // cycle starts counting.
        Host.LoadScene(Constants.Game);
        DayNightManager cycle = Get<DayNightManager>("DayNightManager");
        cycle.dayTime = cycle.eveningTime = cycle.nightTime = cycle.morningTime = 4f;
        Light2D light = Get<Light2D>("GlobalLight");
        Image icon = Get<Image>("DayIcon");
        Host.RunFrame();
        Assert.Equal(cycle.dayColor, light.color);
        Assert.Equal("day", icon.sprite.name);

        // Phases run day, evening, night, morning at 4 s each: 5 s falls in evening (4 to 8), 9 s
        // in night (8 to 12), 13 s in morning (12 to 16). The light is checked on one channel
        // within 0.01 of the phase colour.
        Host.Run(5f);
        Assert.Equal("evening", icon.sprite.name);
        Near(cycle.eveningColor.b, light.color.b, 0.01f);
        Host.Run(4f);
        Assert.Equal("night", icon.sprite.name);
        Assert.True(DayNightManager.isNight);
        Near(cycle.nightColor.r, light.color.r, 0.01f);
        Host.Run(4f);
        Assert.Equal("morning", icon.sprite.name);
        Assert.False(DayNightManager.isNight);
    }

    [Fact]
    public void Job06_TheAxesMoveTheWalkingPlayerUntilWaterStopsIt()
    {
        Load(Constants.Game);
        // Holding D and W together moves diagonally: after 0.5 s the player is about 1.5 units out
        // with x equal to y, and the step particles, step sound and walking flag are all on.
        Host.Hold(KeyCode.D);
        Host.Hold(KeyCode.W);
        Host.Run(0.5f);
        Near(1.5f, At(Player).magnitude);
        Near(At(Player).x, At(Player).y);
        Assert.True(Get<ParticleSystem>("Steps").isPlaying);
        Assert.Contains("sound: step", Log.ToString());
        Assert.Contains("IsWalking: True", Program.Command("inspect", "Player", "1"));

        // Holding A faces the player left by setting the scale's x to -1; once the key is
        // released, the step particles stop.
        Host.Release(KeyCode.D);
        Host.Release(KeyCode.W);
        Host.Hold(KeyCode.A);
        Host.Run(0.1f);
        Assert.Equal(-1f, Player.transform.localScale.x);
        Host.Release(KeyCode.A);
        Host.Run(0.1f);
        Assert.False(Get<ParticleSystem>("Steps").isPlaying);

        // Six seconds of the right arrow must leave the player between x = 4 and 9.2, held back by
        // water, and facing right again.
        Host.Hold(KeyCode.RightArrow);
        Host.Run(6f);
        Assert.InRange(At(Player).x, 4f, 9.2f);
        Assert.Equal(1f, Player.transform.localScale.x);
    }

    [Fact]
    public void Job07_SpacePicksTheNearestItemIntoTheHandAndThrowsIt()
    {
        Load(Constants.Game);
        // At the start the Axe is the item in reach; Space moves it onto the Hand, names it in the
        // label and plays the pick-up sound.
        GameObject axe = Find("Axe");
        Host.Press(KeyCode.Space);
        Host.RunFrame();
        Assert.Equal("Axe", Get<TextMeshProUGUI>("ItemLabel").text);
        Assert.Contains("sound: pick up", Log.ToString());
        Assert.Equal(At(Find("Hand")), At(axe));

        // Space while holding an item throws it: the item loses its parent, lands near x = -0.4,
        // and the label clears.
        Place(Player, new Vector2(-1f, 1f));
        Host.Press(KeyCode.Space);
        Host.RunFrame();
        Assert.Null(axe.transform.parent);
        Near(-0.4f, At(axe).x);
        Assert.Equal("", Get<TextMeshProUGUI>("ItemLabel").text);
    }

    [Fact]
    public void Job08_TheIndicatorShowsOverATargetTheHeldItemCanActOnOrABush()
    {
        Load(Constants.Game);
        // With nothing held, pointing at a tree shows no indicator.
        Place(Player, Base);
        GameObject tree = Spawn("Tree", Base + new Vector2(2.5f, 0.5f));
        GameObject bush = Spawn("Bush", Base + new Vector2(-1.5f, 1.5f));
        Point(tree);
        Assert.Empty(All("Indicator(Clone)"));

        // Space is pressed at the origin to pick up the starting item, then the player goes back
        // to Base; that item can act on the tree, so the indicator sits on the tree.
        Place(Player, Vector2.zero);
        Host.Press(KeyCode.Space);
        Place(Player, Base);
        Host.RunFrame();
        Assert.Equal(At(tree), At(Find("Indicator(Clone)")));
        // Three units further left, the tree is out of reach and the indicator goes, yet pointing
        // at the bush still shows it, since a bush needs no held item.
        Place(Player, Base + new Vector2(-3f, 0f));
        Host.RunFrame();
        Assert.Empty(All("Indicator(Clone)"));
        Point(bush);
        Assert.Equal(At(bush), At(Find("Indicator(Clone)")));
        // Clearing the pointer removes the indicator.
        Host.Pointer = null;
        Host.RunFrame();
        Assert.Empty(All("Indicator(Clone)"));
    }

    [Fact]
    public void Job09_FivePickAxeHitsBreakARockAndABushDropsFoodByHand()
    {
        Load(Constants.Game);
        // Standing on the PickAxe and pressing Space picks it up.
        Place(Player, At(Find("PickAxe")));
        Host.RunFrame();
        Host.Press(KeyCode.Space);
        Place(Player, Base);
        // Holding the mouse on the rock keeps hitting it: the rock still stands after 3.5 s, is
        // gone by 4.5 s, and has left a Stone at its own x.
        Rock rock = Spawn<Rock>("Rock", Base + new Vector2(1.5f, 0.5f));
        Point(rock);
        Host.Hold(KeyCode.Mouse0);
        Host.Run(3.5f);
        Assert.True(rock);
        Host.Run(1f);
        Host.Release(KeyCode.Mouse0);
        Assert.False(rock);
        Assert.Contains(All("Stone(Clone)"), s => At(s).x == Base.x + 1.5f);
        Assert.Contains("sound: rock breaks", Log.ToString());

        // Space throws the PickAxe, leaving the hand empty; a click on the bush then destroys it
        // and leaves Food at its x.
        Host.Press(KeyCode.Space);
        GameObject bush = Spawn("Bush", Base + new Vector2(-1.5f, 1.5f));
        Point(bush);
        Host.Run(1f);
        Host.Press(KeyCode.Mouse0);
        Host.RunFrame();
        Assert.False(bush);
        Assert.Contains(All("Food(Clone)"), f => At(f).x == Base.x - 1.5f);
    }

    [Fact]
    public void Job10_WoodUsedOnCoalMakesABonfireInItsPlace()
    {
        Load(Constants.Game);
        Place(Player, Base);
        // Job 15 shows a newly spawned item cannot be picked up after 1 s but can after 1.6 s, so
        // that much time passes before Space takes the Wood.
        GameObject wood = Spawn("Wood", Base + new Vector2(1f, 0f));
        GameObject coal = Spawn("Coal", Base + new Vector2(-0.5f, 1.5f));
        Host.Run(1.6f);
        Host.Press(KeyCode.Space);
        Assert.Equal("Wood", Get<PlayerPickup>("Player").PickedItem.Name);
        // Using the Wood on the Coal removes both and puts a Bonfire at the coal's spot.
        Point(coal);
        Host.Press(KeyCode.Mouse0);
        Host.RunFrame();
        Assert.False(wood);
        Assert.False(coal);
        Assert.Equal(Base.x - 0.5f, At(Find("Bonfire(Clone)")).x);

        // Food with only a bonfire out of reach targeted is eaten, not cooked.
        GameObject food = Spawn("Food", Base + new Vector2(1f, 0f));
        Host.Run(1.6f);
        Host.Press(KeyCode.Space);
        Point(Spawn("Bonfire", Base + new Vector2(5f, 0f)));
        Host.Press(KeyCode.Mouse0);
        Host.RunFrame();
        Assert.False(food);
    }

    [Fact]
    public void Job11_ABonfireKeepsChtonesUnlitShrinksAtTenAndFeedingRestoresIt()
    {
        Load(Constants.Game);
        Place(Player, Base);
        // The Chtone stands 3 units from the fire, inside a radius of 4 but outside a radius of 2,
        // so it is unlit at 12 s even though an unguarded Chtone lights at 10 s.
        GameObject fire = Spawn("Bonfire", Base + new Vector2(0.5f, 0.5f));
        Chtone chtone = Spawn<Chtone>("Chtone", Base + new Vector2(3.5f, 0.5f));
        GameObject glow = Field<SpriteRenderer>(chtone, "lightSprite").gameObject;
        Host.Run(12f);
        Assert.False(glow.activeSelf);

        // The radius is still 4 at 48.5 s and has dropped to 2 by 49.5 s, leaving the Chtone
        // outside it, so its glow comes on.
        Host.Run(36.5f);
        Assert.Equal(4f, fire.GetComponent<Light2D>().pointLightOuterRadius);
        Host.Run(1f);
        Assert.Equal(2f, fire.GetComponent<Light2D>().pointLightOuterRadius);
        Assert.True(glow.activeSelf);

        // Feeding Wood sets both the light radius and activeRadius back to 4, and a second later
        // the Chtone is dark again.
        Spawn("Wood", Base + new Vector2(-1f, 0f));
        Host.Run(1.6f);
        Host.Press(KeyCode.Space);
        Point(fire);
        Host.Press(KeyCode.Mouse0);
        Assert.Equal(4f, fire.GetComponent<Light2D>().pointLightOuterRadius);
        Assert.Equal(4f, fire.GetComponent<BonFire>().activeRadius);
        Host.Run(1f);
        Assert.False(glow.activeSelf);
    }

    [Fact]
    public void Job12_HungerEmptiesTheSatietyFillThenCostsHearts()
    {
        Load(Constants.Game);
        Place(Player, Base);
        // The satiety fill drains over time: it is between 0.15 and 0.2 at 80 s and empty by 100 s
        // with three hearts left; one heart is lost by 105 s, with the damage animation.
        Image fill = Get<Image>("Satiety");
        Host.Run(80f);
        Assert.InRange(fill.fillAmount, 0.15f, 0.2f);
        Assert.Contains("animation: Satiety", Log.ToString());
        Host.Run(20f);
        Assert.Equal(0f, fill.fillAmount);
        Assert.Equal(3, Hearts);
        Host.Run(5f);
        Assert.Equal(2, Hearts);
        Assert.Contains("animation: DamageCanvas", Log.ToString());
    }

    [Fact]
    public void Job13_EscapeAndTheButtonsPauseResumeRestartAndLeave()
    {
        Load(Constants.Game);
        // Escape pauses by setting the time scale to 0, showing PauseCanvas and muting the Map's
        // audio; a second Escape undoes all three.
        Host.Press(KeyCode.Escape);
        Host.RunFrame();
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("image PauseCanvas", Screen());
        Assert.True(Get<AudioSource>("Map").mute);
        Host.Press(KeyCode.Escape);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("image PauseCanvas", Screen());

        // C toggles the craft canvas on and off.
        Host.Press(KeyCode.C);
        Assert.Contains("image CraftCanvas", Screen());
        Host.Press(KeyCode.C);
        Assert.DoesNotContain("image CraftCanvas", Screen());

        // Restart reloads the game, so Map is a new object; both Restart and Menu, clicked while
        // paused, set the time scale back to 1.
        GameObject map = Find("Map");
        Program.Command("click", "Pause");
        Program.Command("click", "Restart");
        Host.RunFrame();
        Assert.NotSame(map, Find("Map"));
        Assert.Equal(1f, Time.timeScale);
        Program.Command("click", "Pause");
        Program.Command("click", "Menu");
        Assert.Single(All("MenuCanvasManager"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job14_TheEndCanvasShowsTheFurthestDistanceAndTheTime()
    {
        Load(Constants.Game);
        // (300,400) lies 500 units from the origin, and 61 s reads as "1 m 1 s"; three health
        // losses end the level.
        Place(Player, new Vector2(300f, 400f));
        Host.Run(61f);
        for (int i = 0; i < 3; i++)
        {
            PlayerStats.inst.ReduceHealth();
        }

        Assert.Equal("500 m", Get<TextMeshProUGUI>("Distance").text);
        Assert.Equal("1 m 1 s", Get<TextMeshProUGUI>("Time").text);
        Assert.Equal(0f, Time.timeScale);
        // Once the level has ended, time stays stopped and neither C nor Escape can open its
        // canvas over EndCanvas.
        Host.Press(KeyCode.C);
        Host.Press(KeyCode.Escape);
        Assert.DoesNotContain("image CraftCanvas", Screen());
        Assert.DoesNotContain("image PauseCanvas", Screen());
        Assert.Contains("image EndCanvas", Screen());
    }

    [Fact]
    public void Job15_LooseItemsBobLootWaitsHeartsPulseAndSpritesVary()
    {
        Load(Constants.Game);
        Host.Run(0.5f);
        // Three Heart animation lines are expected in the first 0.5 s, and the loose Axe's height
        // must take more than one value over ten frames.
        Assert.Equal(3, Regex.Matches(Log.ToString(), "animation: Heart").Count);
        GameObject axe = Find("Axe");
        Assert.True(Enumerable.Range(0, 10).Select(_ => Bob(axe)).Distinct().Count() > 1);

        Place(Player, Base);
        // A newly spawned Stone cannot be picked up after 1 s but can after 1.6 s; once held, its
        // height stays the same over ten frames.
        GameObject stone = Spawn("Stone", Base + new Vector2(1f, 0f));
        Host.Run(1f);
        Host.Press(KeyCode.Space);
        Assert.Null(stone.transform.parent);
        Host.Run(0.6f);
        Host.Press(KeyCode.Space);
        Assert.NotNull(stone.transform.parent);
        Assert.Single(Enumerable.Range(0, 10).Select(_ => Bob(stone)).Distinct());

        GameObject[] plants = All("Tree(Clone)").Concat(All("Rock(Clone)")).Concat(All("Bush(Clone)")).ToArray();
        // Plant sprite names are a word plus a variant from 1 to 3, and both flipX values occur
        // among the plants.
        Assert.All(plants, p => Assert.Matches(@"^\w+ [1-3]$", p.GetComponent<SpriteRenderer>().sprite.name));
        Assert.Equal(2, plants.Select(p => p.GetComponent<SpriteRenderer>().flipX).Distinct().Count());
    }

    /// <summary>
    /// Runs one frame, then reads the item's height, so repeated calls sample its bob frame by
    /// frame.
    /// </summary>
    private static float Bob(GameObject item)
    {
        Host.RunFrame();
        return At(item).y;
    }

    [Fact]
    public void Job16_SubmitNeedsAPlaceholderPickThenShowsBothValues()
    {
        Load("DropdownSample");
        // Submit without a choice in the placeholder dropdown reports an error; after choosing 1
        // and 2, both values are shown.
        Program.Command("click", "Submit");
        Assert.Equal("Error: Please make a selection", Get<TextMeshProUGUI>("Result").text);
        Program.Command("select", "Dropdown", "1");
        Program.Command("select", "DropdownWithPlaceholder", "2");
        Program.Command("click", "Submit");
        Assert.Equal("Selected values:\n1 - 2", Get<TextMeshProUGUI>("Result").text);
    }

    [Fact]
    public void Job17_TheDigitAndPhoneValidatorsTypeCharByChar()
    {
        // Input is typed one character at a time: the digit validator drops the letter and the
        // dash; the phone validator fits the first ten digits into its mask, skipping the x and
        // the extra digits, and leaves the caret at the end of the 14-character text.
        Assert.Equal("text: 123\ncaret: 3\n", Program.Command("validate", "digit", "1a2-3"));
        Assert.Equal("text: (888) 555-1234\ncaret: 14\n", Program.Command("validate", "phone", "888x5551234567"));
    }
}
