/*
 * Shares one random number generator across the program, seeded from the clock's ticks on first
 * use.
 */
namespace Lanlavel.Core
{
    using System;

    public static class RandomGenerator
    {
        public static Random Random;

        static RandomGenerator()
        {
            Random = new Random((int)DateTime.Now.Ticks);
        }
    }
}
