// Stand-in for the game server's API: the world, its objects and their components, the players
// in it, and its clock. Written from the mod's calls; the host (example/, the tests) drives it.
namespace Eco.Shared.Math
{
    public record struct Vector3(float X, float Y, float Z)
    {
        public static float Distance(Vector3 a, Vector3 b) =>
            System.MathF.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y) + (a.Z - b.Z) * (a.Z - b.Z));
    }

    public record struct Vector3i(int X, int Y, int Z);
}

namespace Eco.Shared.Networking
{
    using System.Collections.Generic;
    using System.Linq;

    public static class NetObjectManager
    {
        public static readonly List<object> Objects = new List<object>();

        public static IEnumerable<T> GetObjectsOfType<T>() => Objects.OfType<T>();
    }
}

namespace Eco.Gameplay.Occupancy
{
    public record BlockOccupancy(Eco.Shared.Math.Vector3i Offset);
}

namespace Eco.Gameplay.Objects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Eco.Gameplay.Interactions;
    using Eco.Gameplay.Occupancy;
    using Eco.Shared.Math;
    using Eco.Shared.Networking;

    public class WorldObject
    {
        public static readonly Dictionary<Type, List<BlockOccupancy>> Occupancies = new Dictionary<Type, List<BlockOccupancy>>();

        public readonly Dictionary<string, bool> AnimatedStates = new Dictionary<string, bool>();
        private readonly List<object> components = new List<object>();

        public Vector3 Position { get; private set; }
        public virtual string FriendlyName => GetType().Name;

        public static void AddOccupancy<T>(List<BlockOccupancy> occupancy) where T : WorldObject => Occupancies[typeof(T)] = occupancy;

        public void Place(Vector3 position)
        {
            Position = position;
            NetObjectManager.Objects.Add(this);
            Initialize();
        }

        public T AddComponent<T>(T component)
        {
            components.Add(component);
            return component;
        }

        public bool HasComponent<T>() => components.OfType<T>().Any();
        public T GetComponent<T>() => components.OfType<T>().First();
        public void SetAnimatedState(string name, bool value) => AnimatedStates[name] = value;

        protected virtual void Initialize() { }
        public virtual void Tick() { }
        public virtual InteractResult OnActLeft(InteractionContext context) => InteractResult.NoOp;
        public virtual InteractResult OnActRight(InteractionContext context) => InteractResult.NoOp;
        public virtual void Destroy() => NetObjectManager.Objects.Remove(this);
    }
}

namespace Eco.Gameplay.Components
{
    public class RequireComponentAttribute(System.Type component) : System.Attribute
    {
        public System.Type Component => component;
    }

    public class MinimapComponent { public string Category; }

    public class OnOffComponent { public bool On; }
}

namespace Eco.Gameplay.Components.Auth
{
    public class PropertyAuthComponent { }
}

namespace Eco.Gameplay.Players
{
    using System.Collections.Generic;
    using Eco.Shared.Services;

    public class Player
    {
        public string Name;
        public Eco.Shared.Math.Vector3 Position;

        /// <summary>
        /// Writes the text to standard output, prefixed with the player's name, and ignores the
        /// category; the game server instead shows the message to that player's client. The tests
        /// read these console lines.
        /// </summary>
        public void SendTemporaryMessage(string text, ChatCategory category) => System.Console.WriteLine($"[to {Name}] {text}");
    }

    public static class UserManager
    {
        public static readonly List<Player> OnlineUsers = new List<Player>();
    }
}

namespace Eco.Gameplay.Interactions
{
    public enum InteractResult { NoOp }

    public class InteractionContext { public Eco.Gameplay.Players.Player Player; }
}

namespace Eco.Shared.Services
{
    public enum ChatCategory { Debug }
}

namespace Eco.Shared.Localization
{
    public static class Localizer
    {
        /// <summary>
        /// Returns the text unchanged as a plain string, whereas the game's Localizer.Do returns a
        /// localized LocString.
        /// </summary>
        public static string Do(string text) => text;
    }
}

namespace Eco.Shared.Serialization
{
    public class SerializedAttribute : System.Attribute { }
}

namespace Eco.Core.Utils
{
    public static class Singleton<T> where T : new()
    {
        public static T Obj { get; } = new T();
    }
}

namespace Eco.Shared.Utils
{
    public static class TimeUtil
    {
        public static double SecondsToHours(double seconds) => seconds / 3600;
    }
}

namespace Eco.Simulation
{
    public class EcoSim { public EcoDef EcoDef { get; } = new EcoDef(); }

    public class EcoDef { public double TimeOfDayScale = 1; }
}

namespace Eco.Simulation.Time
{
    public static class WorldTime { public static double Seconds; }
}
