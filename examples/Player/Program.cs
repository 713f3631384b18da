// The host's part of the program (what the Unity engine does): builds the first scene's objects and
// runs the frame loop at about 30 frames a second. An optional argument stops it after that many frames.
using System.Threading;
using io.openinstall.unity;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        new GameObject("OpenInstall").AddComponent<OpenInstall>();
        new GameObject("GameInit").AddComponent<GameInit>();
        for (int i = 0; i < frames; i++)
        {
            Host.Step(1f / 30f);
            Thread.Sleep(33);
        }
        Host.Reset();
        return 0;
    }
}
