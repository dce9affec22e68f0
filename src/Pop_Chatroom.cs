/*
 * Runs a shared chat room. While the player is signed in, it listens for new children under the
 * ChatRoom node, parses each as a ChatroomJSONItem, cleans it and shows it by recycling the oldest
 * of a fixed set of rows. Sending pushes a new child under the same node, so a sent message is
 * shown when the listener reports it, not directly. Firebase also reports every existing child
 * when the listener is attached, so the latest messages fill the rows on open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine.UI;
using Firebase.Database;

public class Pop_Chatroom : UI_Screen_Base
{
    [SerializeField] List<Pop_ChatroomItem> items;
    [SerializeField] private Pop_ChatroomYourItem yourInput;
    [SerializeField] private string[] badWords;
    [SerializeField] string badWordReplacement;
    
    int numReceived;
    /// <summary>
    /// Set only when the handler was attached, so OnDestroy detaches only what Awake attached.
    /// </summary>
    bool isListening;
    string db_chatroomRoot = "ChatRoom";

    private void Awake()
    {
        numReceived = 0;
        if (!FirebaseHelper.IsLoggedIn())
        {
            return;
        }
        DatabaseReference reference = FirebaseDatabase.DefaultInstance
                                    .RootReference.Child(db_chatroomRoot);
        reference.ChildAdded += ChatItemAdded;
        isListening = true;
    }

    private void OnDestroy()
    {
        if (!isListening)
        {
            return;
        }
        DatabaseReference reference = FirebaseDatabase.DefaultInstance
                                .RootReference.Child(db_chatroomRoot);
        reference.ChildAdded -= ChatItemAdded;
    }

    void ChatItemAdded(object sender, Firebase.Database.ChildChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        DataSnapshot snapshot = args.Snapshot;
        string json = snapshot.GetRawJsonValue();

        ChatroomJSONItem chatroomJSONItem = JsonUtility.FromJson<ChatroomJSONItem>(json);
        chatroomJSONItem.Sanitize();
        ReceiveJSONMessage(chatroomJSONItem);
    }

    public override void InitScreen()
    {
        InitScreenBase();        
        yourInput.Init(this, true);
        int count = 0;
        foreach(Pop_ChatroomItem item in items)
        {
            item.Init(this, count);
            count++;
        }
        TNAnalytics.LogScreen(this.name);
    }

    public void ReceiveJSONMessage(ChatroomJSONItem message)
    {
        message.Sanitize();
        message.message = ReplaceBadWords(message.message);
        DisplayNewMessage(message.userID, message.name, message.message, message.date, message.imageURL);
        numReceived++;
    }

    public void DisplayNewMessage(string userID, string userName, string text, string dateTime, string imageURL)
    {
        // Rotates the row list: with rows [A, B, C], A moves to the end, giving [B, C, A], and
        // becomes the last sibling, so the newest message is drawn last in the layout. Needs at
        // least one row.
        Pop_ChatroomItem topItem = items[0];
        items.RemoveAt(0);
        items.Add(topItem);
        topItem.transform.SetAsLastSibling();
        items[items.Count-1].Set(userID, userName, text, dateTime, imageURL);
    }

    string ReplaceBadWords(string message)
    {
        foreach (var word in badWords)
        {
            message = ReplaceCaseInsensitive(message, word, badWordReplacement);
        }
        return message;
    }

    string ReplaceCaseInsensitive(string input, string search, string replacement)
    {
        // Escape makes the word match literally, and doubling $ stops the replacement being read
        // as a group reference. Matches also occur inside longer words: with the word abc and the
        // replacement ***, xABCy becomes x***y.
        return Regex.Replace(
            input,
            Regex.Escape(search),
            replacement.Replace("$", "$$"),
            RegexOptions.IgnoreCase
        );
    }

    public void SendChatMessage(string message, string url)
    {
        string name = FirebaseHelper.GetUserName(false);
        if (name == string.Empty)
        {
            name = "Player";
        }
        Debug.Log("SendMessage");
        // The date is UTC, formatted by ToString in the current culture.
        ChatroomJSONItem chatroomJSONItem = new ChatroomJSONItem()
        {
            name = name,
            userID = FirebaseHelper.GetUserID(),
            imageURL = FirebaseHelper.GetUserPhotoUrlString(),
            date = System.DateTime.UtcNow.ToString(),
            message = ReplaceBadWords(message)
        };
        chatroomJSONItem.Sanitize();

        // Without a signed-in user nothing is written; the message appears only on this device,
        // with a placeholder ID and no avatar.
        if (!FirebaseHelper.IsLoggedIn())
        {
            DisplayNewMessage("12345",
                name,
                chatroomJSONItem.message,
                System.DateTime.UtcNow.ToString(),
                string.Empty);
            return;
        }

        Debug.Log("SendMessage2");

        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(
                        Firebase.FirebaseApp.DefaultInstance,
                        "https://scores-db.example");

        DatabaseReference reference =
            FirebaseDatabase.
            DefaultInstance.
            RootReference.
            Child(db_chatroomRoot);
        // Push generates a fresh unique key, so each message becomes its own child and triggers
        // ChildAdded.
        string id = reference.Push().Key;
        string json = JsonUtility.ToJson(chatroomJSONItem);
        reference.Child(id).SetRawJsonValueAsync(json);
    }

    void Update()
    {
        
    }    

    
}
