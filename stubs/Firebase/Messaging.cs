// Stand-in for Firebase.Messaging (Firebase Cloud Messaging, the server's push messages): this device's token, and the messages
// the local server sends to it, in files under persistentDataPath: fcm_device.json (the token, how many messages were delivered)
// and fcm_messages.jsonl (one message's data a line). Each message is delivered once: when the receiver registers, and while the
// game runs as lines are added.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Firebase.Messaging
{
	public class TokenReceivedEventArgs : EventArgs
	{
		public string Token { get; private set; }

		internal TokenReceivedEventArgs(string token)
		{
			Token = token;
		}
	}

	public class FirebaseMessage
	{
		public IDictionary<string, string> Data { get; internal set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; private set; }

		internal MessageReceivedEventArgs(FirebaseMessage message)
		{
			Message = message;
		}
	}

	public static class FirebaseMessaging
	{
		// the game adds its handler at each start; one added again is held once
		static readonly List<EventHandler<MessageReceivedEventArgs>> messageHandlers = new List<EventHandler<MessageReceivedEventArgs>>();
		static int registrations;
		static string seenPath;
		static long seenLength;

		class Device
		{
			public string Token;
			public int Delivered;
		}

		// the token is handed to each handler as it registers
		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add
			{
				string token = LoadDevice().Token;
				FirebaseApp.Dispatch(TaskScheduler.Current, () => value(null, new TokenReceivedEventArgs(token)));
			}
			remove { }
		}

		public static event EventHandler<MessageReceivedEventArgs> MessageReceived
		{
			add
			{
				messageHandlers.Remove(value);
				messageHandlers.Add(value);
				seenPath = null;
				int registration = ++registrations;
				TaskScheduler scheduler = TaskScheduler.Current;
				FirebaseApp.Dispatch(scheduler, () => Poll(scheduler, registration));
			}
			remove { messageHandlers.Remove(value); }
		}

		static string DevicePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "fcm_device.json"); }
		}

		static string MessagesPath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath, "fcm_messages.jsonl"); }
		}

		// this device's token, made at its first registration
		static Device LoadDevice()
		{
			if (File.Exists(DevicePath))
			{
				return JsonConvert.DeserializeObject<Device>(File.ReadAllText(DevicePath));
			}
			Random random = FirebaseApp.NewRandom();
			var device = new Device { Token = string.Concat(Enumerable.Range(0, 32).Select(i => random.Next(16).ToString("x"))) };
			SaveDevice(device);
			return device;
		}

		static void SaveDevice(Device device)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(DevicePath));
			File.WriteAllText(DevicePath, JsonConvert.SerializeObject(device));
		}

		// delivers the messages added since the last look, then looks again the next frame, while this is the newest registration
		static void Poll(TaskScheduler scheduler, int registration)
		{
			if (registration != registrations)
			{
				return;
			}
			string path = MessagesPath;
			FileInfo file = new FileInfo(path);
			long length = file.Exists ? file.Length : 0;
			if (path != seenPath || length != seenLength)
			{
				seenPath = path;
				seenLength = length;
				Deliver(path);
			}
			if (scheduler != TaskScheduler.Default)
			{
				Task.Factory.StartNew(() => Poll(scheduler, registration), CancellationToken.None, TaskCreationOptions.None, scheduler);
			}
		}

		static void Deliver(string path)
		{
			if (File.Exists(path) == false)
			{
				return;
			}
			Device device = LoadDevice();
			string[] lines = File.ReadAllLines(path).Where(line => line.Trim().Length > 0).ToArray();
			for (; device.Delivered < lines.Length; device.Delivered++)
			{
				var message = new FirebaseMessage { Data = JsonConvert.DeserializeObject<Dictionary<string, string>>(lines[device.Delivered]) };
				foreach (EventHandler<MessageReceivedEventArgs> handler in messageHandlers.ToArray())
				{
					// at once (this runs on the loop already), a failing handler logged
					FirebaseApp.Dispatch(TaskScheduler.Default, () => handler(null, new MessageReceivedEventArgs(message)));
				}
			}
			SaveDevice(device);
		}
	}
}
