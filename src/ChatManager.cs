/*
 * Connects the local Photon player to a Photon Chat channel named after the current room,
 * publishes lines typed into an input field, and mirrors the channel's message history into two
 * Text elements. InitializeChatManager must run first: it stores the UI references, reads the
 * nickname and room name, hooks the input field and starts the connection. OnConnected then
 * subscribes to the one channel, and each incoming batch makes ShowChannel rewrite both texts.
 * Update polls the client every frame, and OnDestroy and OnApplicationQuit disconnect it.
 */
using ExitGames.Client.Photon.Chat;
using UnityEngine;
using UnityEngine.UI;

public class ChatManager : MonoBehaviour, IChatClientListener
{
    ChatClient chatClient;
    InputField inputText;
    Text chatText;
    Text inGameChatText;
    string userName;
    /// <summary>
    /// Holds exactly one entry, the room name; subscribing and publishing both use it.
    /// </summary>
    string[] channelNames;

    public void InitializeChatManager(InputField inputText, Text chatText, Text inGameChatText)
    {
        this.inputText = inputText;
        this.chatText = chatText;
        this.inGameChatText = inGameChatText;
        userName = PhotonNetwork.player.NickName;
        channelNames = new string[1];
        channelNames[0] = PhotonNetwork.room.Name;

        // onEndEdit also fires when the field loses focus, so SendText runs then too; empty text
        // is dropped later in SendChatMessage.
        inputText.onEndEdit.AddListener(SendText);

        Connect();
    }

    void Connect() {
        chatClient = new ChatClient(this);
        chatClient.UseBackgroundWorkerForSending = true;
        // The nickname is the chat user id, so players in the room are told apart by nickname.
        chatClient.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, GameManager.version, new AuthenticationValues(userName));
        Debug.Log("Connecting as: " + userName);
    }

    public void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        Debug.Log("DebugReturn " + level + " message " + message);
    }

    public void OnDisconnected()
    {
        Debug.Log("OnDisconnected");
        SendChatMessage("Disconnected");
    }

    public void OnConnected()
    {
        Debug.Log("OnConnected");
        // Subscribing waits for this callback because the client can only accept operations once
        // connected.
        chatClient.Subscribe(channelNames);
        chatClient.SetOnlineStatus(ChatUserStatus.Online);
    }

    public void OnChatStateChange(ChatState state)
    {
        Debug.Log("OnChatStateChange " + state);
    }

    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        // The senders and messages arguments are ignored; the whole stored history of the channel
        // is redrawn instead.
        ShowChannel(channelName);
    }

    public void ShowChannel(string channelName)
    {
        if (string.IsNullOrEmpty(channelName))
        {
            return;
        }

        ChatChannel channel = null;
        bool found = this.chatClient.TryGetChannel(channelName, out channel);
        if (!found)
        {
            Debug.Log("ShowChannel failed to find channel: " + channelName);
            return;
        }

        // Both lobby and in-game texts get the same formatted history, replacing what they showed
        // before.
        inGameChatText.text = chatText.text = channel.ToStringMessages();
    }


    public void OnPrivateMessage(string sender, object message, string channelName)
    {
    }

    public void OnSubscribed(string[] channels, bool[] results)
    {
    }

    public void OnUnsubscribed(string[] channels)
    {
    }

    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
    }

    void SendText(string text)
    {

        SendChatMessage(text);

        // The field is cleared even when nothing was published.
        inputText.text = string.Empty;
    }

    private void SendChatMessage(string inputLine)
    {
        if (string.IsNullOrEmpty(inputLine))
        {
            return;
        }

        this.chatClient.PublishMessage(channelNames[0], inputLine);
    }

    public void OnDestroy()
    {
        // chatClient stays null if InitializeChatManager never ran, so this guard avoids a null
        // reference.
        if (this.chatClient != null)
        {
            this.chatClient.Disconnect();
        }
    }

    // To stop chatclient on exit
    public void OnApplicationQuit()
    {
        if (this.chatClient != null)
        {
            this.chatClient.Disconnect();
        }
    }

    public void Update()
    {
        if (this.chatClient != null)
        {
            // Callbacks such as OnConnected and OnGetMessages are only delivered while Service is
            // polled here.
            this.chatClient.Service();      // make sure to call this regularly! it limits effort internally, so calling often is ok!            
        }
    }
}
