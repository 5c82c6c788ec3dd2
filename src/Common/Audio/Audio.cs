// The maker's audio library namespace. TrashPickup imports it, but nothing that is built draws a
// type from it (the vehicles' sounds are the game's VehicleAudioHandler), so it is declared here
// and holds none yet.
namespace Common.Audio
{
}
