/*
 * Loads key=value translation lines from matching embedded resources of a start assembly and,
 * recursively, of every assembly it references, then answers lookups with a prefix fallback and
 * escape expansion. With an HttpContext session, each session keeps its own helper under
 * "TranslationHelper"; otherwise one process-wide instance is used. InitSessionLanguage keeps the
 * session "lang" value in step with the request or browser culture and creates or reloads that
 * session's helper. TranslateControl applies lookups to a WPF tree, with keys built from the
 * calling class name and each element name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Windows.Controls;
using System.Windows.Media;
using ralbeVia.WebUtils;

namespace ralbeVia.Translation
{
    public class TranslationHelper
    {
        /// <summary>
        /// Guards creation of both the per-session helper and the static instance.
        /// </summary>
        private readonly static object _lockObj = new object();
        private static TranslationHelper _instance = null;
        /// <summary>
        /// Set by Init; when null, loading falls back to the entry assembly, then the calling
        /// assembly.
        /// </summary>
        private static Assembly _entryAssembly = null;

        /// <summary>
        /// Assemblies already scanned in the current load, cleared at its start; it stops
        /// rescanning and endless recursion on reference cycles.
        /// </summary>
        private readonly List<Assembly> _loadedAssemblies = new List<Assembly>();
        private readonly object _lockLoadTranslations = new object();
        private readonly object _lockObjLogError = new object();

        private string _currentLanguage = null;
        /// <summary>
        /// Replaced wholesale on every load; the first value seen for a key is kept.
        /// </summary>
        private Dictionary<string, string> _words = null;
        private TranslationHelper()
        {
            // The culture name is lower-cased, so "de-DE" becomes "de-de" and resources ending in
            // "de-de.txt" are read.
            var language = CultureInfo.CurrentUICulture.Name.ToLower();
            LoadTranslations(language);
        }
        private TranslationHelper(string language)
        {
            if (string.IsNullOrWhiteSpace(language))
                language = CultureInfo.CurrentUICulture.Name.ToLower();
            LoadTranslations(language);
        }

        public void SetLanguage(string language)
        {
            LoadTranslations(language);
        }

        public string GetCurrentLanguage()
        {
            return _currentLanguage;
        }

        public static void InitSessionLanguage()
        {
            if (HttpContext.Current == null) return;
            if (HttpContext.Current.Session == null) return;

            // Convert.ToString turns a missing session value into an empty string, so any
            // non-blank request "lang" differing from it is stored lower-cased and reloads an
            // existing helper.
            if (!string.IsNullOrWhiteSpace(HttpContext.Current.Request["lang"]) && 
                Convert.ToString(HttpContext.Current.Session["lang"]) != Convert.ToString(HttpContext.Current.Request["lang"]))
            {
                HttpContext.Current.Session["lang"] = HttpContext.Current.Request["lang"].ToLower();
                if (HttpContext.Current.Session["TranslationHelper"] != null)
                {
                    var translationHelper = HttpContext.Current.Session["TranslationHelper"] as TranslationHelper;
                    if (translationHelper != null)
                        translationHelper.SetLanguage(HttpContext.Current.Session["lang"].ToString());
                }                
            }

            // With no language yet, the lower-cased name of the culture that ResolveCulture
            // returns is used.
            if (HttpContext.Current.Session["lang"] == null || string.IsNullOrWhiteSpace(HttpContext.Current.Session["lang"].ToString()))
            {
                string culture = BrowserDetectionUtils.ResolveCulture().Name.ToLower();
                HttpContext.Current.Session["lang"] = culture;
            }

            // A helper is created only once per session; later language changes go through
            // SetLanguage above.
            if (HttpContext.Current.Session["TranslationHelper"] == null)
            {
                HttpContext.Current.Session["TranslationHelper"] = new TranslationHelper(HttpContext.Current.Session["lang"].ToString());
            }
        }

        private void LoadTranslations(string language)
        {
            // The lock stops two loads from clearing and filling the shared list and dictionary at
            // the same time.
            lock (_lockLoadTranslations)
            {
                _loadedAssemblies.Clear();
                // A null language throws here.
                _currentLanguage = language.ToLower();
                _words = new Dictionary<string, string>();

                var assembly = _entryAssembly;
                if (assembly == null)
                    assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                    assembly = Assembly.GetCallingAssembly();

                LoadTranslation(assembly, language);
            }
        }
        private void LoadTranslation(Assembly assembly, string language)
        {
            if (assembly == null)
                return;
            if (_loadedAssemblies.Contains(assembly))
                return;

            // Marked before scanning, so a reference cycle that leads back here returns at the
            // check above.
            _loadedAssemblies.Add(assembly);

            foreach (var name in assembly.GetManifestResourceNames())
            {
                // Case-insensitive suffix match: with language "de-de", a resource named
                // "App.Lang.de-DE.txt" is read.
                if (name.ToLower().EndsWith(language.ToLower() + ".txt"))
                {
                    var stream = assembly.GetManifestResourceStream(name);
                    if (stream != null)
                    {
                        var reader = new StreamReader(stream, Encoding.Default);
                        // Peek returns -1 once the stream has no more characters.
                        while (reader.Peek() > -1)
                        {
                            string currentLine = string.Empty;
                            try
                            {
                                currentLine = reader.ReadLine();
                                // Empty lines and lines starting with "/" or ";" are treated as
                                // comments and skipped.
                                if(string.IsNullOrEmpty(currentLine))
                                    continue;
                                if (currentLine.StartsWith("/"))
                                    continue;
                                if (currentLine.StartsWith(";"))
                                    continue;

                                // Splits at the first '=' only, so "Main.Title=a=b" gives key
                                // "Main.Title" and value "a=b"; a line with no '=' is logged as a
                                // wrong token.
                                string[] splitted = currentLine.Split(new[] { '=' }, 2);
                                if (splitted.Count() == 2)
                                {
                                    // Because the start assembly is scanned before its references,
                                    // its entries win over duplicates found later.
                                    if (!_words.ContainsKey(splitted[0]))
                                    {
                                        _words.Add(splitted[0], splitted[1]);
                                    }
                                }
                                else
                                {
                                    LogWrongToken(currentLine, name);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failing line is logged and reading goes on with the next one.
                                LogWrongToken("### ERROR OCCURED loading Transfile: Last Line read: " + currentLine + "Error: " + e.Message, name);
                            }
                        }
                        reader.Dispose();
                    }
                }
            }
            // Each reference is loaded by full name and scanned depth-first; a load that throws
            // ends the whole LoadTranslations call.
            foreach (var name in assembly.GetReferencedAssemblies())
            {
                var ass = Assembly.Load(name.FullName);
                LoadTranslation(ass, language);
            }
        }

        /// <summary>
        /// Affects only loads started after this call; existing helpers keep their dictionaries
        /// until SetLanguage.
        /// </summary>
        public static void Init(Assembly entryAssembly)
        {
            _entryAssembly = entryAssembly;
        }

        /// <summary>
        /// A new session helper starts with the UI culture, not the session "lang"; both paths use
        /// double-checked locking on _lockObj.
        /// </summary>
        public static TranslationHelper Instance()
        {
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                if (HttpContext.Current.Session["TranslationHelper"] == null)
                {
                    lock (_lockObj)
                    {
                        if (HttpContext.Current.Session["TranslationHelper"] == null)
                        {
                            HttpContext.Current.Session["TranslationHelper"] = new TranslationHelper();
                        }
                    }
                }

                // Gives null if the session slot holds an object of another type.
                return HttpContext.Current.Session["TranslationHelper"] as TranslationHelper;
            }

            if (_instance == null)
            {
                lock (_lockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new TranslationHelper();
                    }
                }
            }

            return _instance;
        }

        /// <summary>
        /// Keys are "ClassName.ElementName", with ClassName from methodBase.DeclaringType; e.g. a
        /// TextBlock lblTitle in MainWindow gives "MainWindow.lblTitle", and its tooltip
        /// "MainWindow.lblTitle.ToolTip".
        /// </summary>
        public void TranslateControl(MethodBase methodBase, Visual visual)
        {
            var elements = ControlCollector<TextBlock>.GetVisualTreeInfo(visual);
            foreach (TextBlock element in elements)
            {
                //Text
                if (!string.IsNullOrEmpty(element.Text))
                {
                    var key = string.Format("{0}.{1}", methodBase.DeclaringType.Name, element.Name);
                    element.Text = DoTranslateText(key, element.Text);
                }

                if (element.ToolTip != null && !string.IsNullOrEmpty(element.ToolTip.ToString()))
                {
                    var key = string.Format("{0}.{1}", methodBase.DeclaringType.Name, element.Name + ".ToolTip");
                    // The tooltip is replaced by a plain string, the translation of its ToString
                    // text.
                    element.ToolTip = DoTranslateText(key, element.ToolTip.ToString());
                }
            }

            // For buttons only the tooltip is translated here.
            var buttons = ControlCollector<Button>.GetVisualTreeInfo(visual);
            foreach(Button button in buttons)
            {
                if (button.ToolTip != null && !string.IsNullOrEmpty(button.ToolTip.ToString()))
                {
                    var key = string.Format("{0}.{1}", methodBase.DeclaringType.Name, button.Name + ".ToolTip");
                    button.ToolTip = DoTranslateText(key, button.ToolTip.ToString());
                }
            }            
        }

        /// <summary>
        /// Goes through Instance(), so it uses the current session's helper when one exists.
        /// </summary>
        public static string TranslateText(string key, string text)
        {
            return Instance().DoTranslateText(key, text);
        }
        private string DoTranslateText(string key, string text)
        {
            // Lookup order is full key, then key without its text up to the first '.', then the
            // given text; e.g. "MainWindow.lblTitle.ToolTip" falls back to "lblTitle.ToolTip".
            if (_words.ContainsKey(key))
            {
                return DoTranslateTextFormat(_words[key]);
            }

            if (key.Contains('.'))//Try to Remove Class Prefix
            {
                key = key.Substring(key.IndexOf('.') + 1);
                if (_words.ContainsKey(key))
                {
                    return DoTranslateTextFormat(_words[key]);
                }
            }

            return DoTranslateTextFormat(text);
        }
        private string DoTranslateTextFormat(string text)
        {
            // Turns the two-character sequences backslash-n and backslash-t into a real newline
            // and tab, for fallback text as well as file values.
            text = text.Replace("\\n", "\n");
            text = text.Replace("\\t", "\t");

            return text;
        }

        private void LogMissing(string key)
        {
            LogError(key, "_MissingTranslations.txt");
        }
        private void LogWrongToken(string token, string fileName)
        {
            LogError(fileName + ": " + token, "_WrongTranslations.txt");
        }
        /// <summary>
        /// Writes under c:\temp, reading the whole file first so a token already present followed
        /// by a newline is not appended again; the lock serializes writers on this instance.
        /// </summary>
        private void LogError(string token, string fileName)
        {
            lock (_lockObjLogError)
            {
                var path = @"c:\temp\" + fileName;
                try
                {
                    if (File.Exists(path))
                    {
                        var txt = File.ReadAllText(path);
                        if (!txt.Contains(token + Environment.NewLine))
                            File.AppendAllText(path, token + Environment.NewLine);
                    }
                    else
                    {
                        File.AppendAllText(path, token + Environment.NewLine);
                    }
                }
                catch (IOException)
                {
                    // a machine without the folder gets no log; loading the translations goes on
                }
            }
        }
    }
}
