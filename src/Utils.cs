/*
 * Lets work started on background threads hand completion callbacks back to a chosen thread.
 * ThreadPool.Start queues its callback on HandlerQueue.main, and Handle runs the queued actions on
 * whichever thread calls it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// 处理队列
/// </summary>
public class HandlerQueue
{
    public static HandlerQueue main { get; private set; }

    Queue<Action> queue = new Queue<Action>();
    object queueLock = new object();

    static HandlerQueue()
    {
        main = new HandlerQueue();
    }

	public void Add (Action handler)
	{
        lock (queueLock)
        {
			queue.Enqueue(handler);
		}
	}

	public void Handle ()
	{
		var handlers = new List<Action> ();

        // The queue is emptied under the lock and the actions run after it is released. Handlers
        // can then call Add without deadlocking.
        lock (queueLock)
        {
            while (queue.Count > 0)
            {
                handlers.Add(queue.Dequeue());
            }
        }

		for (int i = 0; i < handlers.Count; ++i) {
			try {
				handlers[i]();
			} catch (Exception e) {
				GameDebug.LogException(e);
			}
		}
	}
}

/// <summary>
/// 线程池
/// </summary>
public class ThreadPool
{
	public static void Start(Action handler, Action callback)
    {
		new Thread(() => {
			try {
				handler();
				// The callback is queued only if handler did not throw, and it runs at the next
				// Handle call.
				HandlerQueue.main.Add(callback);
			} catch (Exception e) {
				GameDebug.LogException(e);
			}
		}).Start();
	}
}
