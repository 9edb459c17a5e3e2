namespace ChartboostSDK
{
	/// <summary>
	/// Values are explicit, so reordering members does not change them.
	/// </summary>
	public enum CBStatusBarBehavior
	{
		Ignore					= 0, // Resize any WebViews to the native fullscreen setting
		RespectButtons 			= 1, // Resize any WebViews to the system visible display space (hiding navigation buttons)
		Respect					= 2  // Resize any WebViews to the system visible display space (keeping navigation buttons)
	}
}
