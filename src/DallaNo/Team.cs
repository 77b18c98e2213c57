/*
 * Stores a team code with counters and reports its role name.
 */
namespace DallaNo
{
	public class Team: Indicator
	{
		public const int None = -1;
		public const int Owner = 0;
		public const int Guest = 1;
		public int Code;
		public int Add;
		public int Move;
		public int Take;
		public string Role
		{
			get
			{
				// Any code except Owner, even None, yields "guest".
				return Code == Owner ? "owner" : "guest";
			}
		}
	}
}
