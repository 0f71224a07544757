/*
 * Base for view models that announces property changes to bound WPF views; subclasses supply
 * ShowSubViews.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace ralbeVia.Utils.WPF
{
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public abstract void ShowSubViews(UserControl view);

		public event PropertyChangedEventHandler PropertyChanged;

		public void InvokePropertyChanged(string propertyName)
		{
			// With no subscribers the event is null, so nothing is raised.
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
