/*
 * Holds one camera shake's id as an immutable value.
 */
namespace Game
{
    public readonly struct ShakeCamera
    {
        public readonly string shakeId;

        public ShakeCamera(string shakeId)
        {
            this.shakeId = shakeId;
        }
    }
}
