/*
 * Settings of the days to wait before asking again about an update and of the language of the
 * program; the language is kept in the user settings, where the start of the program reads it again.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ralbeVia.Translation;
using ralbeVia.Utils.Updater;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels.Settings
{
    internal class SettingsUpdateViewModel : ViewModelBase
    {
        private readonly UpdateManager _updateManager = new UpdateManager();

        public int UpdateCheckInterval
        {
            get { return _updateManager.UpdateCheckInterval; }
            set
            {
                if (_updateManager.UpdateCheckInterval != value)
                {
                    _updateManager.UpdateCheckInterval = value;
                    InvokePropertyChanged("UpdateCheckInterval");
                }
            }
        }

        public Dictionary<string, string> Languages
        {
            get { return new Dictionary<string, string> { { "de-de", "Deutsch" }, { "en-us", "English" } }; }
        }

        public string Language
        {
            get { return TranslationHelper.Instance().GetCurrentLanguage(); }
            set
            {
                if (Language != value)
                {
                    TranslationHelper.Instance().SetLanguage(value);
                    Properties.Settings.Default.Language = value;
                    Properties.Settings.Default.Save();
                    InvokePropertyChanged("Language");
                }
            }
        }

        public override void ShowSubViews(UserControl view)
        {
        }
    }
}
