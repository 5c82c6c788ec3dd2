// The game's namespace of zone glue code. PoolDetailsPanel imports it, but nothing that is built
// draws a type from it, so it is declared here and holds none yet.
namespace Game.CoreGlue.Zone
{
}
