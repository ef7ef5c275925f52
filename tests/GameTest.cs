using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh PlayerPrefs folder and an empty engine.
public abstract class GameTest : IDisposable
{
    readonly string m_prefsFolder = Directory.CreateTempSubdirectory("prefs").FullName;

    protected GameTest()
    {
        Frames.Reset();
        PlayerPrefs.Folder = m_prefsFolder;
    }

    public void Dispose()
    {
        Frames.Reset();
        Directory.Delete(m_prefsFolder, true);
    }
}
