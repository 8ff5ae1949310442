/*
 * Checks snapping to PNG and JPEG files and the event provider that carries progress and status
 * events to handlers. Each handler adds a line naming itself to the shared log, so a test reads
 * call order and count from the log. Event tests call Events first to create the provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using htmlsnap2Net;
using Xunit;

public class SnapTests : TestBase {
  readonly List<string> log = new List<string>();

  /// <summary>
  /// Each call makes a new delegate, so one made later with the same name cannot remove it.
  /// </summary>
  _IHtmlSnapEvents_OnProgressEventHandler Progress(string who) { return pos => log.Add(who + " progress " + pos); }
  _IHtmlSnapEvents_OnStatusEventHandler Status(string who) { return (s, code) => log.Add(who + " status " + code); }

  static int[] PngSize(string path) {
    byte[] b = System.IO.File.ReadAllBytes(path);
    // Width and height are the big-endian values at bytes 16 and 20, after the PNG signature and
    // the IHDR chunk's length and type.
    return new[] { b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23] };
  }

  [Fact]
  public void CreatesTheObjectAndItAnswers() {
    Assert.Equal((int)HTMLSNAPSTATUS.ERR_NONE, snap.GetErrorCode());
  }

  [Fact]
  public void SnapsALocalFileToAPngOfTheSnapSize() {
    snap.SetSnapDimension(320, 200);
    snap.SnapUrl(File("page.html", "<html><body>Hi</body></html>"), File("page.png"));
    Assert.Equal((int)HTMLSNAPSTATUS.ERR_NONE, snap.GetErrorCode());
    Assert.Equal(new[] { 320, 200 }, PngSize(File("page.png")));
  }

  [Fact]
  public void SnapsAnHtmlStringToAJpeg() {
    snap.SnapHtmlString("<p>Hello</p>", File("page.jpg"));
    Assert.Equal((int)HTMLSNAPSTATUS.ERR_NONE, snap.GetErrorCode());
    byte[] b = System.IO.File.ReadAllBytes(File("page.jpg"));
    Assert.Equal(new byte[] { 0xFF, 0xD8 }, b.Take(2));
  }

  [Fact]
  public void EventsReachEachHandlerUntilRemovedOrDisposed() {
    Events();
    var removed = Progress("b");
    events.OnProgress += Progress("a");
    events.OnProgress += removed;
    events.OnStatus += Status("a");
    snap.SnapHtmlString("<p>x</p>", File("a.png"));
    // Handlers run in the order added, each progress value reaching both before the next, and
    // status follows progress 100.
    Assert.Equal(new[] { "a progress 0", "b progress 0", "a progress 100", "b progress 100", "a status ERR_FINISH" }, log);
    log.Clear();
    events.OnProgress -= removed;
    snap.SnapHtmlString("<p>x</p>", File("a.png"));
    Assert.Equal(new[] { "a progress 0", "a progress 100", "a status ERR_FINISH" }, log);
    log.Clear();
    ((IDisposable)events).Dispose();
    snap.SnapHtmlString("<p>x</p>", File("a.png"));
    // Once disposed the provider delivers nothing, though no handler was removed.
    Assert.Empty(log);
  }

  [Fact]
  public void AnHttpUrlFailsNavigation() {
    Events();
    events.OnStatus += Status("a");
    snap.SnapUrl("http://localhost/", File("web.png"));
    Assert.Equal((int)HTMLSNAPSTATUS.ERR_NAVIGATE, snap.GetErrorCode());
    // Navigation fails before any progress, so the log holds only the status event.
    Assert.Equal(new[] { "a status ERR_NAVIGATE" }, log);
    Assert.False(System.IO.File.Exists(File("web.png")));
  }

  [Fact]
  public void EventProviderKeepsItsSubscriptionRules() {
    Events();
    events.OnStatus -= Status("none yet");
    var twice = Progress("twice");
    events.OnProgress += twice;
    events.OnProgress += twice;
    events.OnProgress -= twice;
    events.OnProgress -= Progress("never added");
    snap.SnapHtmlString("<p>x</p>", File("a.png"));
    // Adding one delegate twice and removing it once leaves one subscription; removing from an
    // empty list or an unknown delegate changes nothing.
    Assert.Equal(new[] { "twice progress 0", "twice progress 100" }, log);
    log.Clear();
    events.OnProgress -= twice;
    events.OnProgress -= twice;
    snap.SnapHtmlString("<p>x</p>", File("a.png"));
    Assert.Empty(log);
    events.OnStatus += Status("again");
    snap.SnapHtmlString("<p>x</p>", File("a.png"));
    Assert.Equal(new[] { "again status ERR_FINISH" }, log);
  }
}
