using System.Collections.Generic;

namespace LiDaSt.Data
{
	/// <summary>
	/// DisposalCode according to the PHS coding system
	/// </summary>
	public class DisposalCode
	{
		public int ID;
		public string Explanation;
		public bool Cull;
		private static SortedDictionary<int, DisposalCode> _disposalCodes = null;
		/// <summary>
		/// This function checks the (local) disposal code for the value of each animal and updates the IsCull property of the animal accordingly in a list.
		/// </summary>
		/// <param name="disposals">List with animals</param>
		public static void CalculateCulls(List<AnimalInfo> disposals)
		{
			// Nothing is written for an empty list. A null list throws, and so does an element
			// that is null.
			foreach (AnimalInfo d in disposals)
				d.IsCull = (d.DisposalCode.HasValue && IsCull(d.DisposalCode.Value));
		}
		/// <summary>
		/// The constructor of the class. Creates a single disposal code.
		/// </summary>
		/// <param name="id">Id of the disposal code</param>
		/// <param name="explanation">Explanation of the disposal code</param>
		/// <param name="cull">i.e. if the animal was removed because of voluntary reasons</param>
		private DisposalCode(int id, string explanation, bool cull)
		{
			ID = id;
			Explanation = explanation;
			Cull = cull;
		}
		/// <summary>
		/// Checks wether the specified disposal code was voluntarily removed from the herd.
		/// </summary>
		/// <param name="id">Id of the disposal code</param>
		/// <returns>true if the animal was voluntarily removed from the herd</returns>
		public static bool IsCull(int id)
		{
			bool c = false;
			DisposalCode dc;
			// An unknown id gives false rather than an exception, so codes missing from the table
			// are treated as losses, not culls.
			if (_disposalCodes.TryGetValue(id, out dc))
				c = dc.Cull;
			return c;
		}

		/// <summary>
		/// Adds a disposal code to the SortedDictionary&lt;int, DisposalCode&gt;.
		/// </summary>
		private static void Add(DisposalCode dc)
		{
			// Dictionary.Add throws on a duplicate key, so every ID in the static constructor must
			// be unique. Repeating an ID would make the type initializer fail and every later use
			// of DisposalCode throw.
			_disposalCodes.Add(dc.ID, dc);
		}

		/// <summary>
		/// The static constructor of the class. Used to initialize all possible Disposal Codes according to LIDASt Manual
		/// </summary>
		static DisposalCode()
		{
			_disposalCodes = null;
			// The table must exist before any Add call. The static constructor runs before IsCull
			// or CalculateCulls can touch it.
			_disposalCodes = new SortedDictionary<int, DisposalCode>();

			// Codes 1 to 11 are deaths and losses, so Cull is false and they are not counted as
			// voluntary culling.
			Add(new DisposalCode(1, "Stillborn", false));
			Add(new DisposalCode(2, "Died at birth - defect", false));
			Add(new DisposalCode(3, "died at birth - other", false));
			Add(new DisposalCode(4, "Born alive, died before weaning - disease", false));
			Add(new DisposalCode(5, "Born alive, died before weaning - other", false));
			Add(new DisposalCode(10, "Died after weaning - disease", false));
			Add(new DisposalCode(11, "Died after weaning - other", false));

			// Codes 12 and 14 repeat the explanations of 32 and 35 with different IDs. Both IDs of
			// each pair must stay marked as culls.
			Add(new DisposalCode(12, "Culled -feet and legs", true));
			Add(new DisposalCode(13, "Culled - performance", true));
			Add(new DisposalCode(14, "Culled - temperament", true));
			Add(new DisposalCode(15, "sold exposed - open", true));
			Add(new DisposalCode(16, "sold exposed - pregnant", true));

			Add(new DisposalCode(30, "Sold", true));

			Add(new DisposalCode(31, "Culled - teat and udder", true));
			Add(new DisposalCode(32, "Culled -feet and legs", true));
			Add(new DisposalCode(33, "Culled - reproductive failure", true));
			Add(new DisposalCode(34, "Culled productivity/progeny performance", true));
			Add(new DisposalCode(35, "Culled - temperament", true));
			Add(new DisposalCode(36, "Culled - age", true));

			// Code 37 is a death, so it breaks the culling run of 30 to 36 and is marked false.
			Add(new DisposalCode(37, "Died - Disease/Age/Other", false));

			// Slaughter, sale and gifting count as culls, including emergency slaughter (61).
			// Theft (64) and predators (65) count as losses.
			Add(new DisposalCode(60, "slaughtered - own consumption (planned, not for sick animal utilization)", true));
			Add(new DisposalCode(61, "slaughtered - emergency slaughter (disease etc.)", true));
			Add(new DisposalCode(62, "sold - emergency money requirement", true));
			Add(new DisposalCode(63, "Gifted", true));
			Add(new DisposalCode(64, "Stolen", false));
			Add(new DisposalCode(65, "Predator", false));
		}
	}
}
