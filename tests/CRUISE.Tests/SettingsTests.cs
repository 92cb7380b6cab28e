/*
 * Checks two text configuration readers by feeding them in-memory UTF-8 streams built by the
 * Reader helper. One test loads INI-style text into IniFile and inspects its section dictionary.
 * The other loads Settings from keys in mixed case, saves it, and loads the saved text again to
 * confirm the values survive the round trip.
 */
using System.IO;
using System.Text;
using CRUISE.Configure;
using CRUISE.IO;
using Xunit;

namespace CRUISE.Tests
{
    public class SettingsTests
    {
        private static StreamReader Reader(string text)
        {
            return new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        }

        [Fact]
        public void IniFileLoadsSectionsAndKeysSkippingComments()
        {
            IniFile ini = new IniFile();
            // The leading ';' line is skipped, the padded Size line comes back trimmed, and the
            // repeated key 65 keeps only its last value, so FONTDATA holds one entry.
            ini.Load(Reader("; fonts\n[FONT]\nTexture=Tahoma-12.png\n  Size=12  \n\n[FONTDATA]\n65=0:0:8:12\n65=1:1:8:12\n"));
            Assert.Equal(new[] { "FONT", "FONTDATA" }, ini.Data.Keys);
            Assert.Equal("Tahoma-12.png", ini.Data["FONT"]["Texture"]);
            Assert.Equal("12", ini.Data["FONT"]["Size"]);
            Assert.Equal("1:1:8:12", Assert.Single(ini.Data["FONTDATA"]).Value);

            ini = new IniFile();
            // A key before any section is stored under the empty section name, and only the first
            // '=' splits key from value, so the Url value keeps its own '='.
            ini.Load(Reader("Top=1\n[S]\nUrl=a?b=c\n"));
            Assert.Equal("1", ini.Data[""]["Top"]);
            Assert.Equal("a?b=c", ini.Data["S"]["Url"]);
        }

        [Fact]
        public void SettingsReadKeysInAnyCaseAndSaveWhatTheyRead()
        {
            Settings settings = new Settings();
            settings.Load(Reader("videowidth=1024\nVIDEOHEIGHT=768\nColorDepth=16\nfullscreen=True\nSound=on\n"));
            MemoryStream saved = new MemoryStream();
            settings.Save(new StreamWriter(saved));
            // Carriage returns are stripped so the expected text matches whatever line ending the
            // writer uses.
            string text = Encoding.UTF8.GetString(saved.ToArray()).Replace("\r", "");
            // This is a substring match, so other lines, such as one for Sound, may appear around
            // these four.
            Assert.Contains("VideoWidth=1024\nVideoHeight=768\nColorDepth=16\nFullScreen=True\n", text);

            Settings again = new Settings();
            again.Load(Reader(text));
            Assert.Equal(1024, again.VideoMode.Width);
            Assert.Equal(768, again.VideoMode.Height);
            Assert.Equal(16, again.ColorDepth);
            Assert.True(again.Fullscreen);
        }
    }
}
