/*
 * Holds one news message with its key, sender ID and name; Clone builds a new item holding the
 * same four string values.
 */
using UnityEngine;

public class NewsFeedItem
{
    public string key;
    public string userID;
    public string message;
    public string name;

    public NewsFeedItem(string _key, string _userID, string _message, string _name)
    {
        key = _key;
        userID = _userID;
        message = _message;
        name = _name;
    }

    public NewsFeedItem Clone()
    {
        return new NewsFeedItem(key, userID, message, name);
    }
}
