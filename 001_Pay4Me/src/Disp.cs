/*
 * Builds and shows an alert with a title, a message and one button whose empty handler only
 * dismisses the dialog.
 */
using Android.App;
using Android.Content;

namespace Pay4Me
{
	public static class Disp
	{
		public static void DisplayAlert(Context context, string title, string message, string buttonText)
		{
			AlertDialog.Builder alert = new AlertDialog.Builder (context);
			alert.SetTitle(title);
			alert.SetMessage(message);
			alert.SetPositiveButton(buttonText, (senderAlert, args) => {
			});
			alert.Create().Show();
		}
	}
}
