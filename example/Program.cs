// The start: does the game server's part for the mod, and no more: the recipe made at start-up,
// then one event a line from standard input (the README lists them).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Eco.Gameplay.Components;
using Eco.Gameplay.Interactions;
using Eco.Gameplay.Items;
using Eco.Gameplay.Objects;
using Eco.Gameplay.Players;
using Eco.Mods.TechTree;
using Eco.Shared.Math;
using Eco.Shared.Networking;
using Eco.Simulation.Time;

// Constructing the recipe is what registers it in CraftingComponent.Recipes, which the loop below
// reads. The instance itself is not kept.
new obvetec_SensorRecipe();
// Indexing by FactoryObject throws KeyNotFoundException if nothing was registered at that table.
// This happens before the event loop, outside its FormatException handler.
foreach (var recipe in CraftingComponent.Recipes[typeof(FactoryObject)])
{
    Console.WriteLine($"Factory recipe {recipe.Name}: {Elements(recipe.Ingredients)} make {Elements(recipe.Products)} in {recipe.CraftMinutes.BaseValue} craft minutes");
}

obvetec_SensorObject sensor = null;
var lights = new List<OnOffComponent>();
string line;
while ((line = Console.ReadLine()) != null)
{
    // RemoveEmptyEntries makes repeated spaces harmless. A blank line gives no words at all, so
    // FirstOrDefault yields null and the line falls to "unknown event".
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        switch (words.FirstOrDefault())
        {
            case "light":
                // Both components are added before Place, so the light already has its "Lights"
                // category and switch when it joins NetObjectManager.Objects, where the sensor
                // looks for lights.
                var light = new WorldObject();
                light.AddComponent(new MinimapComponent { Category = "Lights" });
                lights.Add(light.AddComponent(new OnOffComponent()));
                light.Place(Position(words, 1));
                break;
            case "place":
                // A second "place" only moves this reference to the new sensor. The earlier one
                // stays in NetObjectManager.Objects and is still ticked.
                sensor = Item.Get<obvetec_SensorItem>().Place(Position(words, 1));
                break;
            case "player":
                // Coordinates are parsed before the name is read, so "player Ann" with missing
                // numbers throws FormatException before words[1] is used or a player is added. For
                // "player Ann 1 2 3", the position is (1, 2, 3).
                var position = Position(words, 2);
                var player = UserManager.OnlineUsers.FirstOrDefault(user => user.Name == words[1]);
                if (player == null) UserManager.OnlineUsers.Add(player = new Player { Name = words[1] });
                player.Position = position;
                break;
            case "leave":
                // Online throws FormatException for a name that is not online, so it is reported
                // instead of being ignored.
                UserManager.OnlineUsers.Remove(Online(words));
                break;
            case "time":
                WorldTime.Seconds = Number(words, 1);
                break;
            case "left":
            case "right":
                // The player is looked up before the sensor check, so an unknown player is
                // reported even when no sensor exists.
                var context = new InteractionContext { Player = Online(words) };
                if (sensor == null) throw new FormatException("no sensor placed yet");
                _ = words[0] == "left" ? sensor.OnActLeft(context) : sensor.OnActRight(context);
                break;
            case "tick":
                // ToList takes a snapshot, because a Tick that places or destroys objects changes
                // NetObjectManager.Objects while it is being enumerated.
                foreach (var worldObject in NetObjectManager.GetObjectsOfType<WorldObject>().ToList()) worldObject.Tick();
                break;
            default:
                throw new FormatException("unknown event");
        }
    }
    catch (FormatException e)
    {
        Console.WriteLine($"Skipped '{line}': {e.Message}");
        continue;
    }
    var isOn = sensor == null ? "no sensor" : sensor.AnimatedStates["IsOn"] ? "on" : "off";
    Console.WriteLine($"IsOn: {isOn}; lights: {string.Join(" ", lights.Select(l => l.On ? "on" : "off"))}");
}

// For the sensor recipe this prints "4 SteelItem, 1 CircuitItem".
static string Elements(CraftingElement[] elements) => string.Join(", ", elements.Select(e => $"{e.Quantity} {e.Item.FriendlyName}"));

// A missing word or unparsable text throws with a 1-based position, so "time x" gives "word 2 is
// not a number". The invariant culture makes "7.5" parse the same in every locale.
static float Number(string[] words, int index) =>
    index < words.Length && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
        ? number : throw new FormatException($"word {index + 1} is not a number");

// Reads three consecutive words as X, Y and Z.
static Vector3 Position(string[] words, int index) => new Vector3(Number(words, index), Number(words, index + 1), Number(words, index + 2));

static Player Online(string[] words) =>
    UserManager.OnlineUsers.FirstOrDefault(user => user.Name == words.ElementAtOrDefault(1)) ?? throw new FormatException("no such player online");
