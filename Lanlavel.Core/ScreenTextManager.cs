/*
 * Looks up display text by key in the current language. The constructor loads one key-to-text
 * dictionary per language from content and starts in English. GetText then reads from the
 * dictionary that matches CurrentLanguage, which callers can change at any time between lookups.
 */
namespace Lanlavel.Core {
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework.Content;

    public class ScreenTextManager
    {
        private readonly Dictionary<LanguageKey, string> englishText;

        private readonly Dictionary<LanguageKey, string> frenchText;

        private readonly Dictionary<LanguageKey, string> spanishText;

        public LanguageType CurrentLanguage { get; set; }
        
        public ScreenTextManager(ContentManager contentManager)
        {
            CurrentLanguage = LanguageType.English;

            this.englishText =
                contentManager.Load<Dictionary<LanguageKey, string>>("XML/English");
            this.frenchText =
                contentManager.Load<Dictionary<LanguageKey, string>>("XML/French");
            this.spanishText =
                contentManager.Load<Dictionary<LanguageKey, string>>("XML/Spanish");
        }
 
        public string GetText(LanguageKey key)
        {
            // Stays empty only if CurrentLanguage holds a value outside the three cases.
            var text = "";

            switch (CurrentLanguage)
            {
                case LanguageType.English:
                    // Each lookup scans the entries in turn rather than indexing by key; First
                    // throws if the key is missing from that language's file.
                    text = englishText.Where(entry => entry.Key == key).First().Value;
                    break;
                case LanguageType.French:
                    text = frenchText.Where(entry => entry.Key == key).First().Value;
                    break;
                case LanguageType.Spanish:
                    text = spanishText.Where(entry => entry.Key == key).First().Value;
                    break;
            }
        
            return text;
        }
    }
}
