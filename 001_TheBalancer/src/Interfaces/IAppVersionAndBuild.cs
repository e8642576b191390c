/*
 * Platform contract that returns the app version and build number as strings.
 */
namespace TheBalancer.Interfaces
{
	public interface IAppVersionAndBuild
	{
		string GetVersionNumber();
		string GetBuildNumber();
	}
}
