/*
 * Static helpers call Android Java code from Unity through JNI proxies to share content and to
 * read the country, package name and version code. Each method opens its Java class and
 * current-activity proxies in using blocks, so they are disposed as soon as the call returns.
 */
using UnityEngine;

public class AndroidAPI : MonoBehaviour
{
	public static void Share(string content, string filepath)
	{
		using (AndroidJavaClass jc_sm = new AndroidJavaClass("com.jaldavel.unity.ShareManager"))
		using (AndroidJavaClass jc_up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc_up.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			// The current activity goes first, then the content and file path, to the static share
			// method.
			jc_sm.CallStatic("share", jo, content, filepath);
		}
	}
	
	public static string getCountry()
	{
		using (AndroidJavaClass jc_sm = new AndroidJavaClass("com.jaldavel.unity.ShareManager"))
		{
			return jc_sm.CallStatic<string>("getCountry");
		}
	}
	public static string getPackageName()
	{
		using (AndroidJavaClass jc_up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc_up.GetStatic<AndroidJavaObject>("currentActivity"))
		// getPackageName returns a Java String proxy, and toString converts it to a C# string.
		using (AndroidJavaObject package = jo.Call<AndroidJavaObject>("getPackageName"))
		{
			return package.Call<string>("toString"); 
		}
	}
	public static int getVersionCode()
	{
		using (AndroidJavaClass jc_sm = new AndroidJavaClass("com.jaldavel.unity.ShareManager"))
		using (AndroidJavaClass jc_up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject jo = jc_up.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			// The activity is passed as the only argument, and the Java int is returned as is.
			return jc_sm.CallStatic<int>("getVersionCode", jo);
		}
	}
}
