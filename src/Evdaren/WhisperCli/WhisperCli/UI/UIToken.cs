using WhisperCli.Util;

namespace WhisperCli
{
	public class UIToken
	{
		public TranscriptToken TheToken;

		/// <summary>
		/// These exist because we need to be able to modify the text in the UI's token list. 
		/// We also need to keep track of where we can snap when resizing, so this is the list we will go through to do that.
		/// </summary>		
		public UIToken Prev;
		public UIToken Next;

		public Mapping Mapping;
		public UIToken Source;
		public int TID; // Temporary ID, this changes during ordering
		public string DisplayText;

		/// <summary>
		/// Needs TheToken set; a token whose Id is -1 counts as a newline whatever its text.
		/// </summary>
		public bool IsNewline { get { return TheToken.Text == "\n" || TheToken.Id == -1; } }

	}
}
