/*
 * Each test starts the game as the example does, on a fresh persistentDataPath, with the singletons
 * reset and the params request sent to a closed local port unless a test starts the config server.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each fact. Parallel runs are turned off because tests share
/// Console output, process-wide environment variables and the static singletons.
/// </summary>
public abstract class SceneTest : IDisposable
{
    /// <summary>
    /// Within one test, each Start reuses this directory, so files saved by one start are read by
    /// the next.
    /// </summary>
    protected readonly string dataPath = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter log = new StringWriter();
    protected RENRIRENSubscribeQl screen;
    private HttpListener server;

    protected SceneTest()
    {
        // Redirecting Console lets tests search log for the lines the game writes.
        Console.SetOut(log);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        // Requests fail here because nothing is expected to listen on port 1, unless StartServer
        // replaces this mapping.
        Environment.SetEnvironmentVariable("URL_MAP", "https://api.puzzleapp.example=http://127.0.0.1:1");
        // Environment variables are process-wide, so they are cleared here so that values set by
        // an earlier test do not carry over.
        Environment.SetEnvironmentVariable("ADVERTISING_ID", null);
        Environment.SetEnvironmentVariable("CONVERSION_DATA", null);
    }

    // A new start of the game: the example's scene, built afresh, and its first frame.
    protected void Start()
    {
        // The old scene is destroyed and every singleton is nulled first, so the new scene's
        // components register as the first instances rather than as duplicates.
        DestroyScene();
        CommonKeyDefine.instance = null;
        CommonKeyDefine.kIDFA = string.Empty;
        CommonBaseManager.Instance = null;
        OLFXIOSManager.Instance = null;
        AppsFlyerTrackerCallbacks.instance = null;
        RENRIRENLocalManager.instance = null;
        RENRIRENPurchaser.instance = null;
        RENRIRENGlobalParams.instance = null;
        RENRIRENPlayerData.instance = null;
        RENRIRENPlayerData2.instance = null;
        RENRIRENInitManager.instance = null;
        screen = Program.BuildScene();
        // One frame runs the scene's start-up, which also sends the params request.
        MonoBehaviour.RunFrame();
    }

    protected static void RunUntilParamsArrive()
    {
        // Returns at once when no request is running; otherwise it sleeps 5 ms between frames so
        // the background request can finish.
        while (RENRIRENGlobalParams.instance.isRequesting)
        {
            Thread.Sleep(5);
            MonoBehaviour.RunFrame();
        }
    }

    protected void StartServer(string answer)
    {
        string answerFile = Path.Combine(dataPath, "answer.json");
        File.WriteAllText(answerFile, answer);
        // Binding port 0 lets the system pick a free port, and stopping the probe releases it for
        // ConfigServer.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = ConfigServer.Start(port, answerFile);
        // The new mapping is read at the next start, so StartServer must come before Start.
        Environment.SetEnvironmentVariable("URL_MAP", "https://api.puzzleapp.example=http://127.0.0.1:" + port);
    }

    private void DestroyScene()
    {
        // These checks skip objects that were never built or are already destroyed.
        if (CommonKeyDefine.instance)
        {
            UnityEngine.Object.DestroyImmediate(CommonKeyDefine.instance.gameObject);
        }
        if (screen)
        {
            UnityEngine.Object.DestroyImmediate(screen.gameObject);
        }
    }

    public void Dispose()
    {
        DestroyScene();
        // server is null when the test never started one.
        server?.Close();
    }
}
