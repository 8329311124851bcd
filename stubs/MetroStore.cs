// Stand-in for the Windows Store plugin's listing information, under both vendor names that the
// code names it by (AMG.MetroStore, NORDEVEX.MetroStore); the game names it only as an optional
// parameter.
namespace AMG.MetroStore
{
	public class AMGListingInformation
	{
	}
}

namespace NORDEVEX.MetroStore
{
	public class NORDEVEXListingInformation
	{
	}
}
