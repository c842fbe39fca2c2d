/*
 * Journal data for a diary page: three text parts and three picture numbers, each defaulting to
 * -1.
 */
using System;

[Serializable]
public class DiaryEntry : ContentBase<DiaryEntry>, IJournalData
{
    public string text1;
    public string text2;
    public string text3;
    public int pictureNumber1 = -1;
    public int pictureNumber2 = -1;
    public int pictureNumber3 = -1;
} 
