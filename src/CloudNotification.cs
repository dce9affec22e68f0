using System;

// A message from the server, with the gems and coins it gives
[Serializable]
public class CloudNotification
{
	public string message;
	public int bonus_gems;
	public int bonus_coins;
}
