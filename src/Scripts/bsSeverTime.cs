using System;
using UnityEngine;


//-- Access Class --//
/// <summary>
/// サーバーから時間情報を取る
/// </summary>
public static class bsSeverTime
{
    public static string Url = "https://ntp-a1.nict.go.jp/cgi-bin/ntp";
    public static string GetSeverTime()
    {
        WWW www = new WWW(Url);

        for (; ; )
        {
            if (www.isDone)
            {
                int start = www.text.IndexOf("<BODY>");
                int end = www.text.IndexOf("</BODY>");
                string date = www.text.Substring(start + "<BODY>".Length, end - (start + "<BODY>".Length));

                return date.Replace("\n", string.Empty);
            }
        }
    }

    public static DateTime GetSeverDateTime()
    {
        return DateTime.Now;
    }
}
