/*
 * Two extension methods on world objects with no shared state: one reports whether any online user
 * is within a radius of the object, and the other sets the on/off state of every nearby object
 * whose minimap category is "Lights".
 */
using Eco.Gameplay.Components;
using Eco.Gameplay.Objects;
using Eco.Gameplay.Players;
using Eco.Shared.Math;
using Eco.Shared.Networking;


namespace ProximitySensor
{
    public static class Sensor
    {
        public static bool IsAnyone(this WorldObject Obj, int SensorDistance = 20)
        {
            foreach (var user in UserManager.OnlineUsers)
            {
                // The bound is inclusive, so a user exactly 20 units away counts as present.
                if (Vector3.Distance(Obj.Position, user.Position) <= SensorDistance)
                {
                    return true;
                }
            }

            return false;
        }
        public static void SwitchLight(this WorldObject Obj, bool On = true, int LightDistance = 15)
        {
            foreach (var item in NetObjectManager.GetObjectsOfType<WorldObject>())
            {
                // Short-circuiting means the minimap component is read only after its presence is
                // confirmed.
                if (Vector3.Distance(Obj.Position, item.Position) <= LightDistance &&
                    item.HasComponent<MinimapComponent>() && item.GetComponent<MinimapComponent>().Category == "Lights" && 
                    item.HasComponent<OnOffComponent>())
                {
                    // The object itself qualifies too if it matches, since its distance is zero.
                    item.GetComponent<OnOffComponent>().On = On;
                }
            }
        }
    }
}
