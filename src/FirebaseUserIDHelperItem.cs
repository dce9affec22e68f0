/*
 * Plain record of a key, user id, message id and name; Clone returns a new item holding the same
 * four values.
 */
using UnityEngine;

public class FirebaseUserIDHelperItem {
	public string key;
	public string userID;
	public string messageID;
	public string name;

	public FirebaseUserIDHelperItem (string _key, string _userID, string _messageID, string _name) {
		key = _key;
		userID = _userID;
		messageID = _messageID;
		name = _name;
	}

	public FirebaseUserIDHelperItem Clone () {
		return (new FirebaseUserIDHelperItem (key, userID, messageID, name));
	}
}
