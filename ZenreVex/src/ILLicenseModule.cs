using System.Runtime.CompilerServices;

internal class ILLicenseModule
{
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public ILLicenseModule()
	{
		// Each construction calls Protection.Runtime.Initialize, so every new instance repeats
		// that call.
		Protection.Runtime.Initialize();
	}
	/// <summary>
	/// Returns a constant; no state or input changes either result.
	/// </summary>
	internal static bool AlwaysTrue()
	{
		return true;
	}
	internal static bool AlwaysFalse()
	{
		return false;
	}
}
