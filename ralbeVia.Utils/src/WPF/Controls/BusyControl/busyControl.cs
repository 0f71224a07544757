/*
 * Declares a parameterless callback type that returns a WPF Visual when invoked.
 */
using System.Windows;
using System.Windows.Media;

namespace ralbeVia.Utils.WPF.Controls.BusyControl
{
	public delegate Visual CreateContentFunction();


}
