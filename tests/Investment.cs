using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// An investment's scene as the example builds it, after its first frame: the camera is on in Roam mode.
/// </summary>
public abstract class Investment : IDisposable
{
    protected static readonly Vector3 Center = new Vector3(0, 5, 0);
    protected readonly Host host = new Host();

    protected Investment()
    {
        SceneManager.LoadScene("neptun");
        host.Frame();
    }

    protected Transform Camera => host.TouchCamera.transform;

    public void Dispose() => host.Dispose();

    protected void AssertFacesCenter() => Assert.True(Vector3.Distance(Camera.forward, (Center - Camera.position).normalized) < 0.01f);

    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }
}
