/*
 * Checks the image-file calls of the snapshot object on bitmaps written by hand, reading each
 * result back with the shared BMP reader: thumbnails by size, gray and black-and-white output by
 * channels, colour reduction by distinct colours left.
 */
using System;
using System.Linq;
using htmlsnap2Net;
using Xunit;

public class ImageFileTests : TestBase {
  string Colourful() {
    string path = File("in.bmp");
    // Red is x*16, green y*16, blue (x^y)*16, so pixel (1, 2) is 0x102030 and all 256 pixels
    // differ.
    WriteBmp(path, 16, 16, (x, y) => x * 16 << 16 | y * 16 << 8 | (x ^ y) * 16);
    return path;
  }

  [Fact]
  public void MakesThumbnails() {
    WriteBmp(File("wide.bmp"), 200, 100, (x, y) => x);
    int w, h;
    // Flag 1 keeps the 200x100 shape, scaled by 1/4 to 50x25; flag 0 fills the 50x50 box.
    snap.GetThumbnailImage(File("wide.bmp"), File("kept.bmp"), 50, 50, 1);
    ReadBmp(File("kept.bmp"), out w, out h);
    Assert.Equal(new[] { 50, 25 }, new[] { w, h });
    snap.GetThumbnailImage(File("wide.bmp"), File("square.bmp"), 50, 50, 0);
    ReadBmp(File("square.bmp"), out w, out h);
    Assert.Equal(new[] { 50, 50 }, new[] { w, h });
  }

  [Fact]
  public void MakesGrayAndBlackAndWhiteImages() {
    int w, h;
    snap.MakeGrayImage(Colourful(), File("gray.bmp"), 1);
    int[] gray = ReadBmp(File("gray.bmp"), out w, out h);
    Assert.All(gray, c => Assert.Equal(c & 0xFF, c >> 16));
    Assert.All(gray, c => Assert.Equal(c & 0xFF, c >> 8 & 0xFF));
    Assert.True(gray.Distinct().Count() > 2);
    snap.MakeGrayImage(Colourful(), File("bw.bmp"), 0);
    Assert.Equal(new[] { 0, 0xFFFFFF }, ReadBmp(File("bw.bmp"), out w, out h).Distinct().OrderBy(c => c));
  }

  [Fact]
  public void ReducesColours() {
    int w, h;
    Assert.True(ReadBmp(Colourful(), out w, out h).Distinct().Count() > 8);
    snap.ReduceColor(Colourful(), File("eight.bmp"), 8);
    Assert.InRange(ReadBmp(File("eight.bmp"), out w, out h).Distinct().Count(), 2, 8);
    Assert.Throws<ArgumentException>(() => snap.ReduceColor(Colourful(), File("four.bmp"), 4));
  }
}
