using System.Diagnostics;
using System.Web;
using ACL.Sys;


namespace WhisperCli
{
  /// <summary>
  /// Converts transcripts into word-level HTML using the template in
  /// template.html, applying the configured text mappings.
  /// </summary>
  public class Parser
  {
    /// <summary>
    /// This is the persisted shape; Mapping objects are rebuilt from these entries.
    /// </summary>
    private class TextMapping
    {
      public string From;
      public string To;

      public TextMapping(string from, string to)
      {
        this.From = from;
        this.To = to;
      }
    }

    static string MappingsFile;

    static Mapping[] Mappings;
    static List<TextMapping> TextMappings = [];


    public static void InitMappings(string mappingsFile)
    {
      MappingsFile = mappingsFile;
      TextMappings = JsonHelper.Load<List<TextMapping>>(MappingsFile);

      UpdateMappings();
    }


    public static void AddMapping(string from, string to)
    {
      TextMappings.Add(new TextMapping(from, to));
      SaveMappings();
      UpdateMappings();
    }

    /// <summary>
    /// Saving happens before UpdateMappings, so the file already holds the new entry when Mappings
    /// is rebuilt.
    /// </summary>
    private static void SaveMappings() => JsonHelper.Save(TextMappings, MappingsFile, true, false, false, true);


    static void UpdateMappings() => Mappings = TextMappings
      .Select(m => new Mapping(m.From, m.To))
      .ToArray();

    public static void RemoveMapping(Mapping mapping)
    {
      // Only the entry with this reference is filtered out, and Mappings is not rebuilt. Find
      // takes the first entry with equal From and To, so an equal duplicate stays in the file.
      Mappings = Mappings.Where(m => m != mapping).ToArray();
      TextMappings.Remove(TextMappings.Find(m => m.From == mapping.From && m.To == mapping.To));
      SaveMappings();
    }

    /// <summary>
    /// Gets the words of a transcript with timing. Segments without words are
    /// skipped, each word gets a leading space, the configured mappings are
    /// applied and sentence starts are capitalized.
    /// </summary>
    public static UIWord[] GetWords(Transcript transcript)
    {
      if (transcript?.Segments == null)
        return [];

      UIWord[] words = transcript.Segments
        .Where(s => s.Words != null && s.Words.Length > 0)
        .SelectMany(s => s.Words)
        .Select(w => new UIWord { Text = WordText(w.Text), Start = w.Start, End = w.End })
        .ToArray();

      words = ApplyMappings(words);

      // Both flags start true, so the first word is capitalized and its leading space is dropped.
      bool start = true;
      bool lastIsNL = true;

      foreach (var word in words)
      {
        if (start)
        {
          word.MakeUpper(lastIsNL);
          start = false;
        }

        lastIsNL = word.IsNewline;
        // Only a "\n" word or a trailing period starts a new sentence; "?" and "!" do not.
        if (lastIsNL || word.Text.TrimEnd().EndsWith("."))
          start = true;
      }

      return words;
    }

    // Gives each word a leading whitespace, so the texts of the words
    // concatenate directly.
    public static string WordText(string text)
    {
      // "\n" stays unpadded so that IsNewline still recognizes it.
      if (string.IsNullOrEmpty(text) || text == "\n")
        return text;

      return char.IsWhiteSpace(text[0]) ? text : " " + text;
    }

    /// <summary>
    /// Rewrites word sequences using the configured mappings and turns line
    /// breaks in a mapping's output into "\n" words. The output words take the
    /// start of the first and the end of the last matched word. Among mappings
    /// matching at a position the longest wins.
    /// </summary>
    private static UIWord[] ApplyMappings(UIWord[] words)
    {
      // InitMappings must run first, because Mappings is null until then.
      if (Mappings.Length == 0)
        return words;

      List<UIWord> result = new List<UIWord>(words.Length);

      int i = 0;
      while (i < words.Length)
      {
        Mapping best = null;
        int bestLen = 0;

        foreach (var mapping in Mappings)
        {
          int len = mapping.MatchCount(words, i);
          // The comparison is strict, so between equal lengths the earlier mapping in the file
          // wins.
          if (len > bestLen)
          {
            best = mapping;
            bestLen = len;
          }
        }

        if (best == null)
        {
          result.Add(words[i]);
          i += 1;
          continue;
        }

        TimeSpan start = words[i].Start;
        // For a 3-word match at i, every output word spans words[i].Start to words[i + 2].End.
        TimeSpan end = words[i + bestLen - 1].End;

        foreach (var outWord in best.Output)
        {
          if (outWord == "\n")
          {
            // Newline words keep zero timing.
            result.Add(new UIWord { Text = "\n", Mapping = best });
            continue;
          }

          // The previous result word may be an unmapped word before the match. At the start, or
          // after a newline, the punctuation becomes its own padded word.
          if (IsGluedPunctuation(outWord) && result.Count > 0 && !result[^1].IsNewline)
          {
            // Punctuation joins the previous word rather than standing alone.
            result[^1].Text += outWord;
            continue;
          }

          result.Add(new UIWord { Text = WordText(outWord), Start = start, End = end, Mapping = best });
        }

        // A match always has length at least 1, so the loop always advances.
        i += bestLen;
      }

      return result.ToArray();
    }


    /// <summary>True for tokens made only of sentence punctuation (period, comma, semicolon,
    /// colon, ?, !). These glue to whatever word precedes them instead of standing alone
    /// with a space before them.</summary>
    private static bool IsGluedPunctuation(string text)
    {
      if (text.Length == 0)
        return false;

      foreach (char c in text)
        if (c != '.' && c != ',' && c != ';' && c != ':' && c != '!' && c != '?')
          return false;

      return true;
    }


    public static void ParseTranscripts(string dir, string outDir)
    {
      string[] files = Directory.GetFiles(dir, "*.json");
      int limit = 10000;
      foreach (string file in files)
      {
        Trace.WriteLine(file);
        string html = ParseTranscript(Transcript.Load(file));
        File.WriteAllText(Path.Combine(outDir, Path.GetFileNameWithoutExtension(file) + ".html"), html);
        if (limit-- <= 0)
          return;
      }
    }

    /// <summary>
    /// Builds the HTML for a transcript: each word is a
    /// <c>&lt;span class="word"&gt;</c>, newlines become <c>&lt;br&gt;</c>,
    /// and the words come from <c>GetWords</c>.
    /// </summary>
    private static string ParseTranscript(Transcript transcript)
    {
      string text = string.Concat(GetWords(transcript)
        .Select(w => w.IsNewline ? "<br>" : "<span class=\"word\">" + HttpUtility.HtmlEncode(w.Text) + "</span>"));

      // template.html is read relative to the working directory for every transcript.
      return File.ReadAllText("template.html")
        .Replace("${tokens}", "")
        .Replace("${text}", text);
    }
  }
}
