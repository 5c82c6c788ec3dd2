// Stand-in for the Rewired input asset's axis element of a controller template. Only the type is
// named here.
namespace Rewired
{
    public interface IControllerTemplateAxis
    {
    }
}
