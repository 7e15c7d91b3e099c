namespace RRPlugin
{
	// At start the game needs the phone state and storage permissions: asks for those not yet granted.
	public static class RRAndroidAppPermission
	{
		public static void StartPermissionCheck()
		{
			RRAppPermission permissions = RRPlugins.GetInstance().AppPermission;
			foreach (RRAppPermissionType permission in new[] { RRAppPermissionType.READ_PHONE_STATE, RRAppPermissionType.READ_EXTERNAL_STORAGE })
			{
				if (!permissions.IsPermitted(permission))
					permissions.AskPermission(permission);
			}
		}
	}
}
