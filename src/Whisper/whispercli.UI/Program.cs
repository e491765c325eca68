namespace WhisperCli
{
  public class Program
  {
    // Usage: whispercli <transcripts folder> <output folder>
    public static void Main(string[] args)
    {
      Parser.InitMappings("mappings.json");
      // Throws IndexOutOfRangeException when given fewer than two arguments.
      Parser.ParseTranscripts(args[0], args[1]);
    }
  }
}
