/*
 * Checks that the camera scene saves a 640 by 480 PNG image once at start and again on each of the
 * following frames, by reading the files' headers.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using UnityEngine;
using Xunit;

public class CameraTests : SceneTest
{
    [Fact]
    public void PhotographSavesA640x480PngAtStartAndEachFrame()
    {
        string folder = Path.Combine(Application.persistentDataPath, "Images");
        // Removes images left by earlier runs so that stale files cannot satisfy the check.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Scene.Build("camera").Run("wait 0.2");
        foreach (string file in new[] { "CapturedImage.png", "CapturedImage_1.png", "CapturedImage_2.png", "CapturedImage_3.png" })
        {
            byte[] png = File.ReadAllBytes(Path.Combine(folder, file));
            // These eight bytes are the PNG signature, and the width and height of the IHDR chunk
            // follow as big-endian integers at offsets 16 and 20.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[..8]);
            Assert.Equal(640, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)));
            Assert.Equal(480, BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20)));
        }
    }
}
