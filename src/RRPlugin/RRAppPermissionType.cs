namespace RRPlugin
{
	public enum RRAppPermissionType
	{
		READ_PHONE_STATE,
		READ_EXTERNAL_STORAGE,
		Location
	}
}
