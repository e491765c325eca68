/*
 * Tests Parser's phrase mappings from the outside. Each test first calls Use, which points Parser
 * at a fresh mappings file in a new temporary folder and adds replacement pairs, so mappings left
 * by an earlier test do not carry over. Make builds a transcript from space-separated words. The
 * tests then compare the text, timing and mapping references that GetWords returns, or the HTML
 * page that ParseTranscripts writes.
 */
using WhisperCli.Util;

namespace WhisperCli.Tests
{
  // Parser keeps its mappings in static fields, so every test that sets them stays in this class.
  public class ParserTests
  {
    static string TempDir() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    /// <summary>
    /// Takes phrase and replacement in pairs; an odd count throws at fromTo[i + 1]. Returns the
    /// file so a test can load it again later.
    /// </summary>
    static string Use(params string[] fromTo)
    {
      string file = Path.Combine(TempDir(), "mappings.json");
      Parser.InitMappings(file);
      for (int i = 0; i < fromTo.Length; i += 2)
        Parser.AddMapping(fromTo[i], fromTo[i + 1]);
      return file;
    }

    static Transcript Make(string text) => new Transcript
    {
      Segments = [new TranscriptSegment
      {
        // Word i runs from i to i + 0.5 seconds. In "hello full stop see you", "see" starts at 3 s
        // and "you" ends at 4.5 s, which are the times expected for " Goodbye".
        Words = text.Split(' ').Select((w, i) => new TranscriptToken { Text = w, Start = TimeSpan.FromSeconds(i), End = TimeSpan.FromSeconds(i + 0.5) }).ToArray()
      }]
    };

    /// <summary>
    /// Words are joined with no separator, so any space comes from the word text itself.
    /// </summary>
    static string Text(Transcript transcript) => string.Concat(Parser.GetWords(transcript).Select(w => w.Text));

    [Fact]
    public void ParseTranscriptsWritesAPagePerTranscript()
    {
      Use("new line", "\n");
      string inDir = TempDir(), outDir = TempDir();
      File.WriteAllText(Path.Combine(inDir, "a.json"),
        """{"Segments":[{"Words":[{"Text":" fish"},{"Text":" &"},{"Text":" new"},{"Text":" line"},{"Text":" chips","Start":"00:00:01.2"}]}]}""");

      Parser.ParseTranscripts(inDir, outDir);

      // " fish" loses its leading space and gets a capital, "&" is escaped, "new line" becomes a
      // break, and "chips" gets a capital after it.
      string text = "<span class=\"word\">Fish</span><span class=\"word\"> &amp;</span><br><span class=\"word\">Chips</span>";
      // template.html is read from the working directory.
      Assert.Equal(File.ReadAllText("template.html").Replace("${text}", text), File.ReadAllText(Path.Combine(outDir, "a.html")));
    }

    [Fact]
    public void GetWordsAppliesMappingsWithTimingAndCapitals()
    {
      Use("full stop", ".", "see you", "goodbye");

      UIWord[] words = Parser.GetWords(Make("hello full stop see you"));

      Assert.Equal(["Hello.", " Goodbye"], words.Select(w => w.Text));
      Assert.Equal(TimeSpan.FromSeconds(3), words[1].Start);
      Assert.Equal(TimeSpan.FromSeconds(4.5), words[1].End);
    }

    [Fact]
    public void AddMappingSavesAndAppliesAndInitMappingsReadsItBack()
    {
      string file = Use();
      Assert.Equal("Full stop", Text(Make("full stop")));

      Parser.AddMapping("full stop", ".");
      Assert.Equal(".", Text(Make("full stop")));

      // An empty Use swaps in a new file, so the mapping found next can only come from the file
      // that AddMapping saved earlier.
      Use();
      Parser.InitMappings(file);
      Assert.Equal("A.", Text(Make("a full stop")));
    }

    [Fact]
    public void RemoveMappingStopsApplyingTheMappingOfAWord()
    {
      string file = Use("new line", "\n");
      UIWord[] words = Parser.GetWords(Make("a new line b"));
      Assert.NotNull(words[1].Mapping);

      Parser.RemoveMapping(words[1].Mapping);

      Assert.Equal("A new line b", Text(Make("a new line b")));
      Parser.AddMapping("comma", ",");
      // Reloading shows that the removal was saved as well: "new line" stays as spoken while
      // "comma" maps.
      Parser.InitMappings(file);
      Assert.Equal("A new line b,", Text(Make("a new line b comma")));
    }

    [Fact]
    public void LongestMatchWins()
    {
      Use("new", "old", "new york", "NYC");
      // "new york" is taken as one two-word match before "new" can match on its own.
      Assert.Equal("NYC old", Text(Make("new york new")));
    }

    [Fact]
    public void PunctuationGluesToTheWordBeforeButNotAfterALineBreak()
    {
      Use("comma", ",", "new line", "\n", "full stop", ".");
      Assert.Equal("Yes,\n, no. Then\nNext", Text(Make("yes comma new line comma no full stop then new line next")));
    }

    [Fact]
    public void SegmentsWithoutWordsAreSkipped()
    {
      Use();
      Transcript transcript = Make("hi");
      // Puts a segment with null Words and one with an empty array ahead of the real one.
      transcript.Segments = [new TranscriptSegment(), new TranscriptSegment { Words = [] }, .. transcript.Segments];

      Assert.Equal("Hi", Text(transcript));
      Assert.Empty(Parser.GetWords(new Transcript()));
      Assert.Empty(Parser.GetWords(null));
    }
  }
}
