namespace WhisperCli.Util
{
  /// <summary>
  /// A transcribed word with its timing.
  /// </summary>
  public class TranscriptToken
  {
    public int Id;
    public string Text;
    /// <summary>
    /// Read from JSON strings like "00:00:01.2"; absent values stay zero.
    /// </summary>
    public TimeSpan Start;
    public TimeSpan End;
  }
}
