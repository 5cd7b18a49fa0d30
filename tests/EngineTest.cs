using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty engine whose saved data lives in a fresh temporary folder.</summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "room-tests-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Directory.CreateDirectory(Folder);
        Host.Reset(Folder);
    }

    public void Dispose()
    {
        Host.Reset(Folder);
        Directory.Delete(Folder, true);
    }
}
