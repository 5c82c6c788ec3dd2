using Common;

namespace Game
{
    /// <summary>
    /// The special principals' effects on the school's rules. Without a special principal's own
    /// effect, an effect adds its base value, the game variable "SpecialPrincipalEffect/ID".
    /// </summary>
    public static class SpecialPrincipalUtils
    {
        public static float GetSpecialPrincipalEffectAddend(string effectId)
        {
            return new FloatGameVariable("SpecialPrincipalEffect/" + effectId).Value;
        }
    }
}
