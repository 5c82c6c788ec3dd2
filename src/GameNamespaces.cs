// The game's namespaces of achievements and of interface code. TeachingTraitSystem imports them
// (DelinquencyGroupHandler the first), but nothing that is built draws a type from them, so they
// are declared here and hold none yet.
namespace Game.Achievements
{
}

namespace Game.Gui
{
}
