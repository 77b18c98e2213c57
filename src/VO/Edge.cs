/*
 * A weighted link from a Start cell to an End cell; the empty constructor leaves both null.
 */
namespace DallaNo
{
    public class Edge
    {
        public Cell Start;
        public Cell End;
        public int Weight;

        public Edge()
        {
        }

        public Edge(Cell Start, Cell End, int Weight)
        {
            this.Start = Start;
            this.End = End;
            this.Weight = Weight;
        }
    }
}
