/*
 * Splits a volume into left and right levels from a balance in [-1, 1], lowering only the channel
 * opposite the side the balance leans toward.
 */
using System;

namespace Communication.Zensania.Messages
{
    public class Balance
    {
        public Balance(double balance, int volume)
        {
            if (balance > 1 || balance < -1)
            {
                throw new ArgumentException("balance must be between -1 and 1");
            }

            Left = volume;
            Right = volume;

            if (balance > 0)
            {
                // The int cast truncates, so balance 0.25 with volume 100 gives Left 75 and Right
                // 100.
                Left = (int)(volume * (1 - balance));
            }

            if (balance < 0)
            {
                Right = (int)(volume * (1 - Math.Abs(balance)));
            }
        }

        public double Left { get; }

        public double Right { get; }
    }
}
