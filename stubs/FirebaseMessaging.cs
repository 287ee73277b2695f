// Stands in for Firebase Cloud Messaging: subscriptions are accepted, no token or message ever arrives.
using System;

namespace Firebase.Messaging
{
	public class FirebaseMessage
	{
		public string From { get; set; }
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; set; }
	}

	public static class FirebaseMessaging
	{
#pragma warning disable 0067
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
		public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
#pragma warning restore 0067
	}
}
