/*
 * One diary page of three text meshes and three picture renderers. Awake blanks the texts, and
 * SetText word-wraps a string by measuring the rendered width after each added word.
 */
using System;
using UnityEngine;

public class JournalDiaryEntry : JournalContent
{
    public JournalRenderTarget renderTarget;
    public Page page;

    internal DiaryEntry entry;

    public void Awake()
    {
        page.SetText(page.text1, "");
        page.SetText(page.text2, "");
        page.SetText(page.text3, "");
    }

    [Serializable]
    public class Page
    {
        public TextMesh text1;
        public TextMesh text2;
        public TextMesh text3;

        public Renderer picture1;
        public Renderer picture2;
        public Renderer picture3;

        public float lineLength = 7f;

        public void SetText(TextMesh textMesh, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                textMesh.text = "";
                return;
            }

            // Words are added one at a time. When the renderer bounds grow wider than lineLength,
            // the last word is cut off and re-added after a newline, so "aa bb cc" with cc
            // overflowing becomes "aa bb \ncc", keeping the space before the break.
            var parts = text.Split(' ');
            var s = "";
            for (var i = 0; i < parts.Length; i++)
            {
                var part = parts[i].Trim();
                if (i == 0)
                {
                    s = parts[0];
                    textMesh.text = s;
                }

                if (i > 0)
                {
                    s += " " + part;
                    textMesh.text = s;
                }

                if (textMesh.renderer.bounds.size.x > lineLength)
                {
                    s = s.Substring(0, s.Length - part.Length);
                    s += "\n" + part;
                    textMesh.text = s;
                }
            }
        }
    }
}
