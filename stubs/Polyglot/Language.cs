// Stand-in for Polyglot.Language
namespace Polyglot
{
    /// <summary>The supported languages, in the column order of the localization sheet.</summary>
    public enum Language
    {
        English,
        French,
        Spanish,
        German,
        Italian,
        Portuguese,
        Russian,
        Polish,
        Japanese,
        Korean,
        ChineseSimplified,
        ChineseTraditional,
    }
}
