// Stand-in for the game server's API: the namespaces that the mod imports and uses nothing from.
// A using needs its namespace declared in the same compilation, so each is declared here, empty.
namespace Eco.Core.Items { }
namespace Eco.Core.Serialization { }
namespace Eco.Gameplay.Blocks { }
namespace Eco.Gameplay.Components.Storage { }
namespace Eco.Gameplay.Economy { }
namespace Eco.Gameplay.Housing { }
namespace Eco.Gameplay.Minimap { }
namespace Eco.Gameplay.Modules { }
namespace Eco.Gameplay.Pipes.Gases { }
namespace Eco.Gameplay.Property { }
namespace Eco.Gameplay.Settlements { }
namespace Eco.Gameplay.Systems.Tooltip { }
namespace Eco.Shared.Items { }
namespace Eco.Shared.View { }
namespace Eco.World.Blocks { }
