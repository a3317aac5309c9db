// Stand-in for the Java bridge types that the vendored Google interfaces in src/ name.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status {}
	public class GoogleApiClient {}
	public class PendingResult<R> {}
}

namespace Com.Google.Android.Gms.Common.Api.Proxy
{
	public class JavaObjWrapper {}
}

namespace Com.Google.Android.Gms.Common.Api.Utility
{
	public class JavaInterfaceProxy {}
}

namespace GooglePlayGames.Native.PInvoke
{
	public class BaseReferenceHolder {}
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject {}
}
