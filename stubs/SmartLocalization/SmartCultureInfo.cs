// Stand-in for the localization asset's description of a language. The game only names the type
// (an unused list), so it holds nothing.
namespace SmartLocalization
{
	public class SmartCultureInfo
	{
	}
}
