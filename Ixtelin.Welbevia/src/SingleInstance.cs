/*
 * Keeps one copy of the app per session: Start claims a named mutex and reports whether it was
 * newly created, and CheckIsRunning signals a running copy through a local named pipe. If the pipe
 * cannot be reached, other processes with this process's name in this session are killed. Stop
 * releases the mutex that Start took, so Start must run first.
 */
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixtelin.Welbevia.Logging;

public sealed class SingleInstance
{
    private static object syncRoot = new Object();
    
    private static volatile SingleInstance instance;

    private static volatile Mutex mutex;

    private SingleInstance()
    {
    }

    public static SingleInstance Instance
    {
        get
        {
            // The outer test skips the lock once the instance exists, and the inner test stops two
            // threads that both saw null from each creating one.
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new SingleInstance();
                    }
                }
            }

            return instance;
        }
    }
    public bool Start()
    {
        var isInstanceOpen = false;
        var mutexID = string.Format("Global\\{0}", typeof(SingleInstance).GUID);
        // Passing true asks for initial ownership, and isInstanceOpen is true only when this call
        // created the mutex.
        mutex = new Mutex(true, mutexID, out isInstanceOpen);
        return isInstanceOpen;
    }   
    
    public bool CheckIsRunning()
    {
        try
        {
            using (var client = new NamedPipeClientStream(".", "IxtelinWelbeviaUI", PipeDirection.InOut, PipeOptions.WriteThrough))
            {
                RzLogger.WriteLine("CheckIsRunning");
                // Waits up to 1000 ms; a timeout throws and leads to the catch path.
                client.Connect(1000);
                client.WriteByte(1);
            }
            return true;
        }
        catch (Exception ae)
        {
            RzLogger.WriteLine("Error CheckIsRunning" + ae);
            CloseOtherInstances();
            return false;
        }
    }

    public void CloseOtherInstances()
    {
        Process thisProc = Process.GetCurrentProcess();
        if (Process.GetProcessesByName(thisProc.ProcessName).Length > 1)
        {
            Process[] procs = Process.GetProcessesByName(thisProc.ProcessName);
            // Counts only processes in this session, so copies in other sessions are left running.
            if (procs.Count(x => x.SessionId == thisProc.SessionId) > 1)
            {
                for (int i = 0; i < procs.Length; i++)
                {
                    if (procs[i].Id != thisProc.Id && procs[i].SessionId == thisProc.SessionId)
                    {
                        procs[i].Kill();
                    }
                }
            }
        }
    }  

    public void Stop()
    {
        try
        {
            mutex.ReleaseMutex();
        }
        catch (Exception e)
        {
            RzLogger.WriteLine("Error while releasing mutex" + e);
        }
    }
}
