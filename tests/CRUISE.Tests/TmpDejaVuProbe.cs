using System;
using System.IO;
using System.Linq;
using CRUISE.Resources;
using Xunit;
namespace CRUISE.Tests
{
    [Collection("GL")]
    public class TmpDejaVuProbe
    {
        GameFixture _F;
        public TmpDejaVuProbe(GameFixture f) { _F = f; }
        [Fact]
        public void Probe()
        {
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", Path.Combine(_F.Folder, "Media", "probe.ttf"));
            var sw = System.Diagnostics.Stopwatch.StartNew();
            var f = new FontManager().Load("probe.ttf");
            Console.WriteLine("PROBE time " + sw.Elapsed + " chars " + f.Chars.Count + ": " + string.Join(",", f.Chars.Keys.Select(c => ((int)c).ToString())));
            Console.WriteLine("PROBE cache " + File.Exists(Path.Combine(_F.Folder, "Media", "probe.ttf.cache")));
        }
    }
}
