// Stand-in for MAUI's MessagingCenter, which is internal in Microsoft.Maui.Controls on net10.0 (public on
// the phone targets the app was written for). This public one, in the same namespace, is the one the
// compiler picks. A message goes to the subscribers of that message whose sender type (and argument
// type) are the ones it is sent with; a subscriber is held weakly, its callbacks as long as it lives.
using System.Runtime.CompilerServices;

namespace Microsoft.Maui.Controls;

public static class MessagingCenter
{
	sealed class Subscription(string message, Type senderType, Type argsType, object source, Delegate callback)
	{
		public string Message { get; } = message;
		public Type SenderType { get; } = senderType;
		public Type ArgsType { get; } = argsType;
		public object Source { get; } = source;
		public Delegate Callback { get; } = callback;
	}

	static readonly object Gate = new();
	static readonly ConditionalWeakTable<object, List<Subscription>> Subscribers = new();

	public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null) where TSender : class
	{
		ArgumentNullException.ThrowIfNull(callback);
		Add(subscriber, new Subscription(message, typeof(TSender), null, source, callback));
	}

	public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, TSender source = null) where TSender : class
	{
		ArgumentNullException.ThrowIfNull(callback);
		Add(subscriber, new Subscription(message, typeof(TSender), typeof(TArgs), source, callback));
	}

	public static void Send<TSender>(TSender sender, string message) where TSender : class
	{
		ArgumentNullException.ThrowIfNull(sender);
		foreach (var subscription in Matching(message, typeof(TSender), null, sender))
			((Action<TSender>)subscription.Callback)(sender);
	}

	public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
	{
		ArgumentNullException.ThrowIfNull(sender);
		foreach (var subscription in Matching(message, typeof(TSender), typeof(TArgs), sender))
			((Action<TSender, TArgs>)subscription.Callback)(sender, args);
	}

	public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class =>
		Remove(subscriber, message, typeof(TSender), null);

	public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class =>
		Remove(subscriber, message, typeof(TSender), typeof(TArgs));

	static void Add(object subscriber, Subscription subscription)
	{
		ArgumentNullException.ThrowIfNull(subscriber);
		ArgumentNullException.ThrowIfNull(subscription.Message, "message");
		lock (Gate)
			Subscribers.GetOrCreateValue(subscriber).Add(subscription);
	}

	static void Remove(object subscriber, string message, Type senderType, Type argsType)
	{
		ArgumentNullException.ThrowIfNull(subscriber);
		ArgumentNullException.ThrowIfNull(message);
		lock (Gate)
			if (Subscribers.TryGetValue(subscriber, out var subscriptions))
				subscriptions.RemoveAll(s => s.Message == message && s.SenderType == senderType && s.ArgsType == argsType);
	}

	/// <summary>The live subscriptions the message goes to; one removed while the message is delivered is skipped.</summary>
	static IEnumerable<Subscription> Matching(string message, Type senderType, Type argsType, object sender)
	{
		ArgumentNullException.ThrowIfNull(message);
		List<(List<Subscription> Owner, Subscription Subscription)> matching = [];
		lock (Gate)
			foreach (var (_, subscriptions) in Subscribers)
				foreach (var s in subscriptions)
					if (s.Message == message && s.SenderType == senderType && s.ArgsType == argsType && (s.Source == null || ReferenceEquals(s.Source, sender)))
						matching.Add((subscriptions, s));

		foreach (var (owner, subscription) in matching)
		{
			bool stillSubscribed;
			lock (Gate)
				stillSubscribed = owner.Contains(subscription);
			if (stillSubscribed)
				yield return subscription;
		}
	}
}
