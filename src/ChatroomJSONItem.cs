/*
 * Carries one chat message in the shape stored in the database and read back with JsonUtility;
 * Sanitize cleans only the name and message text.
 */
using UnityEngine;
using System;

[Serializable]
 public class ChatroomJSONItem
{
    public string userID;
    public string name;
    public string message;
    public string imageURL;
    public string date;

    public ChatroomJSONItem()
    {
        userID = string.Empty;
        name = string.Empty;
        message = string.Empty;
        imageURL = string.Empty;
        date = string.Empty;
    }

    public void Sanitize()
    {
        name = GameVars.SanitizeString(name);
        message = GameVars.SanitizeString(message);
    }

}
