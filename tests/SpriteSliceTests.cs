/*
 * Tests bsSpriteAutoSlice on textures painted in memory and bsSpritePosition on .bssp files
 * written with bsFile. Fill paints blocks measured from the top left, flipping y for Texture2D.
 * The path tests run inside InProject, which points the working folder at a scratch project so
 * bsFolderType.Resource files land in its Assets/Resources, and restores the folder afterwards.
 * WritePath writes a header string, a point count and the x, y pairs, in that order.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>F22 bsSpriteAutoSlice (rectangles of a sprite sheet), F23 bsSpritePosition (path from a .bssp file).</summary>
public class SpriteSliceTests
{
    /// <summary>Paints an opaque block; left/top in pixels from the sheet's top left, as the slices are.</summary>
    static void Fill(Texture2D sheet, int left, int top, int width, int height)
    {
        for (int x = left; x < left + width; x++)
        {
            for (int y = top; y < top + height; y++)
            {
                // Texture2D counts rows from the bottom, so on a 16-high sheet top row 0 is pixel
                // row 15.
                sheet.SetPixel(x, sheet.height - 1 - y, Color.white);
            }
        }
    }

    /// <summary>Runs in a project folder of its own: bsFolderType.Resource is "Assets/Resources/" under the working folder.</summary>
    static void InProject(Action test)
    {
        string cwd = Environment.CurrentDirectory;
        string project = Path.Combine(Application.persistentDataPath, "project");
        Directory.CreateDirectory(Path.Combine(project, "Assets/Resources/Paths"));
        Environment.CurrentDirectory = project;
        // The finally restores the working folder even when an assertion throws, so later tests do
        // not run in the scratch project.
        try { test(); }
        finally { Environment.CurrentDirectory = cwd; }
    }

    static void WritePath(string path, string header, params int[] xy)
    {
        bsFile file = new bsFile(bsFolderType.Resource);
        Assert.True(file.Open(path + ".bssp", bsFileOpenMode.WriteBinary));
        file.WriteString(header);
        // The count is of points, half the ints: six ints give 3 points.
        file.WriteInt(xy.Length / 2);
        foreach (int v in xy) { file.WriteInt(v); }
        file.Close();
    }

    [Fact]
    public void AutoSliceFindsEachSpriteOfASheet()
    {
        Texture2D sheet = new Texture2D(32, 16);
        Fill(sheet, 20, 0, 1, 10);
        Fill(sheet, 2, 1, 4, 3);
        Fill(sheet, 10, 4, 6, 8);

        Assert.Equal(new[] { new Rect(2, 1, 4, 3), new Rect(10, 4, 6, 8) }, bsSpriteAutoSlice.GetAllSpriteSliceRect(sheet));
    }

    [Fact]
    public void AutoSliceAtAPointTakesLargeAndBentSpritesWholeAndEmptyPointsTheSheet()
    {
        Texture2D sheet = new Texture2D(64, 64);
        Fill(sheet, 4, 4, 30, 20);
        Fill(sheet, 40, 10, 3, 30);
        Fill(sheet, 40, 37, 20, 3);

        Assert.Equal(new Rect(4, 4, 30, 20), bsSpriteAutoSlice.GetSpriteSliceRect(sheet, 10, 10));
        // 55, 38 lies in the bar of an L made of a 3x30 column and a 20x3 bar; the result is the
        // box around both, x 40 to 60 and y 10 to 40.
        Assert.Equal(new Rect(40, 10, 20, 30), bsSpriteAutoSlice.GetSpriteSliceRect(sheet, 55, 38));
        // 0, 63 is an empty pixel, and the whole 64x64 sheet comes back.
        Assert.Equal(new Rect(0, 0, 64, 64), bsSpriteAutoSlice.GetSpriteSliceRect(sheet, 0, 63));
    }

    [Fact]
    public void SpritePositionGivesTheStepsOfItsPath()
    {
        Play.Scene("Framework");
        InProject(() =>
        {
            WritePath("Paths/walk", "bsSpritePositionFile", 0, 0, 10, 0, 10, 5);
            bsSpritePosition path = new bsSpritePosition("Paths/walk");

            Assert.Equal(3, path.PositionCount);
            // Positions are steps: 1 is (10,0) - (0,0), 2 is (10,5) - (10,0), 3 goes from the last
            // point back to the first, (0,0) - (10,5), and 4 wraps round to 1.
            Assert.Equal(Vector2.zero, path.GetPosition(0));
            Assert.Equal(new Vector2(10, 0), path.GetPosition(1));
            Assert.Equal(new Vector2(0, 5), path.GetPosition(2));
            Assert.Equal(new Vector2(-10, -5), path.GetPosition(3));
            Assert.Equal(new Vector2(10, 0), path.GetPosition(4));
        });
    }

    [Fact]
    public void SpritePositionRefusesMissingAndForeignFiles()
    {
        Play.Scene("Framework");
        InProject(() =>
        {
            WritePath("Paths/other", "somethingElse", 1, 2);
            bsSpritePosition path = new bsSpritePosition();

            // A missing file and one whose header is not bsSpritePositionFile both fail, and
            // neither leaves any positions.
            Assert.False(path.LoadFile("Paths/none"));
            Assert.False(path.LoadFile("Paths/other"));
            Assert.Equal(0, path.PositionCount);
        });
    }
}
