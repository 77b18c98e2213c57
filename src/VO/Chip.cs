/*
 * Holds one chip's team, three float values and two flags, and can produce a field-by-field copy
 * of itself.
 */
using UnityEngine;

namespace DallaNo
{
    public class Chip
    {
        public int Team;

        public float Life;
        public float Duration;
        public float Novelty;

        public bool Added;
        public bool Moved;

        /// <summary>
        /// Builds a fresh Chip and assigns Team, Life, Duration, Added and Moved from this one.
        /// </summary>
        public Chip Copy()
        {
            var Copied = new Chip();

            Copied.Team = this.Team;
            Copied.Life = this.Life;
            Copied.Duration = this.Duration;
            Copied.Added = this.Added;
            Copied.Moved = this.Moved;

            return Copied;
        }
    }
}
