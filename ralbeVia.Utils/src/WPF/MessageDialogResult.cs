/*
 * Lists four dialog outcomes and declares a callback that takes one success flag.
 */
namespace ralbeVia.Utils.WPF
{
	public enum MessageDialogResult
	{
		OK, 
		Cancel,
		Yes,
		No
	}

	public delegate void WindowsClosed(bool success);
}
