/*
 * Snaps a fixed page from a file and checks what the snapshot object reports about it, then checks
 * cookies kept per host, the held image's size and saving, MHT output and the page-rank call. Each
 * test gets a new object and folder from the base class.
 */
using System;
using System.IO;
using htmlsnap2Net;
using Xunit;

public class PageTests : TestBase {
  const string Page = "<html><head><title>My Page</title><style>p { color: red }</style></head>\n"
    + "<body><h1>Hello   world</h1><script>var x = 1;</script>\n"
    + "<a href=\"one.html\">One</a> <a href='two.html'>Two</a><iframe src=\"f1.html\"></iframe><iframe name=\"side\" src=\"f2.html\"></iframe></body></html>";

  string SnapPage() {
    string path = File("page.html", Page);
    snap.SnapUrl(path, File("page.png"));
    return path;
  }

  [Fact]
  public void ReadsWhatThePageHolds() {
    SnapPage();
    Assert.Equal("My Page", snap.GetTitle());
    Assert.Equal(Page, snap.GetSource());
    // Title and body text are joined by single spaces, style and script contents dropped and the
    // heading's run of spaces collapsed.
    Assert.Equal("My Page Hello world One Two", snap.GetText());
    Assert.Equal("one.html\ntwo.html", snap.GetLinks());
    Assert.Equal("f1.html\nf2.html", snap.GetFrames());
    // One line per frame, name, tab, source; the unnamed frame's line starts with the tab.
    Assert.Equal("\tf1.html\nside\tf2.html", snap.GetFramesEx());
  }

  [Fact]
  public void GivesThePageAndFrameDocuments() {
    SnapPage();
    Assert.NotNull(snap.GetHtmlDocument());
    Assert.NotNull(snap.GetFrameHtmlDocument(1));
    Assert.Throws<ArgumentException>(() => snap.GetFrameHtmlDocument(2));
    snap.Clear();
    Assert.Null(snap.GetHtmlDocument());
  }

  [Fact]
  public void KeepsCookiesByHost() {
    snap.SetCookie("http://a.example/x", "k", "1");
    snap.SetCookie("http://a.example/y", "m", "2");
    snap.SetCookie("http://b.example/", "k", "3");
    snap.SetCookie("http://a.example/", "k", "4");
    snap.SetCookie("file:///page.html", "s", "5");
    // Cookies are kept per host whatever the path, and setting k again on a.example replaces 1
    // with 4.
    Assert.Equal("k=4; m=2", snap.GetCookie2("http://a.example/"));
    Assert.Equal("k=3", snap.GetCookie2("http://b.example/z"));
    SnapPage();
    // The cookie set for a file URL comes back after snapping a local file at another path.
    Assert.Equal("s=5", snap.GetCookie());
  }

  [Fact]
  public void WorksWithTheHeldImage() {
    snap.SetClipRect(10, 20, 100, 50);
    SnapPage();
    // The clip's last two values are width and height: 100x50, where right and bottom would give
    // 90x30.
    Assert.Equal(new[] { 100, 50 }, new[] { snap.GetImageWidth(), snap.GetImageHeight() });
    Assert.NotEqual(0, snap.GetBitmapHandle());
    int w, h;
    snap.SaveImage(File("again.bmp"));
    ReadBmp(File("again.bmp"), out w, out h);
    Assert.Equal(new[] { 100, 50 }, new[] { w, h });
    snap.SetSnapDimension(300, 200);
    // Zero clip values drop the clip, so ReSnap gives the full 300x200 snap size.
    snap.SetClipRect(0, 0, 0, 0);
    snap.ReSnap();
    Assert.Equal(new[] { 300, 200 }, new[] { snap.GetImageWidth(), snap.GetImageHeight() });
    snap.SaveImage(File("again.gif"));
    Assert.Equal((int)HTMLSNAPSTATUS.ERR_SAVEFILE, snap.GetErrorCode());
    snap.Clear();
    Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { snap.GetImageWidth(), snap.GetImageHeight(), snap.GetBitmapHandle(), snap.GetErrorCode() });
  }

  [Fact]
  public void SavesThePageAsMht() {
    string path = File("page.html", Page);
    snap.SaveWebPageToMHT(path, File("page.mht"));
    string mht = System.IO.File.ReadAllText(File("page.mht"));
    Assert.Equal((int)HTMLSNAPSTATUS.ERR_NONE, snap.GetErrorCode());
    Assert.Contains("Content-Type: multipart/related", mht);
    Assert.Contains("Content-Location: " + path + "\r\n\r\n" + Page + "\r\n", mht);
  }

  [Fact]
  public void HasNoPageRankService() {
    Assert.Equal(-1, snap.GetPageRank("http://a.example/"));
    Assert.Equal((int)HTMLSNAPSTATUS.ERR_NAVIGATE, snap.GetErrorCode());
  }
}
