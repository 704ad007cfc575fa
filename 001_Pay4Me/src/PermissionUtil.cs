using Android.Content.PM;

namespace Pay4Me
{
	public static class PermissionUtil
	{
		/// <summary>
		/// True when at least one result came back and every one of them is granted.
		/// </summary>
		public static bool VerifyPermissions (Permission[] grantResults)
		{
			if (grantResults.Length < 1) {
				return false;
			}
			foreach (Permission result in grantResults) {
				if (result != Permission.Granted) {
					return false;
				}
			}
			return true;
		}
	}
}
