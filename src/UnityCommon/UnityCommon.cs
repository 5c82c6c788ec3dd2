// The maker's Unity library namespace. BlinkZoneColor and SetDispatchSignalOnKeyDownEnabled import
// it, but nothing that is built draws a type from it, so it is declared here and holds none yet.
namespace UnityCommon
{
}
