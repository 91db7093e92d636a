/*
 * Places a block that switches nearby lights by how close online players are, by the time of day,
 * or by hand, together with its item, crafting recipe and extension helpers. Left-click cycles a
 * mode that sets two flags, and right-click clears both flags and toggles the lights directly.
 * Each Tick turns the flags into a wanted light state. Only when that state differs from LightsOn
 * does it call SwitchLight, which sets On on matching light objects within 15 units.
 */
namespace Eco.Mods.TechTree
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Eco.Core.Serialization;
    using Eco.Core.Utils;
    using Eco.Gameplay.Blocks;
    using Eco.Gameplay.Components;
    using Eco.Gameplay.Components.Auth;
    using Eco.Gameplay.DynamicValues;
    using Eco.Gameplay.Housing;
    using Eco.Gameplay.Interactions;
    using Eco.Gameplay.Items;
    using Eco.Gameplay.Modules;
    using Eco.Gameplay.Minimap;
    using Eco.Gameplay.Objects;
    using Eco.Gameplay.Pipes.Gases;
    using Eco.Gameplay.Players;
    using Eco.Gameplay.Property;
    using Eco.Gameplay.Settlements;
    using Eco.Gameplay.Skills;
    using Eco.Gameplay.Systems.TextLinks;
    using Eco.Gameplay.Occupancy;
    using Eco.Gameplay.Systems.Tooltip;
    using Eco.Gameplay.Economy;
    using Eco.Shared;
    using Eco.Shared.Math;
    using Eco.Shared.Localization;
    using Eco.Shared.Serialization;
    using Eco.Shared.Services;
    using Eco.Shared.Utils;
    using Eco.Shared.View;
    using Eco.Shared.Items;
    using Eco.Shared.Networking;
    using Eco.World;
    using Eco.World.Blocks;
    using Eco.Simulation;
    using Eco.Simulation.Time;
    using Eco.Core.Items;
    using Eco.Gameplay.Components.Storage;

    [Serialized]
    [RequireComponent(typeof(PropertyAuthComponent))]
    public class obvetec_SensorObject : WorldObject
    {
        public override string FriendlyName { get { return "Light Sensor"; } }

        /// <summary>
        /// SensorMode encodes the flags: 0 both off, 1 both on, 2 proximity only, 3 daylight only.
        /// OnActLeft keeps all three in step, and OnActRight forces mode 0.
        /// </summary>
        [Serialized] public bool SensorOn = true;
        [Serialized] public bool DayLightOn = true;
        [Serialized] public int SensorMode = 1;

        /// <summary>
        /// Not serialized, so it is false after a reload, and Initialize then switches nearby
        /// lights off.
        /// </summary>
        private bool LightsOn;

        private const int SensorDistance = 20;
        private const int LightDistance = 15;

        /// <summary>
        /// Kept between ticks. When both flags are off no branch in Tick assigns it, but the mode 0
        /// check stops it being applied.
        /// </summary>
        private bool TurnOn;
                
        protected override void Initialize()
        {
            this.SetAnimatedState("IsOn", SensorOn || DayLightOn);
            this.SwitchLight(LightsOn, LightDistance);
        }

        static obvetec_SensorObject()
        {
            // One-block footprint at the object's own origin.
            WorldObject.AddOccupancy<obvetec_SensorObject>(new List<BlockOccupancy>(){
                new BlockOccupancy(new Vector3i(0, 0, 0)),
            });
        }
        
        public override InteractResult OnActLeft(InteractionContext context)
        {
            // Wraps after 3, for example mode 3 becomes 4, then 0, which turns both flags off.
            SensorMode++;
            if (SensorMode > 3) SensorMode = 0;
            switch (SensorMode)
            {                
                case 0:
                SensorOn = false;
                DayLightOn = false;
                context.Player.SendTemporaryMessage(Localizer.Do("<b> OFF :</b> Completely  Deactivated !"), ChatCategory.Debug);
                break;

                case 1:
                SensorOn = true;
                DayLightOn = true;
                context.Player.SendTemporaryMessage(Localizer.Do("<b> Mode 1 :</b> Daylight mode and Proximity Sensor Activated !"), ChatCategory.Debug);
                break;
                
                case 2:
                SensorOn = true;
                DayLightOn = false;
                context.Player.SendTemporaryMessage(Localizer.Do("<b> Mode 2 :</b> Proximity Sensor Only Activated !"), ChatCategory.Debug);
                break;

                case 3:
                SensorOn = false;
                DayLightOn = true;
                context.Player.SendTemporaryMessage(Localizer.Do("<b> Mode 3 :</b> Daylight Mode Only Activated !"), ChatCategory.Debug);
                break;
            }
            // The animated state shows whether any automatic mode is active, not whether the
            // lights are lit.
            this.SetAnimatedState("IsOn", SensorOn || DayLightOn);
            return InteractResult.NoOp;
        }
                
        public override InteractResult OnActRight(InteractionContext context)
        {
            // Any automatic mode is cleared first, so a right-click in mode 1 both stops sensing
            // and toggles the lights. Otherwise Tick would undo the manual switch.
            if (SensorOn || DayLightOn)
            {
                SensorOn = false;
                DayLightOn = false;
                SensorMode = 0;
                context.Player.SendTemporaryMessage(Localizer.Do("Daylight Mode and Proximity Sensor Deactivated !"), ChatCategory.Debug);
                this.SetAnimatedState("IsOn", false);
            }

            LightsOn = !LightsOn;

            if (LightsOn)
            {
                context.Player.SendTemporaryMessage(Localizer.Do("Lights turned ON !"), ChatCategory.Debug);
            }
            else
            {
                context.Player.SendTemporaryMessage(Localizer.Do("Lights turned OFF !"), ChatCategory.Debug);
            }

            this.SwitchLight(LightsOn, LightDistance);

            return InteractResult.NoOp;
        }

        /// <summary>
        /// With mode 1, a player 10 units away and hour 20, IsAnyone is true and IsDayLight is
        /// false, so TurnOn is true. If LightsOn was false, it becomes true and lights are switched
        /// on.
        /// </summary>
        public override void Tick()
        {
            base.Tick();

            if (SensorOn && DayLightOn)
            {
                TurnOn = this.IsAnyone(SensorDistance) && !this.IsDayLight();
            }
            else if (SensorOn && !DayLightOn)
            {
                TurnOn = this.IsAnyone(SensorDistance);
            }
            else if (!SensorOn && DayLightOn)
            {
                TurnOn = !this.IsDayLight();
            }

            // Mode 0 leaves manual control alone. The inequality means the full object scan in
            // SwitchLight runs only on a change, not every tick.
            if (SensorMode != 0 && LightsOn != TurnOn)
            {
                LightsOn = TurnOn;
                this.SwitchLight(LightsOn, LightDistance);
            }
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }

    /// <summary>
    /// Inventory item that places obvetec_SensorObject.
    /// </summary>
    [Serialized]
    public class obvetec_SensorItem : WorldObjectItem<obvetec_SensorObject>
    {
        public override string FriendlyName { get { return "Light Sensor"; } }
        public override string Description { get { return "Sensor to switch lights when approching."; } }
    }

    /// <summary>
    /// Needs Electronic Engineering level 4 and is crafted at a FactoryObject.
    /// </summary>
    [RequiresSkill(typeof(ElectronicEngineeringSkill), 4)]
    public class obvetec_SensorRecipe : Recipe
    {
        public obvetec_SensorRecipe()
        {
            this.Products = new CraftingElement[]
            {
                new CraftingElement<obvetec_SensorItem>()
            };

            // Four steel and one circuit, with amounts scaled by the efficiency skill.
            this.Ingredients = new CraftingElement[]
            {               
                new CraftingElement<SteelItem>(typeof(ElectronicEngineeringEfficiencySkill), 4f),                
                new CraftingElement<CircuitItem>(typeof(ElectronicEngineeringEfficiencySkill), 1f)
            };

            // Base craft time of 1, scaled by the speed skill's multiplicative strategy and
            // registered as a visible benefit for the item.
            SkillModifiedValue value = new SkillModifiedValue(1, 
                ElectronicEngineeringSpeedSkill.MultiplicativeStrategy, typeof(ElectronicEngineeringSpeedSkill), 
                Localizer.Do("craft time")
                );
            SkillModifiedValueManager.AddBenefitForObject(typeof(obvetec_SensorRecipe),
                Item.Get<obvetec_SensorItem>().UILink(), value);
            SkillModifiedValueManager.AddSkillBenefit(Item.Get<obvetec_SensorItem>().UILink(), value);
            this.CraftMinutes = value;

            this.Initialize("Light Sensor", typeof(obvetec_SensorRecipe));

            CraftingComponent.AddRecipe(typeof(FactoryObject), this);
        }
    }
    
    public static class Sensor
    {
        public static bool IsDayLight(this WorldObject Obj, int DayTime = 7, int NightTime = 18)
        {
            // World seconds are scaled by TimeOfDayScale, shifted by 8 hours, wrapped to one
            // 86400-second day and converted to hours. For example, 0 scaled seconds gives hour 8,
            // which is daylight.
            double TimeNow = TimeUtil.SecondsToHours((WorldTime.Seconds * Singleton<EcoSim>.Obj.EcoDef.TimeOfDayScale + 8 * 3600) % 86400d);
            // Both bounds are strict, so hours exactly 7.0 and 18.0 count as night.
            if (TimeNow > DayTime && TimeNow < NightTime)
            {
                return true;
            }
            return false;
        }

        public static bool IsAnyone(this WorldObject Obj, int SensorDistance = 20)
        {
            // Only online users are checked. The distance test is inclusive, and the first match
            // returns true.
            foreach (var user in UserManager.OnlineUsers)
            {
                if (Vector3.Distance(Obj.Position, user.Position) <= SensorDistance) return true;
            }
            return false;
        }

        public static void SwitchLight(this WorldObject Obj, bool On = true, int LightDistance = 15)
        {
            // Walks every WorldObject known to NetObjectManager, including the sensor itself. A
            // light needs to be within LightDistance inclusive, have a MinimapComponent with
            // category "Lights", and have an OnOffComponent before On is set.
            foreach(var LightWorldObj in NetObjectManager.GetObjectsOfType<WorldObject>())
            {
                if (Vector3.Distance(Obj.Position, LightWorldObj.Position) <= LightDistance)
                {
                    if (LightWorldObj.HasComponent<MinimapComponent>())
                    {
                        if (LightWorldObj.GetComponent<MinimapComponent>().Category == "Lights")
                        {
                            if (LightWorldObj.HasComponent<OnOffComponent>()) LightWorldObj.GetComponent<OnOffComponent>().On = On;
                        }
                    }
                }
            }
        }
    }


}
