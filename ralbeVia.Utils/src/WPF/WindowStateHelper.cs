using System;
using System.Windows;

/// <summary>
/// Imports Settings from a Settings String and exports the settings to such a string again. The string will also be used for the user settings for the window.
/// </summary>
namespace ralbeVia.Utils.WPF
{
    public class WindowStateHelper
    {
        private const double _defaultWidth = 600;
        private const double _defaultHeight = 500;

        private WindowState _windowState;
        private double _left;
        private double _top;
        private double _width;
        private double _height;
        private double _defaultTop;
        private double _defaultLeft;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowStateHelper"/> class.
        /// </summary>
        /// <param name="settingsString">The settings string.</param>
        public WindowStateHelper(string settingsString)
        {
            LoadSettings(settingsString);
            _defaultTop = 0;
            _defaultLeft = 0;
        }

        /// <summary>
        /// Loads the settings.
        /// </summary>
        /// <param name="settingsString">The settings string.</param>
        private void LoadSettings(string settingsString)
        {
            string[] settings;
            if (!string.IsNullOrEmpty(settingsString))
            {
                settings = settingsString.Split(';');
            }
            else
            {
                settings = new string[5];
            }
            if (settings.Length > 0)
            {
                if (!string.IsNullOrEmpty(settings[0]))
                {
                    if (settings[0].ToLower().Contains("normal"))
                    {
                        _windowState = WindowState.Normal;
                    }
                    else
                    {
                        _windowState = WindowState.Maximized;
                    }
                }
                else
                {
                    _windowState = WindowState.Maximized;
                }
            }
            if (settings.Length > 1)
            {
                if (!string.IsNullOrEmpty(settings[1]))
                {
                    _top = Convert.ToDouble(settings[1]);
                }
                else
                {
                    _top = _defaultTop;
                }
            }
            if (settings.Length > 2)
            {
                if (!string.IsNullOrEmpty(settings[2]))
                {
                    _left = Convert.ToDouble(settings[2]);
                }
                else
                {
                    _left = _defaultLeft;
                }
            }
            if (settings.Length > 3)
            {
                if (!string.IsNullOrEmpty(settings[3]))
                {
                    _height = Convert.ToDouble(settings[3]);
                }
                else
                {
                    _height = _defaultHeight;
                }
            }
            if (settings.Length > 4)
            {
                if (!string.IsNullOrEmpty(settings[4]))
                {
                    _width = Convert.ToDouble(settings[4]);
                }
                else
                {
                    _width = _defaultWidth;
                }
            }
        }

        /// <summary>
        /// Gets or sets the settings string.
        /// </summary>
        /// <value>The settings string.</value>
        public string SettingsString
        {
            get
            {
                return SaveSetting();
            }
            set
            {
                LoadSettings(value);
            }
        }

        /// <summary>
        /// Saves the setting to a string.
        /// </summary>
        /// <returns></returns>
        private string SaveSetting()
        {
            string result = _windowState.ToString() + ";";
            result = result + _top.ToString() + ";";
            result = result + _left.ToString() + ";";
            result = result + _height.ToString() + ";";
            result = result + _width.ToString() + ";";
            return result;
        }

        /// <summary>
        /// Gets or sets the state of the window.
        /// </summary>
        /// <value>The state of the window.</value>
        public WindowState WindowState
        {
            set { this._windowState = value; }
            get { return this._windowState; }
        }

        /// <summary>
        /// Gets or sets the top.
        /// </summary>
        /// <value>The top.</value>
        public double Top
        {
            set { this._top = value; }
            get { return this._top; }
        }

        /// <summary>
        /// Gets or sets the left.
        /// </summary>
        /// <value>The left.</value>
        public double Left
        {
            set { this._left = value; }
            get { return this._left; }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        public double Height
        {
            set { this._height = value; }
            get { return this._height; }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width
        {
            set { this._width = value; }
            get { return this._width; }
        }

        #region import/export to window

        /// <summary>
        /// Sets the state from the settings to the window.
        /// </summary>
        /// <param name="window">The window.</param>
        public void SetStateToWindow(Window window)
        {
            if (_windowState == WindowState.Maximized)
            {
                window.WindowState = WindowState.Maximized;
            }
            else
            {
                window.WindowState = WindowState.Normal;
                window.Top = _top;
                window.Left = _left;
                window.Height = _height;
                window.Width = _width;
            }
        }

        /// <summary>
        /// Saves the state of the window to the settings.
        /// </summary>
        /// <param name="window">The window.</param>
        public string SaveStateOfWindow(Window window)
        {
            this._windowState = window.WindowState;
            this._top = window.Top;
            this._left = window.Left;
            this._width = window.Width;
            this._height = window.Height;
            return this.SaveSetting();
        }

        #endregion
    }
}
