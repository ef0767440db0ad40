// Stand-in for NICT's HTTP time page (https://ntp-a1.nict.go.jp/cgi-bin/ntp, service ended in
// 2022) that bsSeverTime.GetSeverTime() reads. It answers any GET with "<BODY>\n" + NTP seconds
// (seconds since 1900-01-01 UTC, with a fraction) + "\n</BODY>" from the real clock, on
// 127.0.0.1 only. Tests start it in-process (TimeServer.Start / Stop / Url); run as a program it
// listens on the port given as the first argument (default 8123). Point bsSeverTime.Url at it.
using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// NICT の時刻ページの代わりになるローカルの HTTP サーバー
/// </summary>
public static class TimeServer
{
	static HttpListener listener = null;

	/// <summary>
	/// サーバーのアドレス
	/// </summary>
	public static string Url { get; private set; }

	/// <summary>
	/// サーバーを開始する
	/// </summary>
	/// <param name="port">ポート番号</param>
	public static void Start(int port)
	{
		Url = "http://127.0.0.1:" + port + "/";
		listener = new HttpListener();
		listener.Prefixes.Add(Url);
		listener.Start();
		HttpListener running = listener;
		Thread thread = new Thread(() => Serve(running));
		thread.IsBackground = true;
		thread.Start();
	}

	/// <summary>
	/// サーバーを止める
	/// </summary>
	public static void Stop()
	{
		listener.Close();
		listener = null;
	}

	//リクエストに時刻を返し続ける
	static void Serve(HttpListener running)
	{
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = running.GetContext();
			}
			catch (Exception)
			{
				return; //止められた
			}
			double seconds = (DateTime.UtcNow - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			byte[] body = Encoding.ASCII.GetBytes("<BODY>\n" + seconds.ToString("F3", CultureInfo.InvariantCulture) + "\n</BODY>");
			context.Response.ContentType = "text/html";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : 8123);
		Console.WriteLine("TimeServer: " + Url);
		Thread.Sleep(Timeout.Infinite);
	}
}
