namespace Game
{
    public static class CharacterUtils
    {
        /// <summary>
        /// The first and last names of the ids, as the loaded language writes them for the gender.
        /// </summary>
        public static string CreateLocalizedFullNameFromIds(string firstNameId, string lastNameId, string genderId)
        {
            return GetLocalizedName(firstNameId, genderId) + " " + LocalizationCenter.GetTranslation(lastNameId);
        }

        /// <summary>
        /// The name as the loaded language writes it for the gender (its term "GENDER/NAME"), or as
        /// it writes it for all (the name's own term).
        /// </summary>
        public static string GetLocalizedName(string name, string genderId)
        {
            string genderedTerm = genderId + "/" + name;
            return LocalizationCenter.HasTranslation(genderedTerm) ? LocalizationCenter.GetTranslation(genderedTerm) : LocalizationCenter.GetTranslation(name);
        }
    }
}
