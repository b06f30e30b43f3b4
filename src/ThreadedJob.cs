using System;
using System.Threading;
using UnityEngine;

/// <summary>
/// A job that runs ThreadFunction on a worker thread. Whoever starts it polls Update on the main
/// thread, which calls OnFinished there once the worker is done.
/// </summary>
public class ThreadedJob
{
    readonly object handle = new object();
    bool isDone;
    bool finishedCalled;
    Thread thread;

    public bool IsDone
    {
        get
        {
            lock (handle)
            {
                return isDone;
            }
        }
        set
        {
            lock (handle)
            {
                isDone = value;
            }
        }
    }

    public virtual void Start()
    {
        thread = new Thread(Run);
        thread.IsBackground = true;
        thread.Start();
    }

    /// <summary>
    /// The work, on the worker thread: no Unity objects here.
    /// </summary>
    protected virtual void ThreadFunction()
    {
    }

    /// <summary>
    /// Called on the main thread, from Update, once the work is done.
    /// </summary>
    protected virtual void OnFinished()
    {
    }

    /// <summary>
    /// Calls OnFinished the first time it finds the job done; returns whether it is.
    /// </summary>
    public virtual bool Update()
    {
        if (IsDone && !finishedCalled)
        {
            finishedCalled = true;
            OnFinished();
        }
        return IsDone;
    }

    void Run()
    {
        // An exception ends the worker as it would in Unity: logged, and the job never done.
        try
        {
            ThreadFunction();
        }
        catch (Exception e)
        {
            Debug.Log(e);
            return;
        }
        IsDone = true;
    }
}
