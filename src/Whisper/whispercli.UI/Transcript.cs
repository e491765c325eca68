using ACL.Sys;
using WhisperCli.Util;

namespace WhisperCli
{
  /// <summary>
  /// A transcript of one recording: its segments, each with the timed words.
  /// </summary>
  public class Transcript
  {
    public TranscriptSegment[] Segments;

    public static Transcript Load(string file) => JsonHelper.Load<Transcript>(file);
  }

  public class TranscriptSegment
  {
    /// <summary>
    /// Can be null or empty; GetWords skips such segments.
    /// </summary>
    public TranscriptToken[] Words;
  }
}
