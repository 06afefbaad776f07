// Plain stand-in for the Firebase SDK (app set-up, push messaging, dynamic links), for running the game here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseApp
    {
        public static DependencyTask CheckAndFixDependenciesAsync()
        {
            return new DependencyTask();
        }
    }

    // The dependency check, finished at once. What the caller continues it with runs on the thread pool,
    // as in Unity; the frame driver waits for it (a fault too) before the next frame.
    public class DependencyTask : Task<DependencyStatus>
    {
        internal DependencyTask() : base(() => DependencyStatus.Available)
        {
            RunSynchronously();
        }

        public new Task ContinueWith(Action<Task<DependencyStatus>> continuation)
        {
            Task next = base.ContinueWith(continuation);
            Host.Track(next.ContinueWith(done => { }));
            return next;
        }
    }

    // An event whose handlers may be added from any thread (the game adds one in a task continuation);
    // what is raised while nobody listens is held, as the SDK holds it, until the first frame with a listener.
    internal class HeldEvent<T> where T : EventArgs
    {
        readonly List<EventHandler<T>> handlers = new List<EventHandler<T>>();

        public HeldEvent()
        {
            Host.OnReset += () => { lock (handlers) handlers.Clear(); };
        }

        public void Add(EventHandler<T> handler) { lock (handlers) handlers.Add(handler); }
        public void Remove(EventHandler<T> handler) { lock (handlers) handlers.Remove(handler); }
        public bool Has(EventHandler<T> handler) { lock (handlers) return handlers.Contains(handler); }

        public void Raise(T args)
        {
            Host.Later(() =>
            {
                EventHandler<T>[] now;
                lock (handlers) now = handlers.ToArray();
                if (now.Length == 0)
                {
                    Raise(args);
                }
                foreach (EventHandler<T> handler in now)
                {
                    handler(null, args);
                }
            });
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public string From { get; internal set; }
        public IDictionary<string, string> Data { get; internal set; }
        public string MessageId { get; internal set; }
        public string MessageType { get; internal set; }
        public byte[] RawData { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; internal set; }
    }

    public static class FirebaseMessaging
    {
        static readonly HeldEvent<TokenReceivedEventArgs> tokenReceived = new HeldEvent<TokenReceivedEventArgs>();
        static readonly HeldEvent<MessageReceivedEventArgs> messageReceived = new HeldEvent<MessageReceivedEventArgs>();

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived.Add(value);
                Host.Later(() =>
                {
                    if (tokenReceived.Has(value))
                    {
                        value(null, new TokenReceivedEventArgs { Token = InstallToken() });
                    }
                });
            }
            remove { tokenReceived.Remove(value); }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add { messageReceived.Add(value); }
            remove { messageReceived.Remove(value); }
        }

        // Stand-in-only: a push message with this data arrives, as the phone would hand it on.
        public static void Deliver(IDictionary<string, string> data, string from = "/topics/all")
        {
            var copy = new Dictionary<string, string>(data);
            messageReceived.Raise(new MessageReceivedEventArgs
            {
                Message = new FirebaseMessage
                {
                    From = from,
                    Data = copy,
                    MessageId = Guid.NewGuid().ToString("N"),
                    RawData = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(copy))
                }
            });
        }

        // This install's registration token: made once, then kept in persistentDataPath.
        static string InstallToken()
        {
            string path = Path.Combine(Application.persistentDataPath, "firebase-token.txt");
            if (!File.Exists(path))
            {
                string token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(105)).Replace('+', '-').Replace('/', '_');
                File.WriteAllText(path, token);
            }
            return File.ReadAllText(path).Trim();
        }
    }
}

namespace Firebase.DynamicLinks
{
    public class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }

    public static class DynamicLinks
    {
        static readonly HeldEvent<ReceivedDynamicLinkEventArgs> linkReceived = new HeldEvent<ReceivedDynamicLinkEventArgs>();

        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived
        {
            add { linkReceived.Add(value); }
            remove { linkReceived.Remove(value); }
        }

        // Stand-in-only: the app is opened from this link.
        public static void Deliver(string url)
        {
            linkReceived.Raise(new ReceivedDynamicLinkEventArgs { ReceivedDynamicLink = new ReceivedDynamicLink { Url = new Uri(url) } });
        }
    }
}
