/*
 * Declares a generic callback whose onResult receives a value of a Result type R.
 */
namespace Com.Google.Android.Gms.Common.Api
{

  using IJavaObject = UnityEngine.AndroidJavaObject;
  using Com.Google.Android.Gms.Common.Api.Proxy;
  using Com.Google.Android.Gms.Common.Api.Utility;

  public interface ResultCallback<R> where R : Result
  {
    void onResult(R arg_Result_1);
  }
}
