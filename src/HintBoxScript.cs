/*
 * Shows hints in a box with a title, a title shadow and word-wrapped text, reached through the
 * static main set in Awake. SetTempText shows a title and text at once. SetPermanentText stores a
 * title and text but shows only the permanent title, and RestorePermanent clears the title pair
 * and shows the stored text again. The back button's text, texture and sparkle are switched
 * together.
 */
using System;
using UnityEngine;

public class HintBoxScript : MonoBehaviour
{
    public static HintBoxScript main;

    public GUIText guiText;
    public GUIText guiTitle;
    public GUIText guiTitleShadow;
    public GUIText permTitle;

    public bool neverShowBackButton;
    public GUIText backText;
    public GUITexture backTexture;
    public GUITexture backSparkle;
    
    public int lineLength = 200;

    string _permTitle;
    string _permText;

    public bool showBackButton
    {
        get { return backTexture.enabled; }
        // neverShowBackButton overrides any request to show the button, and the getter reads only
        // the texture's state.
        set { var on = value && !neverShowBackButton; backText.enabled = on; backSparkle.enabled = on; backTexture.enabled = on; }
    }

    public void Awake()
    {
        main = this;
    }

    public void Update()
    {
    }

    public void OnDisable()
    {
        if (enabled) main = null;
    }

    public void SetTempText(string title, string text)
    {
        guiTitle.text = title;
        guiTitleShadow.text = title;
        SetText(text);
    }

    public void SetPermanentText(string title, string text)
    {
        _permTitle = title;
        _permText = text;
        permTitle.text = _permTitle;
    }

    public void RestorePermanent()
    {
        guiTitle.text = "";
        guiTitleShadow.text = "";
        SetText(_permText);
    }

    /// <summary>
    /// Wraps words by measuring the rendered width after each word is added, in screen pixels
    /// against lineLength. Null or empty text clears the box.
    /// </summary>
    private void SetText(string text)
    {
        if (string.IsNullOrEmpty(text)) 
        {
            guiText.text = ""; 
            return; 
        }

        string[] words = text.Split(' ');
        string res = "";
        for (int i = 0; i < words.Length; i++)
        {
            var cw = words[i].Trim();
            if (i == 0)
            {
                res = words[0];
                guiText.text = res;
            }
            if (i > 0)
            { 
                res += " " + cw;
                guiText.text = res;
            }
            var rect = guiText.GetScreenRect();
            if (rect.width > lineLength)
            {
                // Cuts the last word and puts it on a new line. With res "a b c" too wide, this
                // gives "a b " plus a newline and "c"; the space before the break stays.
                res = res.Substring(0, res.Length - cw.Length);
                res += "\n" + cw;
                guiText.text = res;
            }
        }
    }
}
