/*
 * A board cell that may hold a Chip; it paints itself and any mirror boxes with the chip's team,
 * life and novelty, or as empty when no chip is held.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DallaNo
{
    public class Cell : Box
    {
        public int i;
        public int j;

        public Chip Chip;
        public List<Box> Mirrors;

        public void Clear()
        {
            this.Chip = null;
        }

        public void Draw()
        {
            if (this.Chip == null)
            {
                // Zero life and novelty mean no death mark and no blink.
                this.Draw(Team.None, 0, 0);
            }
            else
            {
                this.Draw(this.Chip.Team, this.Chip.Life, this.Chip.Novelty);
            }
        }

        public void Draw(int Team, float Life, float Novelty)
        {
            this.Paint(Team, Life, Novelty);

            if (this.Mirrors != null)
            {
                foreach (var M in this.Mirrors)
                {
                    // Mirrors get Novelty 0, so they never take the novelty blink.
                    M.Paint(Team, Life, 0);
                }
            }
        }
    }
}
