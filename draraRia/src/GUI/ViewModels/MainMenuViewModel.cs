/*
 * Exposes the main menu's commands to a WPF view and forwards each one to the parent main view
 * model, to its categories or entries view models, or to a shared helper. Every forwarding method
 * wraps its call in a try/catch that passes the wrapper's own method and the exception to the
 * shared error handler. The two toolbar visibilities are computed from whether the parent has a
 * context. Because they have no backing field, ContextChanged must be called whenever that context
 * changes so that bindings re-read them and the entries view model is reinitialized.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ralbeVia.ErrorHandling;
using ralbeVia.Translation;
using ralbeVia.Utils.Common;
using ralbeVia.Utils.LicenseManager;
using ralbeVia.Utils.WPF;

namespace draraRia.Lib.GUI.ViewModels
{
	internal class MainMenuViewModel : ViewModelBase
	{
		/// <summary>
		/// Supplied at construction and used by every command and visibility;
		/// CategoriesToolBarVisibility dereferences it without a null check, while ContextChanged
		/// tolerates null.
		/// </summary>
		private readonly MainViewModel _parent;

		public MainMenuViewModel( MainViewModel parent )
		{
			_parent = parent;
		}

		/// <summary>
		/// Each read of a command property builds a new RelayCommand; the lambda ignores its
		/// parameter, so any command parameter from the view is dropped.
		/// </summary>
		public ICommand CreateNewDBCommand
		{
			get { return new RelayCommand( param => DoExecuteNewDBCommand() ); }
		}

		public ICommand OpenDBCommand
		{
			get { return new RelayCommand( param => DoExecuteOpenDBCommand() ); }
		}

		public ICommand NewCategoryCommand
		{
			get { return new RelayCommand( param => DoExecuteNewCategoryCommand() ); }
		}

		public ICommand OpenCategoryCommand
		{
			get { return new RelayCommand( param => DoExecuteOpenCategoryCommand() ); }
		}

		public ICommand DeleteCategoryCommand
		{
			get { return new RelayCommand( param => DoExecuteDeleteCategoryCommand() ); }
		}

		public ICommand MoveCategoryCommand
		{
			get { return new RelayCommand( param => DoExecuteMoveCategoryCommand() ); }
		}

		public ICommand NewEntryCommand
		{
			get { return new RelayCommand( param => DoExecuteNewEntryCommand() ); }
		}

		public ICommand CheckForUpdatesCommand
		{
			get { return new RelayCommand( param => DoExecuteCheckForUpdatesCommand() ); }
		}

		public ICommand ActivateCommand
		{
			get { return new RelayCommand( param => DoExecuteActivateCommand() ); }
		}

		public ICommand ShowSettingsCommand
		{
			get { return new RelayCommand( param => DoExecuteShowSettingsCommand() ); }
		}

		public ICommand OpenEntryCommand
		{
			get { return new RelayCommand( param => DoExecuteOpenEntryCommand() ); }
		}

		public ICommand DeleteEntryCommand
		{
			get { return new RelayCommand( param => DoExecuteDeleteEntryCommand() ); }
		}

		public ICommand MoveEntryCommand
		{
			get { return new RelayCommand( param => DoExecuteMoveEntryCommand() ); }
		}

		public ICommand OpenHomepageCommand
		{
			get { return new RelayCommand( param => DoExecuteOpenHomepageCommand() ); }
		}

		public ICommand ExitProgramCommand
		{
			get { return new RelayCommand( param => DoExecuteExitProgramCommand() ); }
		}

        public Visibility CategoriesToolBarVisibility 
        {
            // No open context gives Collapsed; any non-null context gives Visible.
            get  { return ( _parent.Context == null ) ? Visibility.Collapsed : Visibility.Visible;  }
        }

        public Visibility EntriesToolBarVisibility 
        {
            // Mirrors the categories value, so both toolbars always appear and disappear together.
            get  { return CategoriesToolBarVisibility;  }
        }

	    private void DoExecuteNewDBCommand()
		{
			// Catching here keeps a failing command from propagating out of the command invocation
			// into the view.
			try
			{
                // The parent returns a bool that the open-database dialog uses to decide whether
                // to close; this menu path discards it.
                _parent.DoExecuteNewDBCommand();
			}
			catch ( Exception ex )
			{
				ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteOpenDBCommand()
		{
			try
			{
				// The menu calls the parent's dialog variant, whereas the open-database dialog
				// calls DoExecuteOpenDBCommand.
				_parent.DoExecuteOpenDBDialog();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteNewCategoryCommand()
		{
			try
			{
			    // Category actions run on the parent's categories view model, which presumably
			    // holds the current category selection.
			    _parent.CategoriesViewModel.DoExecuteNewCategoryCommand();
			}
			catch ( Exception ex )
			{
				ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteOpenCategoryCommand()
		{
			try
			{
				_parent.CategoriesViewModel.DoExecuteOpenCategoryCommand();
			}
			catch ( Exception ex )
			{
				ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteDeleteCategoryCommand()
		{
			try
			{
                _parent.CategoriesViewModel.DoExecuteDeleteCategoryCommand();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteMoveCategoryCommand()
		{
			try
			{
                _parent.CategoriesViewModel.DoExecuteMoveCategoryCommand();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteNewEntryCommand()
		{
			try
			{
				// A new entry is created through the parent itself rather than through the entries
				// view model used by the other entry commands.
				_parent.CreateEntry();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteCheckForUpdatesCommand()
		{
			try
			{
				_parent.DoExecuteCheckForUpdatesCommand();
			}
			catch ( Exception ex )
			{
				ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteActivateCommand()
		{
			try
			{
				_parent.DoExecuteActivateCommand();
			}
			catch ( Exception ex )
			{
				ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

        private void DoExecuteShowSettingsCommand()
        {
            try
            {
                _parent.DoExecuteShowSettingsCommand();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
            }
        }

		private void DoExecuteOpenEntryCommand()
		{
			try
			{
                // Open, delete and move for entries act through the parent's entries view model.
                _parent.EntriesViewModel.DoExecuteOpenCommand();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteDeleteEntryCommand()
		{
			try
			{
                _parent.EntriesViewModel.DoExecuteDeleteCommand();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteMoveEntryCommand()
		{
			try
			{
                _parent.EntriesViewModel.DoExecuteMoveCommand();
            }
            catch ( Exception ex )
            {
                ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteOpenHomepageCommand()
		{
			try
			{
				LicenseLinkOpener.Instance.OpenLinkTo_DraraRia();
			}
			catch ( Exception ex )
			{
				ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}

		private void DoExecuteExitProgramCommand()
		{
			try
			{
				ApplicationCloser.ShutDown();
			}
			catch ( Exception ex )
			{
				ErrorHandler.Instance.HandleError( MethodBase.GetCurrentMethod(), ex );
			}
		}
        
        /// <summary>
        /// The menu has no sub-views to show, so this override does nothing.
        /// </summary>
        public override void ShowSubViews( UserControl view )
        {
        }

        internal void ContextChanged()
        {
            // Both notifications are raised by name because the values are computed on each read
            // and would otherwise never refresh.
            InvokePropertyChanged("CategoriesToolBarVisibility");
            InvokePropertyChanged("EntriesToolBarVisibility");
            // Guarded so that a missing parent or entries view model skips reinitialization
            // instead of throwing.
            if ( null != _parent && null != _parent.EntriesViewModel ) _parent.EntriesViewModel.InitContext();
        }
    }
}
