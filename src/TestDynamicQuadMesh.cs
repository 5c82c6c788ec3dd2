/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Game
{
	internal class TestDynamicQuadMesh
	{
	}
}
