using UnityEngine;

public class LocalizedTextMesh : MonoBehaviour
{
	private TextMesh textMesh;
	/// <summary>
	/// Keeps the untranslated source text, because ReloadText overwrites textMesh.text and must
	/// look it up again on each reload.
	/// </summary>
	private string originalText;
	public int lineLength = 100;
	
	public void Start()
	{
		textMesh = GetComponent<TextMesh>();
		
		// Only continue if we have a text mesh component
		if(textMesh != null)
		{
			originalText = textMesh.text;
			
			// This loads and assigns the localized text to the text mesh at runtime
			ReloadText();
		}
	}
	
	public void ReloadText()
	{
		if(textMesh != null)
		{
			string myText = Localization.Instance.GetText(originalText);
			
			// Parse buton controls out of the text
			myText = ParseTextForCommandCodes(myText);
			
			textMesh.text = Utility.WordWrapFormat(myText, lineLength);
		}
	}
	
	// Parses the text for any special commands. 
	public string ParseTextForCommandCodes(string text)
	{
		string returnString = string.Empty;
		bool commandCodeFound = false;
		string commandCode = string.Empty;

		// Text inside [ and ] is replaced, e.g. "Press [GameButton:X] now" becomes "Press " + the
		// button name for "X" + " now". Other codes are dropped, and an unclosed '[' drops the
		// rest of the text.
		for(int i=0; i<text.Length; i++)
		{
			if(commandCodeFound && !text[i].Equals(']'))
			{
				commandCode += text[i];
			}

			if(text[i].Equals('['))
			{
				commandCodeFound = true;
				// We don't want to append this to the returnString, so continue
				// to the next character to add to the return string
				continue;
			}
			else if(text[i].Equals(']'))
			{
				commandCodeFound = false;

				// Parse the command and add it to the returnString
				if(commandCode.Contains("GameButton:") == true)
				{
					// Only the part between the first and second colon is passed on.
					returnString += KeyboardControls.GetGameButtonName(commandCode.Split(':')[1]);
				}
				
				commandCode = string.Empty;
				
				// We don't want to append this to the returnString, so continue
				// to the next character to add to the return string
				continue;
			}
			
			// A stray ']' outside a code is dropped too.
			if(commandCodeFound == false && !text[i].Equals(']'))
			{
				returnString += text[i];
			}
		}
		
		return returnString;
	}
}
