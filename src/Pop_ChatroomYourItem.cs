/*
 * Sets up one chat row either as an editable input row with a send button or as a read-only
 * message row, and forwards typed text to the owning chatroom. Init must run before sending,
 * because it stores the chatroom reference and wires the send button.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class Pop_ChatroomYourItem : MonoBehaviour
{
    [SerializeField]
    public TextMeshProUGUI nameText;

    [SerializeField]
    public TextMeshProUGUI messageText;

    [SerializeField]
    public InputField input;

    [SerializeField]
    public Button sendMessageButton;

    bool isInput = false;

    private Pop_Chatroom chatroom;

    public void Init(Pop_Chatroom _chatroom, bool _isInput)
    {
        chatroom = _chatroom;
        isInput = _isInput;

        if (nameText != null)
        {
            nameText.text = String.Empty;
        }
        // Only nameText is null-checked; messageText and input must always be assigned.
        messageText.text = String.Empty;

        if (isInput)
        {
            /* Activate */
            input.gameObject.SetActive(true);
            messageText.gameObject.SetActive(false);
            if (sendMessageButton != null)
            {
                sendMessageButton.gameObject.SetActive(true);
            }
            if (sendMessageButton != null)
            {
                // The send handler is hooked up only in input mode, so read-only rows never send.
                UIHelper.AddButton(sendMessageButton, SendMessageButtonPressed, true);
            }
        }
        else
        {
            input.gameObject.SetActive(false);
            messageText.gameObject.SetActive(true);
            if (sendMessageButton != null)
            {
                sendMessageButton.gameObject.SetActive(false);
            }
        }
    }

    void SendMessageButtonPressed()
    {
        // An empty field sends nothing, so pressing send with no text has no effect.
        if (input.text == String.Empty)
        {
            return;
        }

        Debug.Log("send message button pressed");
        chatroom.SendChatMessage(input.text, String.Empty);
        // The field is cleared after handing the text off, ready for the next message.
        input.text = String.Empty;
    }
}
