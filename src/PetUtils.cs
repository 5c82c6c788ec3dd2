/*
 * Extension that maps a PetType to its localized display name. DOG and CAT use the "Dog" and "Cat"
 * keys; any other value fails an assertion and returns null.
 */
namespace Game
{
    using Common;

    public static class PetUtils
    {
        public static string ResolvePetTypeName(this PetType petType)
        {
            switch (petType)
            {
                case PetType.DOG:
                    return LocalizationCenter.GetTranslation("Dog");
                case PetType.CAT:
                    return LocalizationCenter.GetTranslation("Cat");
            }

            Assertion.Assert(false, $"Can't identify pet type: {petType}");

            return null;
        }
    }
}
