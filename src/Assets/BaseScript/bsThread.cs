/*
 * Wraps a worker thread and keeps every running instance in a static list, so Init can abort all
 * of them at once. CreateThread first deletes this instance's previous thread, so each instance
 * runs at most one.
 */
using System.Collections.Generic;
using System.Threading;

public class bsThread
{
    /// <summary>
    /// This nested delegate takes no arguments and returns void, which is what lets CreateThread
    /// wrap it in a ThreadStart.
    /// </summary>
    public delegate void Func<TResult>();
	Thread thread;
	public bool isRun{	get{ return run; } }
	bool run = false;

	public bsThread(){}
	public bsThread( Func<bool> f ){ CreateThread(f); }

	//不正終了のブッツブシという選択
	static List<bsThread> ThreadList = new List<bsThread>();
	public static void Init()
	{
		// Iterates backward because Delete removes each entry from ThreadList.
		for( int i = ThreadList.Count - 1 ; i >= 0 ; i -- )
		{
			ThreadList[i].Delete();
		}
		ThreadList.Clear();
	}

	public void CreateThread( Func<bool> f )
	{
		Delete();
		run = true;
		thread = new Thread(new ThreadStart(f));
		thread.Start();
		ThreadList.Add(this);
	}

	public bool Delete()
	{
		if( thread != null )
		{
			// run is cleared before Abort, so isRun reads false from then on.
			run = false;
			thread.Abort();
			thread = null;
			ThreadList.Remove(this);
			return true;
		}
		return false;
	}
}
