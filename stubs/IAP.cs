// Stand-in for the in-app purchase plug-in (a billing service, not rebuilt): nothing has been
// bought, so restoring purchases restores nothing.
using System;
using UnityEngine;

public static class IAP
{
	public static void restoreCompletedTransactions(Action<string> onProductRestored)
	{
		Debug.Log("IAP: no purchases to restore");
	}
}
