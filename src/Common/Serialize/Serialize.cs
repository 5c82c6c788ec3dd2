// The maker's serialization library namespace. BusStopZoneManager imports it, but nothing that is
// built draws a type from it (it writes with Common's InstanceWriter), so it is declared here and
// holds none yet.
namespace Common.Serialize
{
}
