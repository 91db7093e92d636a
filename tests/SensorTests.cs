/*
 * Exercises the light sensor mod against the stubbed server API. The constructor empties the
 * shared static world, sets the clock to noon and redirects the console, so each test starts from
 * the same state and can read the messages sent to players. Helpers build lights at given
 * distances, place a sensor at the origin, move the player Ann, and click the sensor. The tests
 * then check recipe registration, placing, mode cycling, tick switching, and the static daylight,
 * presence and switching helpers of both sensor classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Eco.Gameplay.Components;
using Eco.Gameplay.DynamicValues;
using Eco.Gameplay.Interactions;
using Eco.Gameplay.Items;
using Eco.Gameplay.Objects;
using Eco.Gameplay.Players;
using Eco.Gameplay.Skills;
using Eco.Mods.TechTree;
using Eco.Shared.Math;
using Eco.Shared.Networking;
using Eco.Simulation.Time;
using Xunit;

// The stand-in keeps the world in statics, so the tests run one at a time, each in an empty world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SensorTests
{
    // World seconds: the sensor reads 0 as 08:00.
    private const double Noon = 4 * 3600, Night = 12 * 3600;

    /// <summary>
    /// Collects every Console write once the constructor redirects output here.
    /// </summary>
    private readonly StringWriter messages = new StringWriter();
    private readonly Player ann = new Player { Name = "Ann" };
    /// <summary>
    /// Never placed, so it stays at (0, 0, 0) and serves as the reference point for the static
    /// helper tests.
    /// </summary>
    private readonly WorldObject origin = new WorldObject();

    public SensorTests()
    {
        // The benefit lists, the item cache and WorldObject.Occupancies are not reset here, so
        // they accumulate across tests.
        NetObjectManager.Objects.Clear();
        UserManager.OnlineUsers.Clear();
        CraftingComponent.Recipes.Clear();
        WorldTime.Seconds = Noon;
        Console.SetOut(messages);
    }

    /// <summary>
    /// The category defaults to "Lights"; passing another category builds an object that the sensor
    /// must skip.
    /// </summary>
    private static OnOffComponent Light(float x, string category = "Lights")
    {
        var light = new WorldObject();
        light.AddComponent(new MinimapComponent { Category = category });
        var onOff = light.AddComponent(new OnOffComponent());
        light.Place(new Vector3(x, 0, 0));
        return onOff;
    }

    /// <summary>
    /// The sensor sits at the origin, so a light at x is x away from it.
    /// </summary>
    private static obvetec_SensorObject Sensor() => Item.Get<obvetec_SensorItem>().Place(new Vector3(0, 0, 0));

    private void Near(float x)
    {
        ann.Position = new Vector3(x, 0, 0);
        // Ann is added only once, so repeated calls just move her.
        if (!UserManager.OnlineUsers.Contains(ann)) UserManager.OnlineUsers.Add(ann);
    }

    private void Click(WorldObject sensor, bool left, int times = 1)
    {
        var context = new InteractionContext { Player = ann };
        for (var i = 0; i < times; i++) _ = left ? sensor.OnActLeft(context) : sensor.OnActRight(context);
    }

    /// <summary>
    /// One entry per WriteLine.
    /// </summary>
    private string[] Messages() => messages.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

    [Fact]
    public void Craft_registers_the_recipe_at_the_factory_only()
    {
        var recipe = new obvetec_SensorRecipe();

        var table = Assert.Single(CraftingComponent.Recipes);
        Assert.Equal((typeof(FactoryObject), recipe), (table.Key, Assert.Single(table.Value)));
        // Each entry reads "name quantity skill"; the product has no skill, so its entry ends in a
        // space.
        Assert.Equal(new[] { "SteelItem 4 ElectronicEngineeringEfficiencySkill", "CircuitItem 1 ElectronicEngineeringEfficiencySkill", "Light Sensor 1 " },
            recipe.Ingredients.Concat(recipe.Products).Select(e => $"{e.Item.FriendlyName} {e.Quantity} {e.Skill?.Name}"));
        Assert.Equal("Sensor to switch lights when approching.", recipe.Products[0].Item.Description);
        Assert.Equal(new SkillModifiedValue(1, ElectronicEngineeringSpeedSkill.MultiplicativeStrategy, typeof(ElectronicEngineeringSpeedSkill), "craft time"), recipe.CraftMinutes);
        Assert.Contains((typeof(obvetec_SensorRecipe), "Light Sensor", recipe.CraftMinutes), SkillModifiedValueManager.ObjectBenefits);
        Assert.Contains(("Light Sensor", recipe.CraftMinutes), SkillModifiedValueManager.SkillBenefits);
        var requires = typeof(obvetec_SensorRecipe).GetCustomAttribute<RequiresSkillAttribute>();
        Assert.Equal((typeof(ElectronicEngineeringSkill), 4), (requires.Skill, requires.Level));
    }

    [Fact]
    public void Place_puts_a_one_block_sensor_in_the_world_that_turns_near_lights_off()
    {
        var near = Light(15);
        var far = Light(16);
        near.On = far.On = true;

        var sensor = Sensor();

        Assert.Contains(sensor, NetObjectManager.GetObjectsOfType<obvetec_SensorObject>());
        Assert.Single(WorldObject.Occupancies[typeof(obvetec_SensorObject)]);
        Assert.True(sensor.AnimatedStates["IsOn"]);
        // Placing switches off the light 15 away but leaves the one at 16 on.
        Assert.Equal((false, true), (near.On, far.On));
    }

    [Fact]
    public void Left_click_cycles_the_modes_and_tells_the_player()
    {
        var sensor = Sensor();

        // The sensor starts in mode 1, so three left clicks go 2, 3, then 0 (OFF), and the fourth
        // returns to 1.
        Click(sensor, left: true, times: 3);
        Assert.Equal((0, false), (sensor.SensorMode, sensor.AnimatedStates["IsOn"]));
        Click(sensor, left: true);

        Assert.Equal((1, true), (sensor.SensorMode, sensor.AnimatedStates["IsOn"]));
        // Keeps the text between "<b> " and " :" of each message.
        Assert.Equal(new[] { "Mode 2", "Mode 3", "OFF", "Mode 1" }, Messages().Select(m => m.Split("<b> ")[1].Split(" :")[0]));
    }

    [Fact]
    public void Right_click_drops_to_mode_0_and_toggles_the_lights()
    {
        var sensor = Sensor();
        var light = Light(5);

        // The first right click sets mode 0, clears IsOn and turns the light on; the second turns
        // it off.
        Click(sensor, left: false);
        Assert.Equal((0, false, true), (sensor.SensorMode, sensor.AnimatedStates["IsOn"], light.On));
        Click(sensor, left: false);

        Assert.False(light.On);
        Assert.Equal(new[] { "[to Ann] Daylight Mode and Proximity Sensor Deactivated !", "[to Ann] Lights turned ON !", "[to Ann] Lights turned OFF !" }, Messages());
    }

    [Theory]
    [InlineData(1, true, 20.5f, false)]
    [InlineData(1, false, 20f, false)]
    [InlineData(2, false, 20f, true)]
    [InlineData(2, true, null, false)]
    [InlineData(3, true, null, true)]
    [InlineData(3, false, 20f, false)]
    public void Tick_switches_the_lights_by_mode(int mode, bool night, float? playerAt, bool lit)
    {
        var sensor = Sensor();
        var light = Light(5);
        // Mode n is reached with n - 1 left clicks from mode 1. The first tick, at night with Ann
        // 20 away, must light the lamp in every mode, so the second tick shows what the changed
        // conditions switch off. The rows expect: mode 1 needs both night and Ann within 20 (not
        // 20.5), mode 2 needs only Ann, and mode 3 needs only night.
        Click(sensor, left: true, times: mode - 1);
        WorldTime.Seconds = Night;
        Near(20);
        sensor.Tick();
        Assert.True(light.On);

        WorldTime.Seconds = night ? Night : Noon;
        if (playerAt is float x) Near(x);
        else UserManager.OnlineUsers.Remove(ann);
        sensor.Tick();

        Assert.Equal(lit, light.On);
    }

    [Fact]
    public void Tick_switches_only_on_a_change_and_never_in_mode_0()
    {
        var sensor = Sensor();
        var light = Light(5);
        // In mode 0, a tick leaves alone the light that the right click turned on.
        Click(sensor, left: false);
        sensor.Tick();
        Assert.True(light.On);

        Click(sensor, left: true);
        WorldTime.Seconds = Night;
        Near(5);
        // Night with Ann 5 away would call for light, but with the light turned off by hand, the
        // tick leaves it off.
        light.On = false;
        sensor.Tick();
        Assert.False(light.On);
    }

    [Theory]
    [InlineData(7, 7, 18, false)]
    [InlineData(7.01, 7, 18, true)]
    [InlineData(18, 7, 18, false)]
    [InlineData(8.5, 9, 12, false)]
    public void IsDayLight_is_day_strictly_between_the_hours(double hours, int day, int night, bool daylight)
    {
        // Converts clock hours to world seconds from the 08:00 start, wrapping before 08:00; 7 h
        // gives (−3600 + 86400) % 86400 = 82800, and 8.5 h gives 1800.
        WorldTime.Seconds = ((hours - 8) * 3600 + 86400) % 86400;

        // The rows expect both bounds to count as night: exactly 7 and exactly 18 give false.
        Assert.Equal(daylight, origin.IsDayLight(day, night));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void IsAnyone_counts_online_players_up_to_the_range(bool proximitySensor)
    {
        // Both sensor classes expose the same static helper, and each row tests one of them.
        Func<WorldObject, int, bool> isAnyone = proximitySensor ? ProximitySensor.Sensor.IsAnyone : Eco.Mods.TechTree.Sensor.IsAnyone;

        Near(12);
        // Ann 12 away counts for range 12 but not 11, so the range is inclusive.
        Assert.Equal((true, false), (isAnyone(origin, 12), isAnyone(origin, 11)));
        UserManager.OnlineUsers.Remove(ann);
        Assert.False(isAnyone(origin, 12));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SwitchLight_switches_only_lights_with_an_on_off_component_in_range(bool proximitySensor)
    {
        Action<WorldObject, bool, int> switchLight = proximitySensor ? ProximitySensor.Sensor.SwitchLight : Eco.Mods.TechTree.Sensor.SwitchLight;
        // Only the light at 10 qualifies. The one at 10.5 is out of range, and the one at 1 has
        // the wrong category. The object at 2 has the Lights category but no OnOffComponent, and
        // the call must pass over it without failing.
        var lights = new[] { Light(10), Light(10.5f), Light(1, "Storage") };
        var switchless = new WorldObject();
        switchless.AddComponent(new MinimapComponent { Category = "Lights" });
        switchless.Place(new Vector3(2, 0, 0));

        switchLight(origin, true, 10);

        Assert.Equal(new[] { true, false, false }, lights.Select(l => l.On));
    }
}
