// The game's namespace of pathfinding triggers. EventUtils imports it, but nothing that is built
// draws a type from it, so it is declared here and holds none yet.
namespace Game.AStar.Trigger
{
}
