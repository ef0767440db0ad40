/*
 * Requests a time text from a fixed web address and returns what lies between its <BODY> and
 * </BODY> tags, with newlines removed. GetSeverTime waits by polling the request for up to ten
 * seconds and returns null on timeout or when the tags are missing or out of order.
 */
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
        DateTime limit = DateTime.Now.AddSeconds(10);

        for (; ; )
        {
            if (www.isDone)
            {
                int start = www.text.IndexOf("<BODY>");
                int end = www.text.IndexOf("</BODY>");
                if (start < 0 || end < start) { return null; }
                string date = www.text.Substring(start + "<BODY>".Length, end - (start + "<BODY>".Length));

                return date.Replace("\n", string.Empty);
            }
            if (DateTime.Now > limit) { return null; }
        }
    }

    public static DateTime GetSeverDateTime()
    {
        return DateTime.Now;
    }
}
