/*
 * Declares the button sets a message dialog can offer and an interface for windows that track
 * unsaved changes and report when they close.
 */
using System;
using System.Windows;

namespace ralbeVia.Utils.WPF
{
    #region Enums
    public enum MessageDialogButtons { OK, OKCancel, YesNo, YesNoCancel, YesCancel };
    #endregion Enums

    #region Interfaces
    public interface IObservableWindow
    {
        bool HasChanges { get; }
        bool SaveChangesAndClose();
        event System.EventHandler Closed;
    }
    #endregion Interfaces

}
