/*
 * Pairs a chip grid with two Indicators, both created up front.
 */
namespace DallaNo
{
    public class Frame
    {
        public Chip[,] Chips;
        public Indicator[] Indicator = new Indicator[] { new Indicator(), new Indicator() };
    }
}
