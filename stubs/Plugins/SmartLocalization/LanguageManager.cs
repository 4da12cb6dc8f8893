/*
 * Stands in for the SmartLocalization plug-in's LanguageManager. No language files are loaded; the
 * loaded language is the default one the manager starts with, "en" (UI_Login puts it in the
 * password-reset address).
 */
namespace SmartLocalization
{
    public class LanguageManager
    {
        private static LanguageManager s_instance;

        public static LanguageManager Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new LanguageManager();
                return s_instance;
            }
        }

        public string LoadedLanguage = "en";
    }
}
