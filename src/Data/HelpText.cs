/*
 * Holds one help entry: an anchor, short text and a URL for longer help.
 */
namespace LiDaSt.Data
{
	public class HelpText
    {
		public string Anchor { get; set; }
		public string ShortHelpText { get; set; }
		public string LongHelpUrl { get; set; }
	}
}
