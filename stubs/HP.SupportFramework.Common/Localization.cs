// Stand-in for the host's translation service (HP.SupportFramework.Localization): written for
// BrisaZa from its calls, not the host's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Markup;
using System.Xml.Linq;
using HP.SupportFramework.Common.AppProperties;

namespace HP.SupportFramework.Localization
{
    /// <summary>
    /// The app's string table for the UI language, read once from
    /// Resources\Strings\&lt;language&gt;.xml beside the app (en-US when that language has none):
    /// &lt;Strings&gt;&lt;String Key="..."&gt;text&lt;/String&gt;...&lt;/Strings&gt;.
    /// </summary>
    public class Translations
    {
        public static Translations Instance { get; } = new Translations();

        private readonly Dictionary<string, string> strings;

        private Translations()
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Strings");
            string file = Path.Combine(folder, SupportAssistantCommon.UILanguage() + ".xml");
            if (!File.Exists(file))
            {
                file = Path.Combine(folder, "en-US.xml");
            }
            strings = XDocument.Load(file).Root.Elements("String").ToDictionary(s => (string)s.Attribute("Key"), s => s.Value);
        }

        /// <summary>
        /// The text of the key, or the key itself when the table lacks it.
        /// </summary>
        public string GetTranslationFromKey(string key)
        {
            string text;
            return strings.TryGetValue(key, out text) ? text : key;
        }
    }

    /// <summary>
    /// {loc:Translate Key} in XAML gives the text of Key from the string table.
    /// </summary>
    public class TranslateExtension : MarkupExtension
    {
        public TranslateExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Translations.Instance.GetTranslationFromKey(Key);
        }
    }
}
