using UnityEngine;
using System.Collections;

public class MessageDisplayer : MonoBehaviour
{
	ArrayList messages = new ArrayList(); //it's not recommended to use arraylists but they won't be storing many messages.
		
	public void DisplayMessage(string message)
	{
		messages.Add(message);
		UpdateDisplay();
		// Each message schedules one removal 5 s later. A removal always drops the oldest message,
		// so each message shows for about 5 s.
		Invoke("DeleteOldestMessage", 5.0f);
	}
	
	void DeleteOldestMessage()
	{
		if(messages.Count > 0)
		{
			messages.RemoveAt(0);
			UpdateDisplay();
		}
	}
	
	void UpdateDisplay() // changes the display text to all message currently in our "messages" arraylist
	{
		string display = string.Empty;
		
		foreach(string m in messages)
		{
			display += m + "\n";
		}
		
		// Needs a legacy GUIText component on the same object.
		guiText.text = display;
	}
}
