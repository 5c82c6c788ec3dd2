// The game's namespaces of character glue code and character needs. LearningSystem imports them,
// but nothing that is built draws a type from them, so they are declared here and hold none yet.
namespace Game.CharacterGlue
{
}

namespace Game.CharacterNeeds
{
}
