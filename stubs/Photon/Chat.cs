// Stand-in for Photon Chat (ExitGames.Client.Photon.Chat): clients on channels kept by the in-process PhotonServer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
    public enum ChatState { Uninitialized, ConnectedToFrontEnd, Disconnected }

    public static class ChatUserStatus
    {
        public const int Online = 2;
    }

    public class AuthenticationValues
    {
        public AuthenticationValues(string userId) { UserId = userId; }
        public string UserId { get; set; }
    }

    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public class ChatChannel
    {
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();

        // One "sender: message" line per message.
        public string ToStringMessages()
        {
            return string.Join("\n", Senders.Select((s, i) => s + ": " + Messages[i]));
        }
    }

    // Callbacks wait in a queue until the game calls Service().
    public class ChatClient
    {
        readonly IChatClientListener listener;
        readonly List<Action> queue = new List<Action>();
        readonly Dictionary<string, ChatChannel> channels = new Dictionary<string, ChatChannel>();

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
        }

        /// <summary>
        /// Setting this has no effect in this stub. In Photon Chat it makes sending run on a
        /// background thread.
        /// </summary>
        public bool UseBackgroundWorkerForSending { get; set; }
        public string UserId { get; private set; }
        public ChatState State { get; private set; }

        /// <summary>
        /// appId and appVersion are ignored and no server is contacted. In Photon Chat the app id
        /// picks the application the client connects to.
        /// </summary>
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (PhotonServer.chatClients.Contains(this)) return false;
            UserId = authValues?.UserId;
            PhotonServer.chatClients.Add(this);
            queue.Add(() =>
            {
                if (!PhotonServer.chatClients.Contains(this)) return;
                State = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(State);
                listener.OnConnected();
            });
            return true;
        }

        public bool Subscribe(string[] channelNames)
        {
            if (State != ChatState.ConnectedToFrontEnd) return false;
            foreach (var name in channelNames)
                if (!channels.ContainsKey(name)) channels[name] = new ChatChannel();
            queue.Add(() => listener.OnSubscribed(channelNames, channelNames.Select(n => true).ToArray()));
            return true;
        }

        /// <summary>
        /// The status is ignored and nothing is sent. In Photon Chat the status goes to the server,
        /// which passes it on to the users who follow this one.
        /// </summary>
        public bool SetOnlineStatus(int status)
        {
            return State == ChatState.ConnectedToFrontEnd;
        }

        // Goes to every client subscribed to the channel, this one included.
        public bool PublishMessage(string channelName, object message)
        {
            if (State != ChatState.ConnectedToFrontEnd) return false;
            if (!channels.ContainsKey(channelName))
            {
                listener.DebugReturn(DebugLevel.ERROR, "PublishMessage: not subscribed to " + channelName);
                return false;
            }
            PhotonServer.PublishChat(UserId, channelName, message);
            return true;
        }

        public bool TryGetChannel(string channelName, out ChatChannel channel)
        {
            return channels.TryGetValue(channelName, out channel);
        }

        public void Disconnect()
        {
            if (!PhotonServer.chatClients.Remove(this)) return;
            State = ChatState.Disconnected;
            queue.Add(() =>
            {
                listener.OnChatStateChange(State);
                listener.OnDisconnected();
            });
        }

        public void Service()
        {
            var now = queue.ToArray();
            queue.Clear();
            foreach (var action in now) action();
        }

        internal void Receive(string channelName, string sender, object message)
        {
            ChatChannel channel;
            if (!channels.TryGetValue(channelName, out channel)) return;
            queue.Add(() =>
            {
                channel.Senders.Add(sender);
                channel.Messages.Add(message);
                listener.OnGetMessages(channelName, new[] { sender }, new[] { message });
            });
        }
    }
}
