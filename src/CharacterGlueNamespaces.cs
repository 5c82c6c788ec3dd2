// The game's namespace of character glue code. LearningSystem imports it, but nothing that is
// built draws a type from it, so it is declared here and holds none yet.
namespace Game.CharacterGlue
{
}
