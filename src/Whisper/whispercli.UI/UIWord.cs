namespace WhisperCli
{
  /// <summary>
  /// A single transcribed word with timing.
  /// </summary>
  public class UIWord
  {
    public string Text;
    public TimeSpan Start;
    public TimeSpan End;
    public Mapping Mapping;

    /// <summary>
    /// Null or empty text counts as a newline as well, not just "\n".
    /// </summary>
    public bool IsNewline => string.IsNullOrEmpty(Text) || Text == "\n";

    public override string ToString() => Text ?? "";

    /// <summary>
    /// Uppercases the first non-whitespace character in place — used to
    /// capitalize sentence starts. At the start of a paragraph the leading
    /// whitespace is dropped.
    /// </summary>
    public void MakeUpper(bool startOfParagraph = false)
    {
      if (string.IsNullOrEmpty(Text))
        return;

      for (int i = 0; i < Text.Length; i++)
      {
        if (!char.IsWhiteSpace(Text[i]))
        {
          // For " hello", this gives " Hello", or "Hello" at a paragraph start. All-whitespace
          // text stays unchanged.
          Text = (startOfParagraph ? "" : Text[..i]) + char.ToUpper(Text[i]) + Text[(i + 1)..];
          return;
        }
      }
    }
  }
}
