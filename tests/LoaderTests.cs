/*
 * Tests that the loader scene downloads a bundle and opens its scene, restores the menu when a
 * download fails, and forces portrait orientation and clears the cache on start. xUnit builds a
 * new instance for each test, so every test gets its own bundle server and host. The constructor
 * sets isEditor to false, loads "Loader" and runs one frame before each test body; Dispose
 * releases the host before the server.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoaderTests : IDisposable
{
    readonly BundleServer server = Host.ServeBundles();
    readonly Host host = new Host();

    public LoaderTests()
    {
        Application.isEditor = false;
        SceneManager.LoadScene("Loader");
        host.Frame();
    }

    public void Dispose()
    {
        host.Dispose();
        server.Dispose();
    }

    [Fact]
    public void ChoosingAnInvestmentDownloadsItsBundleAndOpensItsScene()
    {
        // Preset to 0.5 so the later check for 0 shows the bar is reset when the download starts.
        host.ProgressBar.fillAmount = 0.5f;
        string output = Investment.Capture(() => host.Level(3));

        Assert.Equal("neptun", SceneManager.GetActiveScene().name);
        Assert.Contains("Bundle downloaded size: 39", output);
        Assert.Equal(0f, host.MainMenu.alpha);
        Assert.False(host.MainMenu.interactable);
        Assert.Equal(1f, host.DownloadGroup.alpha);
        Assert.True(host.DownloadGroup.interactable);
        Assert.Equal(0f, host.ProgressBar.fillAmount);
        // A progress of 42 must give a fill of 0.42, checked to three decimals.
        host.DownloadGroup.GetComponentInChildren<ProgressController>().UpdateDownloadProgress(42);
        Assert.Equal(0.42f, host.ProgressBar.fillAmount, 3);
    }

    [Fact]
    public void AMissingBundleBringsTheMenuBackAndALevelOutsideTheMenuThrows()
    {
        // Level 0's download fails: the app stays in "Loader" and portrait, with the menu shown
        // and the download group hidden.
        Assert.Contains("Error: Downloading", Investment.Capture(() => host.Level(0)));
        Assert.Equal("Loader", SceneManager.GetActiveScene().name);
        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.True(host.MainMenu.alpha == 1f && host.MainMenu.interactable);
        Assert.False(host.DownloadGroup.alpha == 1f || host.DownloadGroup.interactable);
        Assert.Throws<ArgumentOutOfRangeException>(() => host.Loader.LoadLevelUI(9));
    }

    [Fact]
    public void StartForcesPortraitAndClearsTheCacheInTheEditorUnlessABundleIsInUse()
    {
        // The first reload runs while level 2's bundle is open, so the first message is expected;
        // after ClearBundles the second reload cleans the cache.
        host.Level(2);
        Application.isEditor = true;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        string output = Investment.Capture(() =>
        {
            SceneManager.LoadScene("Loader");
            host.Frame();
            AssetManager.Instance.ClearBundles();
            SceneManager.LoadScene("Loader");
            host.Frame();
        });
        // The flag is assigned on the type, so it is reset here before the asserts.
        Application.isEditor = false;

        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Matches("Cache is being used.\\s+Successfully cleaned the cache.", output);
    }
}
