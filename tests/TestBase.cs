using System;
using System.IO;
using System.Runtime.InteropServices;
using htmlsnap2Net;

// What the tests share: a snapshot object, a folder of their own and image files read and written by hand.
public abstract class TestBase : IDisposable {
  protected readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "htmlsnap-" + Guid.NewGuid())).FullName;
  protected readonly CHtmlSnap snap = new CHtmlSnap();
  protected _IHtmlSnapEvents_Event events;

  // A sink still advised when Mono unloads the test domain is released after its wrapper is gone.
  public void Dispose() {
    if (events != null) ((IDisposable)events).Dispose();
    Directory.Delete(dir, true);
  }

  protected string File(string name, string text = null) {
    string path = Path.Combine(dir, name);
    if (text != null) System.IO.File.WriteAllText(path, text);
    return path;
  }

  // Under Mono the runtime does not create the event provider; this is that one step.
  protected _IHtmlSnapEvents_Event Events() {
    var attr = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(_IHtmlSnapEvents_Event), typeof(ComEventInterfaceAttribute));
    return events = (_IHtmlSnapEvents_Event)Activator.CreateInstance(attr.EventProvider, snap);
  }

  // A 24-bit bottom-up BMP whose pixel (x, y) is rgb(x, y), as 0xRRGGBB.
  protected static void WriteBmp(string path, int w, int h, Func<int, int, int> rgb) {
    int stride = (w * 3 + 3) & ~3;
    var b = new byte[54 + stride * h];
    b[0] = (byte)'B';
    b[1] = (byte)'M';
    foreach (var f in new[] { new[] { 2, b.Length }, new[] { 10, 54 }, new[] { 14, 40 }, new[] { 18, w }, new[] { 22, h }, new[] { 26, 1 | 24 << 16 } })
      BitConverter.GetBytes(f[1]).CopyTo(b, f[0]);
    for (int y = 0; y < h; y++)
      for (int x = 0; x < w; x++) {
        int c = rgb(x, y), o = 54 + (h - 1 - y) * stride + x * 3;
        b[o] = (byte)c;
        b[o + 1] = (byte)(c >> 8);
        b[o + 2] = (byte)(c >> 16);
      }
    System.IO.File.WriteAllBytes(path, b);
  }

  // The pixels of a 24-bit bottom-up BMP as 0xRRGGBB, row by row from the top.
  protected static int[] ReadBmp(string path, out int w, out int h) {
    byte[] b = System.IO.File.ReadAllBytes(path);
    int start = BitConverter.ToInt32(b, 10);
    w = BitConverter.ToInt32(b, 18);
    h = BitConverter.ToInt32(b, 22);
    int stride = (w * 3 + 3) & ~3;
    var px = new int[w * h];
    for (int i = 0; i < px.Length; i++) {
      int o = start + (h - 1 - i / w) * stride + i % w * 3;
      px[i] = b[o + 2] << 16 | b[o + 1] << 8 | b[o];
    }
    return px;
  }
}
