/*
 * Writes a licence notice naming the holder into the attached text. The line spacing then depends
 * on a sum of the holder name's character codes.
 */
using System;

using UnityEngine;

public class Registree : MonoBehaviour
{
    public void Awake()
    {
		var text = guiText;
        int cam = 0;

		string info = "???";
		foreach (char c in info)
		{
            int value = (int)c;
            // Adds each character's numeric code to cam.
            cam += value;
		}

		try {
     		text.text = string.Format(
                       "This copy of the Diamond Dan executable has been licensed to {0}.\n"+
                       "This version is for review purposes only. Do not distribute.\n" +
                       "The executable has been visibly and invisibly protected.\n\n" +
					   "Copyright (c) 2010 Torlatec Games. All rights reserved.", 
			        info
				);
		} catch (Exception e) {
				// Shows the message and stack trace in the text itself before rethrowing.
				text.text = e.Message + "\n" + e.StackTrace + "\n";
			throw;
		}

		// A sum other than 827 tightens line spacing to 0.85; otherwise spacing is left as it was.
		if(cam != 827) {
			text.lineSpacing = 0.85f;
		} 
    }

    void TestHandler(string condition, string stackTrace, LogType type)
    {
        // Appends each condition on its own line.
        guiText.text += "\n" + condition;
    }
}
