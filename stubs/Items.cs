// Stand-in for the game server's API: items, recipes, skills and the few parts of the game's own
// tech tree that the mod names. Written from the mod's calls; the host reads what was registered.
namespace Eco.Gameplay.Items
{
    using System;
    using System.Collections.Generic;
    using Eco.Gameplay.Objects;

    public class Item
    {
        private static readonly Dictionary<Type, Item> items = new Dictionary<Type, Item>();

        public virtual string FriendlyName => GetType().Name;
        public virtual string Description => "";

        /// <summary>The one instance of each item type.</summary>
        public static T Get<T>() where T : Item, new()
        {
            if (!items.TryGetValue(typeof(T), out var item)) items[typeof(T)] = item = new T();
            return (T)item;
        }
    }

    public class WorldObjectItem<T> : Item where T : WorldObject, new()
    {
        /// <summary>The host's part of placing the item: a new T joins the world at the position.</summary>
        public T Place(Eco.Shared.Math.Vector3 position)
        {
            var worldObject = new T();
            worldObject.Place(position);
            return worldObject;
        }
    }

    public class CraftingElement
    {
        public Item Item;
        public Type Skill;
        public float Quantity = 1;
    }

    public class CraftingElement<T> : CraftingElement where T : Item, new()
    {
        public CraftingElement() { Item = Item.Get<T>(); }

        public CraftingElement(Type skill, float quantity) : this() { Skill = skill; Quantity = quantity; }
    }

    public class Recipe
    {
        public string Name;
        public CraftingElement[] Products, Ingredients;
        public Eco.Gameplay.DynamicValues.SkillModifiedValue CraftMinutes;

        public void Initialize(string name, Type recipeType) => Name = name;
    }
}

namespace Eco.Gameplay.Components
{
    using System;
    using System.Collections.Generic;
    using Eco.Gameplay.Items;

    public static class CraftingComponent
    {
        /// <summary>The recipes registered at each type of crafting table.</summary>
        public static readonly Dictionary<Type, List<Recipe>> Recipes = new Dictionary<Type, List<Recipe>>();

        public static void AddRecipe(Type tableType, Recipe recipe)
        {
            if (!Recipes.TryGetValue(tableType, out var recipes)) Recipes[tableType] = recipes = new List<Recipe>();
            recipes.Add(recipe);
        }
    }
}

namespace Eco.Gameplay.Systems.TextLinks
{
    public static class TextLinkExtensions
    {
        /// <summary>
        /// Returns the bare friendly name, whereas the game's UILink returns link markup for the
        /// item.
        /// </summary>
        public static string UILink(this Eco.Gameplay.Items.Item item) => item.FriendlyName;
    }
}

namespace Eco.Gameplay.Skills
{
    using System;

    public class Skill { }

    public class RequiresSkillAttribute(Type skill, int level) : Attribute
    {
        public Type Skill => skill;
        public int Level => level;
    }
}

namespace Eco.Gameplay.DynamicValues
{
    using System;
    using System.Collections.Generic;

    public class ModificationStrategy { }

    public record SkillModifiedValue(float BaseValue, ModificationStrategy Strategy, Type Skill, string Benefit);

    public static class SkillModifiedValueManager
    {
        public static readonly List<(Type, string, SkillModifiedValue)> ObjectBenefits = new List<(Type, string, SkillModifiedValue)>();
        public static readonly List<(string, SkillModifiedValue)> SkillBenefits = new List<(string, SkillModifiedValue)>();

        public static void AddBenefitForObject(Type type, string link, SkillModifiedValue value) => ObjectBenefits.Add((type, link, value));
        public static void AddSkillBenefit(string link, SkillModifiedValue value) => SkillBenefits.Add((link, value));
    }
}

namespace Eco.Mods.TechTree
{
    using Eco.Gameplay.Skills;

    public class SteelItem : Eco.Gameplay.Items.Item { }
    public class CircuitItem : Eco.Gameplay.Items.Item { }
    public class FactoryObject : Eco.Gameplay.Objects.WorldObject { }
    public class ElectronicEngineeringSkill : Skill { }
    public class ElectronicEngineeringEfficiencySkill : Skill { }

    public class ElectronicEngineeringSpeedSkill : Skill
    {
        public static Eco.Gameplay.DynamicValues.ModificationStrategy MultiplicativeStrategy { get; } = new Eco.Gameplay.DynamicValues.ModificationStrategy();
    }
}
