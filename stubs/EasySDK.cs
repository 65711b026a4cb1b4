// Stand-in for the EasySDK phone bridge: prints what the phone would be asked to do. CallExit
// leaves the app, so the start stops once it is called.
using System;

public static class EasySDK {

	public static bool exited;

	public static void CallShare (string text) {
		Console.WriteLine("share: " + text);
	}

	public static void CallFeedBack () {
		Console.WriteLine("feedback");
	}

	public static void CallExit () {
		Console.WriteLine("exit");
		exited = true;
	}
}
