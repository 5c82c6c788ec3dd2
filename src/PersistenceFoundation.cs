// The save system's foundation namespace. BusStopZoneManager imports it, but nothing that is built
// draws a type from it, so it is declared here and holds none yet.
namespace Game.Persistence.Foundation
{
}
