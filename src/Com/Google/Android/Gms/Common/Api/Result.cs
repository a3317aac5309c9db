/*
 * Declares the Result interface, whose implementers report a Status through getStatus.
 */
namespace Com.Google.Android.Gms.Common.Api
{

  using IJavaObject = UnityEngine.AndroidJavaObject;
  using Com.Google.Android.Gms.Common.Api.Proxy;
  using Com.Google.Android.Gms.Common.Api.Utility;

  public interface Result
  {
    Status getStatus();
  }
}
