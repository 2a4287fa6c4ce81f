/*
 * Calls item, tool and stat methods directly to cover branches the job tests skip: both orders of
 * item pairs, uses that fail, limits at zero, damage and fire timing, and chunk rounding. Use
 * returns whether the action happened; objects it destroys are checked after a frame.
 */
using System.Linq;
using Core;
using Objects;
using Objects.Big;
using Objects.Wearable;
using Player;
using StandIn;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on that a job test does not take.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void AToolBreaksAfterMaxHpUsesAndStoneRepairsItEitherWay()
    {
        Load(Constants.Game);
        Tool axe = Get<Tool>("Axe");
        Plant[] trees = { Spawn<Plant>("Tree", Base), Spawn<Plant>("Tree", Base + Vector2.up) };
        // Ten uses are spread five per tree (i / 5 picks tree 0, then tree 1), after which the
        // axe's sprite reads broken.
        for (int i = 0; i < 10; i++)
        {
            Assert.True(axe.Use(trees[i / 5]));
        }

        Assert.Equal("broken Axe", axe.GetComponent<SpriteRenderer>().sprite.name);
        Host.RunFrame();
        Plant third = Spawn<Plant>("Tree", Base + Right);
        // A broken axe fails on a tree but still succeeds on a bush.
        Assert.False(axe.Use(third));
        Assert.True(axe.Use(Spawn<Interactable>("Bush", Base - Vector2.up)));

        Stone stone = Spawn<Stone>("Stone", Base);
        // Stone repairs in either direction: the axe used on a Stone, or a Stone used on the
        // PickAxe. A Stone used on a tree fails, each used Stone is gone after the frame, and the
        // repaired axe works on a tree again.
        Assert.True(axe.Use(stone));
        Assert.Equal("axe", axe.GetComponent<SpriteRenderer>().sprite.name);
        Tool pickAxe = Get<Tool>("PickAxe");
        Stone other = Spawn<Stone>("Stone", Base);
        Assert.False(other.Use(third));
        Assert.True(other.Use(pickAxe));
        Host.RunFrame();
        Assert.False(stone);
        Assert.False(other);
        Assert.True(axe.Use(third));
    }

    [Fact]
    public void FoodCooksOnlyOnceAndCookedFoodFeedsMoreWhenEaten()
    {
        Load(Constants.Game);
        Place(Player, Base);
        Food food = Spawn<Food>("Food", Base);
        BonFire fire = Spawn<BonFire>("Bonfire", Base + Right);
        // Raw food can be used on a fire once, which cooks it; after that, CanInteract and Use
        // both refuse the same fire.
        Assert.True(food.CanInteract(fire));
        Assert.True(food.Use(fire));
        Assert.Equal("cooked food", food.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(food.CanInteract(fire));
        Assert.False(food.Use(fire));

        // Use with null eats the food: after 51 s of hunger, the cooked food brings satiety to
        // about 0.98, and the food is destroyed at the next frame.
        Host.Run(51f);
        Assert.True(food.Use(null));
        Near(0.98f, Get<Image>("Satiety").fillAmount, 0.011f);
        Host.RunFrame();
        Assert.False(food);
    }

    [Fact]
    public void WoodAndCoalMakeABonfireEitherWayFeedItAndWoodBridgesWater()
    {
        Load(Constants.Game);
        Coal coal = Spawn<Coal>("Coal", Base);
        Wood wood = Spawn<Wood>("Wood", Base + Right);
        // The pair makes a fire in either order, at the target's position: coal on wood gives Base
        // + Right, wood on coal gives Base + up.
        Assert.True(coal.Use(wood));
        Wood wood2 = Spawn<Wood>("Wood", Base);
        Coal coal2 = Spawn<Coal>("Coal", Base + Vector2.up);
        Assert.True(wood2.Use(coal2));
        Host.RunFrame();
        Assert.False(coal || wood || wood2 || coal2);
        Vector2[] fires = All("Bonfire(Clone)").Select(f => At(f)).ToArray();
        Assert.Equal(new[] { Base + Right, Base + Vector2.up }, fires);

        BonFire fire = All("Bonfire(Clone)")[0].GetComponent<BonFire>();
        Wood feed = Spawn<Wood>("Wood", Base);
        Coal feed2 = Spawn<Coal>("Coal", Base);
        // Wood and Coal each feed a fire, but Coal used on a Stone fails.
        Assert.True(feed.Use(fire));
        Assert.True(feed2.Use(fire));
        Assert.False(feed2.Use(Spawn<Interactable>("Stone", Base)));

        Water water = Find("Water(Clone)").GetComponent<Water>();
        // Wood on water builds a bridge: the water's collider turns off, a Bridge appears at its
        // spot, and the fire count stays at 2.
        Assert.True(Spawn<Wood>("Wood", Base).Use(water));
        Host.RunFrame();
        Assert.False(water.GetComponent<Collider2D>().enabled);
        Assert.Equal(At(water), At(Find("Bridge(Clone)")));
        Assert.Equal(2, All("Bonfire(Clone)").Length);
    }

    [Fact]
    public void ABonfireGoesOutAtZeroLightingTheChtonesItHeld()
    {
        Load(Constants.Game);
        Place(Player, Base);
        GameObject fire = Spawn("Bonfire", Base);
        // A Chtone 1 unit away stays unlit while the radius drops to 2 by 50 s; by 60 s the fire
        // is gone and the glow comes on.
        Chtone near = Spawn<Chtone>("Chtone", Base + Right);
        GameObject glow = Field<SpriteRenderer>(near, "lightSprite").gameObject;
        Host.Run(50f);
        Assert.Equal(2f, fire.GetComponent<BonFire>().activeRadius);
        Assert.False(glow.activeSelf);
        Host.Run(10f);
        Assert.False(fire);
        Assert.True(glow.activeSelf);
    }

    [Fact]
    public void NightsHurtEveryThreeSecondsOnlyAwayFromAFire()
    {
        // Without a first frame, day and evening are set to 4 s each, so night starts at 8 s and
        // lasts 40 s; at 13 s, standing beside the fire, no heart has been lost.
        Host.LoadScene(Constants.Game);
        DayNightManager cycle = Get<DayNightManager>("DayNightManager");
        cycle.dayTime = cycle.eveningTime = 4f;
        cycle.nightTime = 40f;
        Place(Player, Base);
        GameObject fire = Spawn("Bonfire", Base + Right);
        Host.Run(13f);
        Assert.True(DayNightManager.isNight);
        Assert.Equal(3, Hearts);

        // Five units from the fire, the first heart goes between 2.9 s and 3.2 s and the next one
        // 3 s later, while the fire remains.
        Place(Player, Base - new Vector2(4f, 0f));
        Host.Run(2.9f);
        Assert.Equal(3, Hearts);
        Host.Run(0.3f);
        Assert.Equal(2, Hearts);
        Host.Run(3f);
        Assert.Equal(1, Hearts);
        Assert.True(fire);
    }

    [Fact]
    public void HealthStopsAtZeroAndTheLevelEndsOnce()
    {
        Load(Constants.Game);
        int ends = 0;
        // Four losses on three hearts: health stays at 0, no heart is left, and OnEndLevel fires
        // once. The listener is removed before the frame because the event lives on in the shared
        // engine.
        UnityAction count = () => ends++;
        Events.OnEndLevel.AddListener(count);
        for (int i = 0; i < 4; i++)
        {
            PlayerStats.inst.ReduceHealth();
        }

        Events.OnEndLevel.RemoveListener(count);
        Host.RunFrame();
        Assert.Equal(1, ends);
        Assert.Equal(0, Hearts);
        Assert.Equal(0, Field<int>(PlayerStats.inst, "health"));
    }

    [Fact]
    public void CraftTakesTheFrameBeforeEscapeAndPausingClosesCraft()
    {
        Load(Constants.Game);
        // With C and Escape in one frame, C is handled first and opens craft without pausing; the
        // next Escape pauses and closes craft, and C then does nothing while paused.
        Host.Press(KeyCode.C, KeyCode.Escape);
        Assert.Contains("image CraftCanvas", Screen());
        Assert.Equal(1f, Time.timeScale);
        Host.Press(KeyCode.Escape);
        Assert.DoesNotContain("image CraftCanvas", Screen());
        Host.Press(KeyCode.C);
        Assert.DoesNotContain("image CraftCanvas", Screen());
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void ChunkCoordinatesRoundAwayFromZeroOnBothSides()
    {
        Load(Constants.Game);
        // With 20-unit chunks rounded away from zero, (-35,-15) maps to chunk (-40,-20), whose
        // ring reaches (-60,-40) but not (-60,-60); (35,5) maps to (40,20), reaching (60,20) but
        // not (80,0). Truncating toward zero would give (-20,0) instead, and its ring would not
        // include (-60,-40).
        Place(Player, new Vector2(-35f, -15f));
        Host.RunFrame();
        Place(Player, new Vector2(35f, 5f));
        Host.RunFrame();
        Vector2[] chunks = All("Chunk(Clone)").Select(c => At(c)).ToArray();
        Assert.Contains(new Vector2(-60f, -40f), chunks);
        Assert.DoesNotContain(new Vector2(-60f, -60f), chunks);
        Assert.Contains(new Vector2(60f, 20f), chunks);
        Assert.DoesNotContain(new Vector2(80f, 0f), chunks);
    }
}
