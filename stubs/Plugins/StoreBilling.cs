// Stand-in for the app store's billing plug-in. There is no store here: it is always there to be
// asked, and every purchase is answered unpaid. Only a test can have the next purchase paid, through
// PayNext, which nothing outside the tests can reach.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class StoreBilling
{
	static bool payNext;

	public static bool IsAvailable()
	{
		return true;
	}

	/// <summary>Buys one product; done gets the product id and whether it was paid.</summary>
	public static void Purchase(string productId, Action<string, bool> done)
	{
		bool paid = payNext;
		payNext = false;
		UnityEngine.Debug.Log("Store: " + productId + (paid ? " paid" : " unpaid"));
		done(productId, paid);
	}

	/// <summary>The next purchase is paid: for tests only.</summary>
	internal static void PayNext()
	{
		payNext = true;
	}
}
