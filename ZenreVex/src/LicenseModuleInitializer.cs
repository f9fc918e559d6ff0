using System.Runtime.CompilerServices;

internal static class LicenseModuleInitializer
{
	/// <summary>
	/// Runs when the assembly is loaded, before any of its code, as the protector's module does.
	/// </summary>
	[ModuleInitializer]
	internal static void Initialize()
	{
		new ILLicenseModule();
	}
}
