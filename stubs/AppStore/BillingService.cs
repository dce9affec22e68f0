// Stand-in for the app store's billing service: connects, lists no prices and answers every purchase unpaid; only a test's own call (PayNextPurchase) makes it pay once.
using System;

namespace AppStore
{
	public static class BillingService
	{
		static int paidAnswersLeft;

		public static void Connect(Action<bool> onConnected)
		{
			onConnected(true);
		}

		// no store listing here, so no price
		public static string GetPrice(string productId)
		{
			return string.Empty;
		}

		public static void Purchase(string productId, Action<string, bool> onAnswer)
		{
			bool paid = paidAnswersLeft > 0;
			if (paid)
			{
				paidAnswersLeft--;
			}
			onAnswer(productId, paid);
		}

		// for tests only: the next purchase is answered paid
		public static void PayNextPurchase()
		{
			paidAnswersLeft++;
		}

		// for tests only: back to answering unpaid
		public static void Reset()
		{
			paidAnswersLeft = 0;
		}
	}
}
