/*
 * One side's score, timer and result; Result starts empty, not null.
 */
using System;

namespace DallaNo
{
    public class Indicator
    {
        public int Score;
        public float Timer;
        public string Result = String.Empty;
    }
}
