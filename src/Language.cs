/*
 * Defines a fixed set of selectable languages, each pairing the name shown to players with the XML
 * file that holds its translations. The order of ALL matters: other code stores and looks up a
 * language by its position in that array. Equality and hashing use only the name, so two values
 * with the same name but different file names compare equal.
 */
using System;
using JetBrains.Annotations;

namespace Game
{
    public readonly struct Language : IEquatable<Language>
    {
        public static readonly Language ENGLISH =
            new Language("English", "EnglishMaster.xml");

        public static readonly Language SIMPLIFIED_CHINESE =
            new Language("简体中文", "AcademiaSimplifiedChinese.xml");

        public static readonly Language GERMAN = new Language("Deutsch", "AcademiaGerman.xml");

        public static readonly Language SPANISH = new Language("Español España", "AcademiaSpanish.xml");

        public static readonly Language JAPANESE = new Language("日本語", "AcademiaJapanese.xml");

        public static readonly Language LAT_AM_SPANISH = new Language("Español Latinoamérica", "AcademiaLatAmSpanish.xml");

        public static readonly Language THAI = new Language("ภาษาไทย", "AcademiaThai.xml");

        public static readonly Language INDONESIAN = new Language("Bahasa Indonesia", "AcademiaIndonesian.xml");

        public static readonly Language POLISH = new Language("Polski", "AcademiaPolish.xml");

        public static readonly Language TURKISH = new Language("Türkçe", "AcademiaTurkish.xml");

        public static readonly Language ITALIAN = new Language("Italiano", "AcademiaItalian.xml");

        public static readonly Language BRAZILIAN = new Language("Português - Brasil", "AcademiaBrazilian.xml");

        public static readonly Language FRENCH = new Language("Français", "AcademiaFrench.xml");

        public static readonly Language RUSSIAN = new Language("русский", "AcademiaRussian.xml");

        /// <summary>
        /// The position in this array is the index that LanguageSelectionHandler saves in
        /// PlayerPrefs and uses as the dropdown index. Inserting or reordering entries shifts what
        /// every saved index points to.
        /// </summary>
        public static readonly Language[] ALL =
        {
            ENGLISH, SIMPLIFIED_CHINESE, GERMAN, SPANISH, JAPANESE, LAT_AM_SPANISH, THAI, INDONESIAN, POLISH,
            TURKISH, ITALIAN, BRAZILIAN, FRENCH, RUSSIAN
        };

        /// <summary>
        /// The display name is also the only field used for equality and hashing.
        /// </summary>
        [NotNull] public readonly string name;
        [NotNull] public readonly string xmlFilename;

        public Language([NotNull] string name, [NotNull] string xmlFilename)
        {
            this.name = name;
            this.xmlFilename = xmlFilename;
        }

        #region IEquatable<Language> members

        /// <summary>
        /// Compares only the names and ignores xmlFilename, which matches GetHashCode hashing only
        /// the name.
        /// </summary>
        public bool Equals(Language other)
        {
            return name == other.name;
        }

        public override bool Equals(object obj)
        {
            // A boxed null or any object of another type returns false.
            if (obj is Language)
            {
                var other = (Language) obj;
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return name.GetHashCode();
        }

        public static bool operator ==(Language left, Language right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(Language left, Language right)
        {
            return !left.Equals(right);
        }

        #endregion
    }
}
