/*
 * Checks that the Z key and mouse button 1 each save a 1280 by 720 PNG, numbered in order, in a
 * fixed folder, and that the next run goes on from S3.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenshotTests {
	const string folder = "C:\\Screenshots\\\\Res1280x720";

	[Fact]
	public void ZAndTheRightMouseButtonSaveNumberedScreenshotsThatGoOnInTheNextRun () {
		Game.FirstRun ();
		Assert.Contains ("[Button] SHOP", Game.Do ("key Z", "mouse 1"));
		Assert.Contains ("Screenshot captured by name S2.png", Game.Printed);
		byte[] png = File.ReadAllBytes (Path.Combine (folder, "S1.png"));
		// A PNG's IHDR chunk holds the width and height as big-endian 32-bit integers at bytes 16
		// and 20.
		Assert.Equal (1280, BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (16)));
		Assert.Equal (720, BinaryPrimitives.ReadInt32BigEndian (png.AsSpan (20)));

		// Only the first active ScreenshotManager lives: a second one takes no screenshot.
		Game.NextRun ();
		new GameObject ().AddComponent<ScreenshotManager> ();
		Game.Do ("key Z");
		Assert.Equal (new[] { "S1.png", "S2.png", "S3.png" }, Directory.GetFiles (folder).Select (Path.GetFileName).Order ());
	}
}
