/*
 * Lists the three languages whose text the screen text manager loads.
 */
namespace Lanlavel.Core {
    public enum LanguageType
    {
        English,
        French,
        Spanish
    }
}
