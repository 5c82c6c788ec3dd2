// Stand-in for the Rewired input asset's controller template: a controller (a gamepad, a flight
// stick, pedals) seen through a fixed layout of elements. Only the type is named here.
namespace Rewired
{
    public interface IControllerTemplate
    {
    }
}
