/*
 * Checks file paths and protobuf round trips for SerializeToFile, the Rect and Vector2 surrogates
 * and DateSerializable, and PrintUtility's image saving and screenshots. Every saved path except
 * the screenshot lies under the test's Folder.
 */
using System;
using System.IO;
using ProtoBuf;
using ScriptingLibrary;
using ScriptingLibrary.IO;
using UnityEngine;
using Xunit;

public class LibraryFileTests : EngineTest
{
    [Fact]
    public void SerializeToFileInfo_NestsDeveloperAndProjectFolders_AndSurrogatesAndDatesComeBack()
    {
        var info = new SerializeToFileInfo("view.dat", "Saves", DirectoryLocations.PersistentDataPath, NestedDirectories.Developer | NestedDirectories.Project);
        // Developer and Project nesting put the file under two more folders, which this host names
        // after Folder's parent and Folder itself, then under Saves.
        Assert.Equal(Path.Combine(Folder, Path.GetFileName(Path.GetDirectoryName(Folder)), Path.GetFileName(Folder), "Saves", "view.dat"), info.AbsoluteFilepath);
        // Programs is a special folder that maps to Absolute.
        Assert.Equal(DirectoryLocations.Absolute, FileUtility.ToDirectoryLocation(Environment.SpecialFolder.Programs));
        var file = new SerializeToFile<RectProtoBuf>(info);
        file.Save(new RectProtoBuf(new Rect(1f, 2f, 3f, 4f)));
        RectProtoBuf rect;
        Assert.True(file.Load(out rect));
        Assert.Equal(new Rect(1f, 2f, 3f, 4f), rect.ToRect());

        var stream = new MemoryStream();
        Serializer.Serialize(stream, new Vector2ProtoBuf(new Vector2(5f, 6f)));
        // The position is reset so that Deserialize reads the stream from its start.
        stream.Position = 0;
        Assert.Equal(new Vector2(5f, 6f), Serializer.Deserialize<Vector2ProtoBuf>(stream).ToVector2());

        // A midnight date is date-only, and a day past the month's end is clamped to its last day.
        var date = new DateSerializable(2023, Months.February, 31);
        Assert.True(date.isDateOnly);
        Assert.Equal(new DateTime(2023, 2, 28), date.ToDateTime());
        Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9, 10), new DateSerializable(new DateTime(2024, 5, 6, 7, 8, 9, 10)).ToDateTime());
    }

    [Fact]
    public void PrintUtility_SavesAnImageAsPng_AndPrintFromScreenWaitsForItsScreenshot()
    {
        string path = Path.Combine(Folder, "Prints", "plan.jpg");
        Assert.True(PrintUtility.SaveImageToSpecifiedFile(new Texture2D(40, 30), ref path));
        // The ref path comes back with its .jpg extension changed to .png, and the file there
        // decodes as a 40-wide image.
        Assert.Equal(Path.Combine(Folder, "Prints", "plan.png"), path);
        var saved = new Texture2D(1, 1);
        Assert.True(saved.LoadImage(File.ReadAllBytes(path)));
        Assert.Equal(40, saved.width);

        string name = "shot-" + Guid.NewGuid().ToString("N") + ".png", shot = PrintUtility.GetFilePath(name);
        bool done = false;
        // done is checked right after the call with no step in between, so the callback has run by
        // the time PrintFromScreen returns. The factor of 2 doubles the screenshot's width.
        PrintUtility.PrintFromScreen(name, true, null, 2, () => done = true);
        try
        {
            Assert.True(done);
            Assert.True(saved.LoadImage(File.ReadAllBytes(shot)));
            Assert.Equal(Screen.width * 2, saved.width);
        }
        finally { File.Delete(shot); }
    }
}
