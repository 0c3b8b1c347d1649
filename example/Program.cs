// The start: Unity's part for the app. It serves the stand-in bundles, opens the loader scene and runs
// one command a line from standard input (see README.md). The argument "editor" runs it as the
// editor's play mode would.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Application.isEditor = args.Contains("editor");
using BundleServer server = Host.ServeBundles();
using var host = new Host();
SceneManager.LoadScene("Loader");
host.Frame();
string line;
while ((line = Console.ReadLine()) != null)
    host.Execute(line);
