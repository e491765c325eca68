/*
 * Holds one phrase rewrite: the input phrase is split on whitespace into words, and the output
 * into words with "\n" tokens between its lines. MatchCount compares the input words, ignoring
 * case, with trimmed word texts at a position and returns the phrase length or 0.
 */
namespace WhisperCli
{
  public class Mapping
  {
    public string From;
    public string To;
    public string[] InputWords;
    public string[] Output;

    public Mapping(string from, string to)
    {
      From = from;
      To = to;
      InputWords = from.Split((char[])null, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
      Output = TokenizeOutput(to);
    }

    private static string[] TokenizeOutput(string text)
    {
      List<string> tokens = new List<string>();
      // Turning CRLF into LF lets each line break yield exactly one "\n" token.
      string[] lines = text.Replace("\r\n", "\n").Split('\n');

      for (int i = 0; i < lines.Length; i++)
      {
        foreach (var word in lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
          tokens.Add(word);

        // "\n" goes only between lines, so "a b\nc" gives a, b, \n, c.
        if (i < lines.Length - 1)
          tokens.Add("\n");
      }

      return tokens.ToArray();
    }

    /// <summary>
    /// Returns the number of input words matched at <c>start</c>, or 0 when the
    /// mapping doesn't apply there. Useful for picking the best (longest) match.
    /// </summary>
    public int MatchCount(UIWord[] words, int start)
    {
      // An empty phrase never matches. A phrase that would run past the end returns 0, e.g. 2
      // words at start 2 of 3 words.
      if (InputWords.Length == 0 || start + InputWords.Length > words.Length)
        return 0;

      for (int j = 0; j < InputWords.Length; j++)
        if (!string.Equals(words[start + j].Text.Trim(), InputWords[j], StringComparison.CurrentCultureIgnoreCase))
          return 0;

      return InputWords.Length;
    }
  }
}
